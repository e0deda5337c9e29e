/*
 * Slides the camera mount between menu, gameplay and credits positions. While a transitioning flag
 * is set, Update moves the mount at transitionSpeed until it crosses a threshold, then snaps it to
 * an exact position and clears the flag. Reaching y 0 for gameplay also calls
 * gameManager.startGame. transitionToGameplay and its restart variant set that flag through Invoke
 * after 2 and 1 seconds.
 */
using UnityEngine;

public class CameraMountController : MonoBehaviour {
	
	public bool transitioningToGameplay;
	public bool transitioningToCredits;
	public bool transitioningFromCreditsToMenu;
	public Main gameManager;
	public float transitionSpeed = 250;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(transitioningToGameplay)
		{
			if(transform.position.y > 0)
			{
				transform.Translate(Vector3.down * transitionSpeed * Time.deltaTime);
			} else {
				// Snapping removes whatever the last frame's step carried past the target.
				transform.position = new Vector3(0, 0, -10);
				transitioningToGameplay = false;
				gameManager.startGame();
			}
		
		}


	


		if(transitioningToCredits)
		{
			
			if(transform.position.x < 250f)
			{
				transform.Translate(Vector3.right * this.transitionSpeed * Time.deltaTime);
			} else {
				transform.position = new Vector3(250, 532, -10);
				transitioningToCredits = false;
				
			}
			
		}

		if(transitioningFromCreditsToMenu)
		{
			
			
			if(transform.position.x > 0f)
			{
				transform.Translate(Vector3.left * this.transitionSpeed * Time.deltaTime);
			} else {
				transform.position = new Vector3(0, 532, -10);
				transitioningFromCreditsToMenu = false;
				
			}
			
		}

		
	}
	

	
	public void resetCameraPosition()
	
	{
		transform.position = new Vector3(0, 532, -30);
	}

	public void transitionToGameplay()
	{

		
		Invoke ("setTransitionTrue", 2);

	}

	public void transitionToGameplayRestart()
	{
		
		Invoke("setTransitionTrue", 1);
		
	}

	public void transitionToCredits()
	{
		transitioningToCredits = true;

	}

	public void transitionBackToMenu()
	{


		transitioningFromCreditsToMenu = true;
	}

	/// <summary>
	/// Target of the delayed Invoke calls, which find it by its name string.
	/// </summary>
	void setTransitionTrue()
	{
		
		this.transitioningToGameplay = true;
		

	}
}
