/*
 * Keeps per-challenge progress counters in PlayerPrefs under "achievement_" plus the slug.
 * CheckAchievements sends the current level's counters to the achievement model through setRecord.
 * Each challenge it returns pays its reward in fire currency with a toast. When that completes the
 * level, the reward of the level read before setRecord is paid, the achievement is unlocked and
 * every level's counters are deleted.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using NorraFen.MeldeNia;
using NorraFen.MeldeNia.Models;
using Soomla.Store;

public class AchievementSynchroniser : MonoBehaviour {

	public static AchievementSynchroniser Instance;

	void Awake () {
		Instance = this;
	}

	public void IncrementSlug(string slug, int amount) {
		// A missing key reads as 0, so the first increment stores just amount.
		PlayerPrefs.SetInt("achievement_" + slug, PlayerPrefs.GetInt("achievement_" + slug) + amount);
	}

	public void CheckAchievements() {
		Achievements achiev = MeldeNia.Instance.Achiev;
		Level level = achiev.currentLevel;

		List<Record> records = level.challenges.Select(x => new Record { slug = x.slug, score = PlayerPrefs.GetInt("achievement_" + x.slug) }).ToList();
		List<Challenge> accomplished = achiev.setRecord(records);

		foreach (Challenge challenge in accomplished) {
			StoreInventory.GiveItem(StoreAssets.FIRE_CURRENCY.ID, challenge.reward);
			ToastController.Instance.showToast(challenge.task + " done! +" + challenge.reward + " fires");
		}

		//the level is complete once its last challenge is met
		if (accomplished.Count > 0 && achiev.currentLevel.challenges.All(x => x.isAccomplished)) {
			StoreInventory.GiveItem(StoreAssets.FIRE_CURRENCY.ID, level.reward);
			ToastController.Instance.showToast(level.title + " complete! +" + level.reward + " fires");
			MeldeNia.Instance.unlockAchievement();

			foreach (Level lvl in achiev.levels) {
				foreach (Challenge challenge in lvl.challenges) {
					PlayerPrefs.DeleteKey("achievement_" + challenge.slug);
				}
			}
		}
	}
}
