/*
 * Shows one achievement in a scroller cell: its task text, with the completion icon visible only
 * when the achievement is accomplished.
 */
using UnityEngine;
using NorraFen.MeldeNia.Models;

using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;

public class AchievementCellView : EnhancedScrollerCellView {


	public Text achievementDescription;
	public Image achievementCompletionIcon;

	public void setData (Challenge achievement) {
		achievementDescription.text = achievement.task; 

		if (!achievement.isAccomplished) {
			achievementCompletionIcon.enabled = false;
		} else {
			achievementCompletionIcon.enabled = true;
		}
	}
}
