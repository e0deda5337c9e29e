using UnityEngine;

[System.Serializable]
public class Tip
{
	public Sprite tipImage;
	public string tipDescription;
}
