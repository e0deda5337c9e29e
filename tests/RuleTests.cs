/*
 * Checks the single rules the jobs rest on. Use adds a named power-up with its store id to the
 * player's inventory, rebuilds the slot buttons and uses the last slot, so each call runs the
 * power-up it just added. The tests cover each power-up id and their pairings, beans at the lowest
 * speed, the three-slot limit, background zones, keeping a higher high score, paid purchases, a
 * lone challenge reward and demons destroyed by hands and rocks.
 */
using System.Linq;
using NorraFen.MeldeNia;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on.</summary>
public class RuleTests : GameTest
{
	private void Use(string name, string id)
	{
		Hitler.powerUpInventory.addPowerUp(name, null, id);
		// Rebuilding the buttons lets the use command find the slot just added.
		Main.powerUpInventoryController.populatePowerUpButtons();
		game.Do("use " + (Hitler.powerUpInventory.powerUpObjects.Count - 1));
	}

	[Fact]
	public void EachSlotRunsThePowerUpOfItsIdAndFreesTheSlot()
	{
		Start();
		Play();
		Use("Rock", "rock");
		// The used rock stays in its slot, so the inventory is reset before the next cases.
		Assert.Single(Hitler.powerUpInventory.powerUpObjects);
		Hitler.powerUpInventory.resetInventory();

		Use("Bomb", "dynamite_regular");
		// Regular dynamite shows the fire particle material; mega dynamite later switches it to
		// the power-up material.
		Assert.Equal("FireParticle", Hitler.explosionParticles.GetComponent<ParticleSystemRenderer>().material.name);
		Use("Fuel", "fuel_regular");
		Assert.True(Hitler.inFuelPowerUp);
		// While fuel is active, a coin 60 units to the side starts moving.
		GameObject coin = Spawn("Coin", 60, 0);
		game.Run(0.1f);
		Assert.True(coin.GetComponent<CoinController>().moving);
		Use("Baked Beans", "baked_beans");
		Assert.True(Hitler.inFartPowerUp);
		Assert.True(Main.levelSlowedDown);
		Use("Bomb", "dynamite_regular");
		// Each pairing, one power-up used right after another, sets its combination achievement to
		// 1.
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_bakedbeans-megabomb"));
		Use("Mega Boost", "boost_mega");
		Assert.Equal("Mega Booost", Text("CueText"));
		Use("Mega Dynamite", "dynamite_mega");
		Assert.Equal("PowerUpParticle", Hitler.explosionParticles.GetComponent<ParticleSystemRenderer>().material.name);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_bomb-boost"));
		Use("Baked Beans", "baked_beans");
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_bakedbeans-megaboost"));
		Assert.True(Hitler.inPowerUp);
		Use("Mega Fuel", "fuel_mega");
		Use("Boost", "boost_regular");
		Assert.Empty(Hitler.powerUpInventory.powerUpObjects);
		// Even after every slot has been used the run stays active.
		Assert.True(Main.gameActive);
	}

	[Fact]
	public void BakedBeansAtTheLowestSpeedSlowTheRunWithoutStoppingIt()
	{
		Start();
		Play();
		// At speed 1, beans must slow the run without bringing speed to zero, so the score keeps
		// rising.
		Main.gameSpeed = 1;
		Use("Baked Beans", "baked_beans");
		Assert.True(Main.gameSpeed > 0);
		game.Run(1);
		int score = int.Parse(Text("ScoreText"));
		game.Run(2);
		Assert.True(int.Parse(Text("ScoreText")) > score);
	}

