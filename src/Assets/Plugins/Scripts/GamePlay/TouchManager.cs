/*
 * Turns held touches or clicks on two named zones into left and right moves, and runs the
 * menu-to-gameplay transition for a fresh start or a restart. Input is polled in FixedUpdate while
 * the button is held, and the moving flag is cleared in Update on release. startGame reads the
 * character picked in the scroll snap and applies its animator, name and game-over images before
 * play begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TouchManager : MonoBehaviour
{
	public GameObject cameraMount;
	public HitlerController hitler;
	public HitlerMovementScript hitlerMovementScript;
	public GameObject sendTitle;
	public GameObject toHellTitle;
	public GameObject menuCanvas;
	public AudioController audioController;
	public GameObject characterSelectionCanvas;
	public HorizontalScrollSnap horizontalScrollSnap;
	public Main gameManager;
	public GameObject[] characterGameOverSprites;

	void Start()
	{
	
	}

	void FixedUpdate()
	{
		if (Input.GetMouseButton(0)) {
			// A zero-direction ray reports the 2D collider under the pointer; GetComponent<Camera>
			// requires this script to sit on the camera object.
			RaycastHit2D hit2D = Physics2D.Raycast(GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit2D.collider != null)
			{
				if (hit2D.transform.gameObject.name == "LeftTouchZone") {
					if (hitlerMovementScript.enabled == true) {
						hitlerMovementScript.moveLeft ();
					}
					// moving is set even when the movement script is disabled and no move is
					// applied.
					hitlerMovementScript.moving = true;
				} else if (hit2D.transform.gameObject.name == "RightTouchZone") {
					if (hitlerMovementScript.enabled == true) {
						hitlerMovementScript.moveRight ();
					}
					hitlerMovementScript.moving = true;
				}
			
			}
		}
	}

	void Update()
	{
		// Release is read in Update because a one-frame button-up event can fall between fixed
		// steps and be missed there.
		if (Input.GetMouseButtonUp (0)) {
			hitlerMovementScript.moving = false;
		}
	}

	public void startGame()
	{

		menuCanvas.SetActive (false);
		hitler.transitionToGameplay ();
		cameraMount.GetComponent<CameraMountController> ().transitionToGameplay ();
		audioController.playSelectionSound ();
		audioController.playGamePlayMusic (true);
		audioController.playAmbientLoops (true);
		audioController.playMainMenuMusic (false);
		// CurrentScreen indexes gameManager.characters, so the snap pages must line up one to one
		// with that array.
		hitler.gameObject.GetComponent<Animator> ().runtimeAnimatorController = gameManager.characters [horizontalScrollSnap.CurrentScreen ()].animatorController;
		gameManager.chosenCharacter = gameManager.characters [horizontalScrollSnap.CurrentScreen ()].characterName;
		characterGameOverSprites [0].GetComponent<Image> ().sprite = gameManager.characters [horizontalScrollSnap.CurrentScreen ()].characterGameOverImages [0];
		characterGameOverSprites [1].GetComponent<Image> ().sprite = gameManager.characters [horizontalScrollSnap.CurrentScreen ()].characterGameOverImages [1];

		//achievements
		if (gameManager.chosenCharacter == "Trump") {
			// Adds one to the achievement counter for the checked character.
			AchievementSynchroniser.Instance.IncrementSlug("donald-trump", 1);
		}



	}

	public void reStartGame()
	{
		// Skips the menu and character setup, so the previous selection and game-over sprites
		// carry over.
		hitler.restartTransitionToGameplay ();
		cameraMount.GetComponent<CameraMountController> ().transitionToGameplayRestart ();
		audioController.playGamePlayMusic (true);
		audioController.playAmbientLoops (true);
		audioController.playMainMenuMusic (false);
	}
}
