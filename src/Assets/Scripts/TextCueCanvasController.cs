/*
 * Shows an animated on-screen cue by firing an Animator trigger, optionally after setting the
 * cue's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCueCanvasController : MonoBehaviour {

	public Animator animator;
	public Text cueText;

	public void playAnimation(string trigger) {
		animator.SetTrigger(trigger);
	}

	public void playAnimation(string trigger, string text) {
		cueText.text = text;
		playAnimation(trigger);
	}
}
