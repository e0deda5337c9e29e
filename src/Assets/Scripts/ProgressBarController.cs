/*
 * Exposes the most recently awoken instance statically, so any code can show or hide its progress
 * bar object.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour {

	public static ProgressBarController progressbar;

	public GameObject progressBar;

	void Awake() {
		progressbar = this;
	}

	public void showProgressBar() {
		progressBar.SetActive(true);
	}

	public void hideProgressBar() {
		progressBar.SetActive(false);
	}
}
