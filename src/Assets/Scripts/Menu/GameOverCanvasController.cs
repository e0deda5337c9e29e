/*
 * Runs the game-over score screen and its social sharing. After showScores, Update waits a few
 * frames and counts the points up in steps of 10. It then counts the multiplier up one per frame
 * while updating the total, and compareScores records any high score and submits the score.
 * Sharing goes through Soomla Profile with Facebook: initiateShare logs in first if needed. Event
 * handlers subscribed in Start switch the dialogs, the progress bar and the toasts.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Profile;

public class GameOverCanvasController : MonoBehaviour {

	public GameObject finalPointTextObject;
	public GameObject finalMultiplierTextObject;
	public GameObject finalTotalTextObject;
	public GameObject characterAnimation;
	public Text finalTotalTextShareScreen;
	public GameObject highScoreLabel;
	public GameObject highScoreText;
	public CanvasGroup loginDialog;
    public CanvasGroup buttons;
    public CanvasGroup gameOverPanel;
	public CanvasGroup shareDialog;
    public Texture2D shareImage;
	public ToastController toastController;
	public AudioController audioController;
	public OptionsScript optionsMenu;
	

	private Text finalMuliplierText;
	private Text finalScoreText;
	private Text finalTotalText;

	/// <summary>
	/// Values shown while the counters animate toward finalPoints and finalMultiplier.
	/// </summary>
	private int progressiveScore;
	private int progressiveMultiplier;
	
	private int finalMultiplier;
	private int finalPoints;

	private bool animateScore;
	private bool animateMultiplier;
	private bool pointsCompared;

	/// <summary>
	/// Delays are counted in frames, not seconds: Update raises the matching counter by one each
	/// frame until it exceeds this value.
	/// </summary>
	public int countDownTime = 2;

	private int progressiveCountDownTime;

	public int multiplierCountDownTime = 3;

	private int progressiveMultiplierCountDownTime;

	// Use this for initialization
	void Start () {
		finalMuliplierText = finalMultiplierTextObject.GetComponent<Text>();
		finalScoreText = finalPointTextObject.GetComponent<Text>();
		finalTotalText = finalTotalTextObject.GetComponent<Text>();

		// Each subscription is removed again in OnDestroy.
		ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
		ProfileEvents.OnSocialActionFailed += onSocialActionFailed;
		ProfileEvents.OnLoginFinished += onLoginFinished;
		ProfileEvents.OnLoginStarted += onLoginStarted;
		ProfileEvents.OnLoginFailed += onLoginFailed;
        ProfileEvents.OnLoginCancelled += onLoginCancelled;

      


        
	}
	
	void OnDestroy () {
		ProfileEvents.OnSocialActionFinished -= onSocialActionFinished;
		ProfileEvents.OnSocialActionFailed -= onSocialActionFailed;
		ProfileEvents.OnLoginFinished -= onLoginFinished;
		ProfileEvents.OnLoginStarted -= onLoginStarted;
		ProfileEvents.OnLoginFailed -= onLoginFailed;
		ProfileEvents.OnLoginCancelled -= onLoginCancelled;
	}

	// Update is called once per frame
	void Update () {
		// With countDownTime 2, counting starts on the fourth frame after showScores, once the
		// counter has passed 0, 1, 2 and 3.
		if (progressiveCountDownTime > this.countDownTime)
		{
			
			if (this.animateScore)
			{
				
				// Steps of 10 can pass finalPoints, e.g. 25 shows 10, 20 and then 30. The else
				// branch then writes the exact value and starts the multiplier.
				if (progressiveScore < finalPoints)
				{
					
					progressiveScore += 10;
					finalScoreText.text = progressiveScore.ToString();
					
				} else {
					finalScoreText.text = finalPoints.ToString();
					animateMultiplier =true;
				}
			}
			
		} else {
			
			progressiveCountDownTime++;
			
		}
		
		// This delay also counts from showScores, so it usually runs out while the points are
		// still counting; animateMultiplier is what holds the multiplier back.
		if (progressiveMultiplierCountDownTime > multiplierCountDownTime)
		{
			
			if (animateMultiplier)
			{
				
				
				if (progressiveMultiplier <finalMultiplier)
				{
					
					
					progressiveMultiplier++;
					finalMuliplierText.text = progressiveMultiplier.ToString();
					
					// A multiplier of 1 is displayed as "0", while the total below still
					// multiplies by 1.
					if (progressiveMultiplier == 1)
					{
						
						finalMuliplierText.text = "0";
					}
					
					// The total is recomputed at each step, e.g. 250 points with multiplier 3
					// shows 250, 500 and then 750.
					finalTotalText.text = (progressiveMultiplier * finalPoints).ToString();
					
				} else {

					// pointsCompared limits the comparison, sound stop and animation to a single
					// run until hideHighScoreText clears it.
					if (!pointsCompared)
					{
						Debug.Log("comparing finalPoints");
						audioController.playHighScoreCount(false);
						// The score compared is parsed back from the total text written by the
						// loop above.
						compareScores(int.Parse(finalTotalText.text));
						showBeatUpCharacterAnimation();
						pointsCompared = true;
						
						
					}
					
				}
			}
			
		} else {
			
			progressiveMultiplierCountDownTime++;
			
		}
	}

	public void showScores(int points, int multiplier)
	{
		this.gameObject.SetActive(true);
		
		progressiveScore = 0;
		progressiveMultiplier = 0;
		
		finalMultiplier = multiplier;
		finalPoints = points;
		this.animateScore = true;
		animateMultiplier = false;
		progressiveCountDownTime = 0;
		progressiveMultiplierCountDownTime = 0;

		audioController.playHighScoreCount(true);
	}

	public void compareScores(int score) {


		// A missing stored score reads as 0. Only a stored score strictly greater keeps the old
		// record, so a tie counts as a new highscore and is written again.
		if (PlayerPrefs.GetInt("score") > score) {



			this.highScoreLabel.GetComponent<Text>().text = "HighScore";

			this.highScoreText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("score");
			this.highScoreLabel.SetActive(true);
			this.highScoreText.SetActive(true);
              
		
			
		} else {
			audioController.playHighScoreAchievedSound();
			PlayerPrefs.SetInt("score", score);
			
			this.highScoreLabel.GetComponent<Text>().text = "New Highscore !";
			this.highScoreText.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("score");
			this.highScoreLabel.SetActive(true);
			this.highScoreText.SetActive(true);
			
		}
		// Achievements are checked and the score goes to MeldeNia.newScore whether or not it was a
		// record. The result arrives in OnRequestFinished.
		AchievementSynchroniser.Instance.CheckAchievements();

		NorraFen.MeldeNia.MeldeNia.Instance.newScore(OnRequestFinished, score);
	}
	void OnRequestFinished(bool isError, object res, int code)
    {
        if (isError)
        {
            // Something went wrong, show a warning
			
			Debug.Log("error updating the score");
        }
    }

	void showBeatUpCharacterAnimation()
	{
		characterAnimation.GetComponent<Animator>().SetTrigger("showBeatUpCharacter");

	}

	void hideCharacterAnimation()
	{
		
		characterAnimation.GetComponent<Animator>().SetTrigger("hideCharacter");
		
	}

	/// <summary>
	/// Prepares the screen for another round: stops the count sound, hides the highscore widgets,
	/// re-arms the comparison and triggers the hide animation.
	/// </summary>
	public void hideHighScoreText()
	{
		audioController.playHighScoreCount(false);
		highScoreLabel.SetActive(false);
		highScoreText.SetActive(false);
		
		pointsCompared = false;
		hideCharacterAnimation();

    }

	/// <summary>
	/// Without a Facebook login this shows the login dialog. onLoginFinished later calls it again
	/// to reach the share screen.
	/// </summary>
	public void initiateShare()
	{
		audioController.playHighScoreCount(false);
		if (!SoomlaProfile.IsLoggedIn (Provider.FACEBOOK)) {
			showLoginDialog();
		} else {
            showShareScreen();
		}
	}

    public void showShareScreen()
    {
        finalTotalTextShareScreen.text = finalTotalText.text;
        showCanvasGroup(shareDialog, true);
        showCanvasGroup(gameOverPanel, false);
    }

    public void hideLoginDialog() {
		showCanvasGroup(loginDialog, false);
        showCanvasGroup(buttons, true);


	}

	void showLoginDialog() {
		showCanvasGroup(loginDialog, true);
        showCanvasGroup(buttons, false);
    }

	public void loginToFacebook() {

		SoomlaProfile.Login (Provider.FACEBOOK, "logged_in", null);
	}

	/// <summary>
	/// The progress bar stays up until onSocialActionFinished or onSocialActionFailed reports the
	/// UPLOAD_IMAGE result.
	/// </summary>
	public void shareHighScore() {
		showCanvasGroup(shareDialog, false);

		ProgressBarController.progressbar.showProgressBar();

		SoomlaProfile.UploadImage(Provider.FACEBOOK, "I got " + finalTotalText.text + " in Send em to Hell! http://sendemtohell.example/", "shareimage.png", shareImage, "", null);
	}

	public void cancelShare() {
		showCanvasGroup(shareDialog, false);
        showCanvasGroup(gameOverPanel, true);
    }

	public void onSocialActionFinished(Provider provider, SocialActionType action, string payload) {
		if (action == SocialActionType.UPLOAD_IMAGE) {

			toastController.showToast("Highscore has been shared");
		
			showCanvasGroup(shareDialog, false);
            showCanvasGroup(gameOverPanel, true);
            ProgressBarController.progressbar.hideProgressBar();


		}
	}

	public void onSocialActionFailed(Provider provider, SocialActionType action, string message, string payload) {
		if (action == SocialActionType.UPLOAD_IMAGE) {
            toastController.showToast("Error sharing highscore");
            showCanvasGroup(shareDialog, false);
            showCanvasGroup(gameOverPanel, true);
            ProgressBarController.progressbar.hideProgressBar();

        }
	}

	/// <summary>
	/// Login start hides the login dialog and brings the buttons back while the progress bar runs.
	/// </summary>
	public void onLoginStarted(Provider provider, bool autoLogin, string payload) {
		ProgressBarController.progressbar.showProgressBar();
		hideLoginDialog();
	}

	public void onLoginFinished(UserProfile userProfileJson, bool autoLogin, string payload) {
		ProgressBarController.progressbar.hideProgressBar();
		ToastController.Instance.showToast("Logged in to facebook");
		initiateShare();
	}

	public void onLoginCancelled(Provider provider, bool autoLogin, string payload) {
		ProgressBarController.progressbar.hideProgressBar();
		ToastController.Instance.showToast("Logged cancelled");
    }

	public void onLoginFailed(Provider provider, string message, bool autoLogin, string payload) {
		ProgressBarController.progressbar.hideProgressBar();
		ToastController.Instance.showToast("Failed to log into facebook, please check your internet connection");
    }

    /// <summary>
    /// Hiding through alpha, raycast blocking and interactable keeps the group's object active
    /// while making it invisible and deaf to input.
    /// </summary>
    void showCanvasGroup(CanvasGroup canvas, bool show)
    {
        if (show)
        {
            canvas.alpha = 1;
            canvas.blocksRaycasts = true;
            canvas.interactable = true;
        }
        else
        {
            canvas.alpha = 0;
            canvas.blocksRaycasts = false;
            canvas.interactable = false;

        }
    }
}
