/*
 * Serializable name, sprite and animator controller for a selectable character.
 */
using UnityEngine;
using System;

[Serializable]
public class CharacterData {

	public string CharacterName;
	public Sprite CharacterSprite;
	public RuntimeAnimatorController CharacterAnimatorController;


}
