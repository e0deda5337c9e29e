/*
 * Fills one leaderboard row from a Score: the rank from its position, the name, title and score
 * text, and a flag sprite loaded from Resources under "flags/" and named by the score's country,
 * then resets the row's local z to 0.
 */
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using NorraFen.MeldeNia.Models;
using UnityEngine.UI;

public class HighScoreCellView : EnhancedScrollerCellView
{
	public Text playerRank;
	public Text playerName;
	public Text playerScore;
	public Text playerRankName;
	public Image playerCountry;

	public void SetData(Score data, int rankNumber) {
		playerRank.text = (string.Empty+data.position);
		playerName.text = data.username;
		playerRankName.text = data.title;
		playerScore.text = data.score.ToString();
		playerCountry.sprite = Resources.Load<Sprite>("flags/" + data.country);
		GetComponent<RectTransform>().localPosition = new Vector3(GetComponent<RectTransform>().localPosition.x, GetComponent<RectTransform>().localPosition.y, 0 );
	}
}
