/*
 * Shows the challenges of the current achievement level in an EnhancedScroller. loadAchievements
 * reads the level from the MeldeNia singleton, puts its title in the label and keeps its challenge
 * list. The scroller then calls back for the cell count, a fixed 60-unit cell size and one
 * recycled cell per challenge.
 */
using UnityEngine;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using NorraFen.MeldeNia.Models;
using UnityEngine.UI;

public class AchievementsScrollerController : MonoBehaviour, IEnhancedScrollerDelegate {

	public Level currentLevel;

	public List<Challenge> _data;
	public EnhancedScroller myScroller;
	public AchievementCellView achievementCellViewPrefab;

	public Text levelName;

	void Start () {

	}

	public void loadAchievements() {

		currentLevel = NorraFen.MeldeNia.MeldeNia.Instance.Achiev.currentLevel;

		levelName.text = currentLevel.title;

		this._data = currentLevel.challenges;

		// The delegate is assigned before ReloadData so that the reload queries this controller
		// for the newly stored list.
		myScroller.Delegate = this;
		myScroller.ReloadData();
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return _data.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
		return 60f;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		
		AchievementCellView cellView = scroller.GetCellView(achievementCellViewPrefab) as AchievementCellView;

		cellView.setData(_data[dataIndex]);
	
		return cellView;
	}
}