	[Fact]
	public void AFourthPowerUpIsRefused()
	{
		Start();
		StoreInventory.GiveItem("fuel_regular", 4);
		game.Do("inventory");
		for (int i = 0; i < 4; i++) game.Do("equip 0");
		// At most three slots: the fourth equip leaves one of the four in stock, and a Boost
		// picked up during the run is refused.
		Assert.Equal(3, Hitler.powerUpInventory.powerUpObjects.Count);
		Assert.Equal(1, Balance("fuel_regular"));
		game.Do("back");
		Play();
		Spawn("SpeedPowerUp");
		game.Run(0.1f);
		Assert.DoesNotContain("Boost", Hitler.powerUpInventory.powerUpObjects.Select(p => p.powerUpName));
	}

	[Fact]
	public void ZonesMoveOnToTheLastAndResetToTheFirst()
	{
		Start();
		BackGroundSwitchController zones = Main.backGroundSwitcher;
		// Seven transitions stop at bump index 5 with the last zone shown; a reset returns to
		// index 0 and the first zone.
		for (int i = 0; i < 7; i++) zones.initiateBackGroundTransition();
		Assert.Equal(5, Main.bumpIndex);
		Assert.Equal("Pipe", zones.zoneBackgrounds.Single(z => z.activeSelf).name);
		zones.resetBackGroundTransitions();
		Assert.Equal(0, Main.bumpIndex);
		Assert.Equal("Dirt", zones.zoneBackgrounds.Single(z => z.activeSelf).name);
	}

	[Fact]
	public void AHigherHighScoreIsKept()
	{
		Start();
		// A stored 100000 beats the run, so the label reads HighScore and the stored value is the
		// one shown.
		PlayerPrefs.SetInt("score", 100000);
		Play();
		game.Do("right 2");
		game.Do("wait 6");
		Assert.Equal("HighScore", Text("HighScoreLabel"));
		Assert.Equal("100000", Text("HighScoreText"));
	}

	[Fact]
	public void PaidMarketPurchasesGiveFiresAndHideNoAds()
	{
		Start();
		// With billing paying, row 9 gives 5000 fires and row 7 gives no_ads, which removes that
		// row from the store after a reload.
		SoomlaStore.billingPays = true;
		game.Do("store");
		game.Do("buy 9");
		Assert.Equal(5000, Balance(StoreAssets.FIRE_CURRENCY.ID));
		game.Do("buy 7");
		Assert.Equal(1, Balance("no_ads"));
		game.Do("back");
		game.Do("reload");
		game.Do("store");
		Assert.DoesNotContain("No Ads | 0.99", Rows(Scenes.store));
	}

	[Fact]
	public void AChallengeMetAloneRewardsItWithoutLevellingUp()
	{
		Start();
		// Two increments of 30 reach 60, past the 50 needed. One check pays 100 fires with a toast
		// while the level stays 1, and a second check pays nothing more.
		AchievementSynchroniser.Instance.IncrementSlug("fires", 30);
		AchievementSynchroniser.Instance.IncrementSlug("fires", 30);
		AchievementSynchroniser.Instance.CheckAchievements();
		Assert.Equal(100, Balance(StoreAssets.FIRE_CURRENCY.ID));
		Assert.Equal("Collect 50 fires done! +100 fires", Text("ToastText"));
		Assert.Equal(1, MeldeNia.Instance.myPlayer.level);
		AchievementSynchroniser.Instance.CheckAchievements();
		Assert.Equal(100, Balance(StoreAssets.FIRE_CURRENCY.ID));
		game.Do("achievements");
		Assert.Equal("Collect 50 fires | done", Rows(Scenes.achievements)[0]);
	}

	[Fact]
	public void HandsAndRocksDestroyDemons()
	{
		Start();
		Play();
		// A hand reaching a demon 200 below the player destroys it. A rock 10 above a demon 300
		// below does the same, and each case sets its own achievement.
		GameObject demon = Spawn("Demon", 0, -200);
		Spawn("LeftHand", 0, -200);
		game.Run(0.1f);
		Assert.False(demon.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_demons"));
		demon = Spawn("Demon", 0, -300);
		Spawn("Rock", 0, -290);
		game.Run(0.1f);
		Assert.False(demon.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_extralife-demon"));
	}
}
