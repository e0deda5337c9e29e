/*
 * Shows a message panel for displayTime seconds, reached through the shared Instance that Awake
 * sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToastController : MonoBehaviour {

	public const string EXTRA_LIFE_TOAST = "You can only equip one extra life";

	public static ToastController Instance;

	public GameObject toastPanel;
	public Text toastText;
	public float displayTime = 3;

	void Awake() {
		Instance = this;
	}

	public void showToast(string message) {
		toastText.text = message;
		toastPanel.SetActive(true);
		// Cancelling the pending hide first restarts the timer, so a second toast still gets its
		// full displayTime.
		CancelInvoke("hideToast");
		Invoke("hideToast", displayTime);
	}

	void hideToast() {
		toastPanel.SetActive(false);
	}
}
