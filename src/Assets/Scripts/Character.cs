/*
 * Serializable character settings, grouped so they can be edited in the Unity inspector.
 */
using UnityEngine;
using System;

[Serializable]
public class Character
{

	public string characterName;
	public Sprite CharacterSprite;
	public RuntimeAnimatorController animatorController;

	public Sprite[] characterGameOverImages;

}
