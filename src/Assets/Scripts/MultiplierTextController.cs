/*
 * Shows a multiplier text and, displayTime seconds later, calls DestroyAPS on its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplierTextController : MonoBehaviour {

	public Text multiplierText;
	public float displayTime = 1;

	public void setText(string text) {
		multiplierText.text = text;
		Invoke("hideText", displayTime);
	}

	void hideText() {
		gameObject.DestroyAPS();
	}
}
