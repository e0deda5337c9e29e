/*
 * Drives a leaderboard EnhancedScroller that can show global, local or friends scores. Each load
 * method starts a MeldeNia request, or a Facebook contacts fetch for friends, records the section
 * and shows the shared progress bar. Replies arrive in onScoresRequested, which on success
 * replaces the list, reloads the scroller and hides the error dialog, and on failure shows that
 * dialog; in both cases it hides the progress bar. reloadHighScores repeats whichever section was
 * loaded last.
 */
using UnityEngine;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using NorraFen.MeldeNia.Models;

using Soomla;
using Soomla.Store;
using Soomla.Profile;

public class HighScoreScrollerController : MonoBehaviour, IEnhancedScrollerDelegate {

	private List<Score> _data = new List<Score>();
	public EnhancedScroller myScroller;
	public HighScoreCellView highScoreCellViewPrefab;

	public CanvasGroup errorDialog;

	/// <summary>
	/// Starts as "global", so calling reloadHighScores before any load fetches global scores; each
	/// load method sets it right after starting its request.
	/// </summary>
	private string currentSection = "global";
	
	void Start () {
		myScroller.Delegate = this;
		myScroller.ReloadData();
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return _data.Count;
	}
	
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
		return 50f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {

		HighScoreCellView cellView = scroller.GetCellView(highScoreCellViewPrefab) as HighScoreCellView;

		// The data index is passed as the rank number, but the cell shows the score's own
		// position.
		cellView.SetData(_data[dataIndex], dataIndex);
		
		return cellView;
	}

	public void reloadHighScores() {
		if(currentSection=="global") {
			loadGlobalHighScore();
		} else if(currentSection=="local") {
			loadLocalHighScore();
		} else if(currentSection=="friends") {
			loadFriendsHighScore();
		}
	}

	public void loadGlobalHighScore() {
		NorraFen.MeldeNia.MeldeNia.Instance.getScores(new NorraFen.MeldeNia.APIResponse(this.onScoresRequested), false);
		currentSection = "global";
		ProgressBarController.progressbar.showProgressBar();
	}

	public void loadLocalHighScore() {
		NorraFen.MeldeNia.MeldeNia.Instance.getScores(new NorraFen.MeldeNia.APIResponse(this.onScoresRequested), true);
		currentSection = "local";
		ProgressBarController.progressbar.showProgressBar();
	}

	public void loadFriendsHighScore() {
		// Without a Facebook login the method returns early, leaving currentSection and the
		// progress bar unchanged.
		if(!SoomlaProfile.IsLoggedIn(Provider.FACEBOOK)) {
			ToastController.Instance.showToast("Log into facebook in Settings to view friends scores");
			return;
		}
		// Removing the handler before adding it keeps a single subscription when friends are
		// loaded repeatedly, and OnDestroy removes it again.
		ProfileEvents.OnGetContactsFinished -= onGetContactsFinished;
		ProfileEvents.OnGetContactsFinished += onGetContactsFinished;
		SoomlaProfile.GetContacts(Provider.FACEBOOK, true, string.Empty);
		currentSection = "friends";
		ProgressBarController.progressbar.showProgressBar();
	}

	void OnDestroy() {
		ProfileEvents.OnGetContactsFinished -= onGetContactsFinished;
	}

	public void clearScores() {
		_data = new List<Score>();
		myScroller.ReloadData();
	}

	public void onGetContactsFinished(Provider provider, SocialPageData<UserProfile> userProfiles, string payload)  {

		string friendIDs = string.Empty;

		// Joins profile IDs with commas and no trailing comma, so IDs a, b and c become "a,b,c".
		for(int i = 0; i < userProfiles.PageData.Count; i++) {

			if(i == userProfiles.PageData.Count - 1) {
				friendIDs+=userProfiles.PageData[i].ProfileId;
			} else {
				friendIDs+=userProfiles.PageData[i].ProfileId + ",";
			}
		}

		// With no contacts no score request is sent, so the progress bar has to be hidden here
		// rather than in onScoresRequested.
		if(friendIDs==string.Empty) {
			ToastController.Instance.showToast("You do no have friends playing this game");
			ProgressBarController.progressbar.hideProgressBar();
		} else {
			Debug.Log ("These are the friend Id's passed on : " + friendIDs);
			NorraFen.MeldeNia.MeldeNia.Instance.getScoresByFriends(new NorraFen.MeldeNia.APIResponse(this.onScoresRequested), friendIDs);
		}
	}

	public void onScoresRequested(bool isError, System.Object result, int code) {
		if(!isError) {
			Debug.Log(result);
			// The cast requires a successful result to be a List<Score>.
			_data = (List<Score>)result;
			myScroller.ReloadData();
			hideConnectionDialog();
		} else {
			showConnectionDialog();
		}
		ProgressBarController.progressbar.hideProgressBar();
	}
	
	/// <summary>
	/// The dialog is shown and hidden through its CanvasGroup alpha and input flags, so its
	/// GameObject stays active throughout.
	/// </summary>
	private void showConnectionDialog() {
		errorDialog.alpha = 1;
		errorDialog.interactable = true;
		errorDialog.blocksRaycasts = true;
	}
	
	private void hideConnectionDialog() {
		errorDialog.alpha = 0;
		errorDialog.interactable = false;
		errorDialog.blocksRaycasts = false;
	}

}
