/*
 * Drives the game-over wipe. initiateTransitionToMenu shows this sprite and starts it moving up
 * from its rest position at y -690. Once it passes y -119, a random tip appears and the wipe
 * crawls at tipspeed, or moves faster after skipTip; when tips are disabled in preferences,
 * neither happens. Past y 107 it moves at transformSpeed and calls gameManager.resetGame once.
 * Past 600 it returns to rest, hides itself and clears its flags.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Tip
{

	public Sprite tipImage;
	public string tipDescription;
}
public class GameOverTransitionalController : MonoBehaviour {
	
	
	public bool transitioningToMainMenu;
	public bool resetGame;
	public Main gameManager;
	public float transformSpeed= 1000;
	public float tipspeed = 10;
	public Tip[] tips;

	public Image tipImage;
	public Text tipText;
	public GameObject tipCanvas;
	private bool tipDisplayed;

	private float speed = 1000;
	private bool tipSkipped;

	private bool restartGame;

	private bool tipsDisabled;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (transitioningToMainMenu)
		{

			if (transform.localPosition.y > -119f && !tipsDisabled)
			{
				if(!tipSkipped)
				{
					speed = tipspeed;
				} else {
					speed = transformSpeed;
				}
				

				if(!tipDisplayed)
				{
					tipCanvas.SetActive(true);

					int randomTip = Random.Range(0, tips.Length);


					tipText.text = tips[randomTip].tipDescription;

					tipImage.sprite = tips[randomTip].tipImage;

					tipDisplayed = true;

				}

			} 


			// This block runs after the tip block, so above 107 its speed and its hidden canvas
			// override what that block set in the same frame.
			if(transform.localPosition.y > 107f)
			{

				speed = transformSpeed;

				tipCanvas.SetActive(false);
				if (!resetGame)
				{
					resetGame = true;
					gameManager.resetGame(restartGame);
				}

				if(tipDisplayed)
				{

					tipDisplayed = false;
				}
				

			}
			
			
			if(transform.localPosition.y > 600)
			{
				transform.localPosition = new Vector3(-6, -690, 10);
				GetComponent<SpriteRenderer>().enabled = false;
				transitioningToMainMenu = false;
				resetGame = false;
				tipSkipped = false;
			}
			
			transform.Translate(Vector3.up * Time.deltaTime * speed);
			
		}
		
		
		
	}
	
	public void initiateTransitionToMenu(bool restart)
	{

		restartGame = restart;


		// A stored Tips value of 0, which is also GetInt's default when the key was never set,
		// keeps tips enabled.
		if(PlayerPrefs.GetInt("Tips") == 0)
		{
			tipsDisabled = false;

		} else {

			tipsDisabled = true;
		}

		transitioningToMainMenu = true;
		GetComponent<SpriteRenderer>().enabled = true;
	}

	public void skipTip()
	{

		tipCanvas.SetActive(false);
		tipSkipped = true;
	}
}
