/*
 * Drives the whole game through its typed commands, one test per player job, from startup through
 * running, steering, hands, fires, power-ups, extra lives, demons, game over, sharing, store,
 * inventory, high scores, achievements and credits. Each test calls Start and usually Play to get
 * past the tutorial. It then advances time with Run or wait, or spawns pooled objects next to the
 * player. Finally it checks state on Main, the player controller, PlayerPrefs, store balances, UI
 * text and the log.
 */
using System;
using System.Linq;
using NorraFen.MeldeNia;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>One test a job, each from the start through the example's scenes and typed commands.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartInitialisesServicesAndRegistersAnOnlinePlayer()
	{
		Start();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Contains("Soomla > Store initialized", log);
		Assert.True(MeldeNia.Instance.myPlayer.online);
		Assert.True(MeldeNia.Instance.Achiev.levels.Count >= 2);
	}

	[Fact]
	public void ARunScoresSpawnsAndRaisesTheLevel()
	{
		Start(3);
		// With the level interval set to 1 and the player invincible, the 4.5-second wait is
		// expected to reach level 4, giving the wall position, speed and bump index checked below.
		Main.setlevelIncreaseTime = 1;
		Hitler.temporaryInvincibility = true;
		game.Do("play 0");
		// The first play command only shows the tutorial with the run inactive; the tap starts the
		// run.
		Assert.True(Main.tutorialPanel.activeSelf);
		Assert.False(Main.gameActive);
		game.Do("tap");
		game.Do("wait 4.5");
		Assert.True(int.Parse(Text("ScoreText")) > 0);
		Assert.Contains(PoolingSystem.Instance.pooledItems.SelectMany(p => p), g => g.activeSelf && g.tag == "lefthand");
		Assert.Contains("level 4", log);
		Assert.Equal(-125, Main.leftWall.xPosition);
		Assert.Equal(2.2f, Main.gameSpeed, 3);
		Assert.Equal(1, Main.bumpIndex);
	}

	[Fact]
	public void SteeringMovesThePlayerAndAWallEndsTheRun()
	{
		Start();
		Play();
		float x = Hitler.transform.position.x;
		// A tenth of a second of steering left must lower x; two seconds of steering right carries
		// the player into the wall.
		game.Do("left 0.1");
		Assert.True(Hitler.transform.position.x < x);
		game.Do("right 2");
		Assert.Contains("collided with wall!", log);
		Assert.False(Main.gameActive);
	}

	[Fact]
	public void AHandMakesThePlayerTauntClimbAndHitTheWall()
	{
		Start();
		Play();
		// A hand 30 units to the left: after a tenth of a second the player taunts, after 1.2 more
		// it climbs, and after one more second it escapes with the run over.
		Spawn("LeftHand", -30);
		game.Run(0.1f);
		Assert.True(Hitler.taunting);
		game.Run(1.2f);
		Assert.True(Hitler.climbing);
		game.Run(1);
		Assert.True(Hitler.escaping);
		Assert.False(Main.gameActive);
	}

	[Fact]
	public void ACaughtFireRaisesTheMultiplier()
	{
		Start();
		Play();
		Spawn("Coin");
		game.Run(0.1f);
		// One caught fire doubles the multiplier, shown by an active pooled X2 text, so the score
		// a second later is expected to be even.
		Assert.Equal(2, Main.multiplier);
		Assert.Contains(PoolingSystem.Instance.pooledItems.SelectMany(p => p), g => g.activeSelf && g.name == "MultiplierText" && g.GetComponentsInChildren<UnityEngine.UI.Text>()[0].text == "X2");
		game.Run(1);
		Assert.Equal(0, int.Parse(Text("ScoreText")) % 2);
	}

	[Fact]
	public void APickedUpPowerUpFillsASlotAndRunsWhenUsed()
	{
		Start();
		Play();
		Spawn("SpeedPowerUp");
		game.Run(0.1f);
		// The speed pickup fills the only slot with Boost; using it adds 2 to the speed and frees
		// the slot.
		Assert.Equal("Boost", Hitler.powerUpInventory.powerUpObjects.Single().powerUpName);
		float speed = Main.gameSpeed;
		game.Do("use 0");
		Assert.True(Hitler.inPowerUp);
		Assert.Equal(speed + 2, Main.gameSpeed);
		Assert.Empty(Hitler.powerUpInventory.powerUpObjects);
		// The space and s keys turn the boost off and restore the speed. Space alone turns it on
		// again, and it ends by itself within 7 seconds.
		game.Do("key space");
		game.Do("key s");
		Assert.False(Hitler.inPowerUp);
		Assert.Equal(speed, Main.gameSpeed);
		game.Do("key space");
		Assert.True(Hitler.inPowerUp);
		game.Run(7);
		Assert.False(Hitler.inPowerUp);
	}

	[Fact]
	public void AnEquippedRockGivesAnExtraLife()
	{
		Start();
		// The rock is equipped before the run, so the hand's hit ends the run only briefly. The
		// hit empties the slot, and after 3.5 seconds the run is active again with speed above
		// zero.
		StoreInventory.GiveItem("rock", 1);
		game.Do("inventory");
		game.Do("equip 0");
		game.Do("back");
		Play();
		Assert.Equal("Rock", Hitler.powerUpInventory.powerUpObjects.Single().powerUpName);
		Spawn("LeftHand", -30);
		game.Run(0.1f);
		Assert.False(Main.gameActive);
		Assert.Empty(Hitler.powerUpInventory.powerUpObjects);
		game.Run(3.5f);
		Assert.Contains("Stone falling", log);
		Assert.True(Main.gameActive);
		Assert.True(Main.gameSpeed > 0);
	}

	[Fact]
	public void ADemonCatchEndsTheRunAndTheBombDestroysDemons()
	{
		Start();
		Play();
		Spawn("Dynamite");
		game.Run(0.1f);
		// The dynamite picked up first is used with a demon 150 below, deactivating it and
		// recording the bomb-demons achievement. A later demon 40 below then catches the player
		// within half a second.
		GameObject demon = Spawn("Demon", 0, -150);
		game.Do("use 0");
		Assert.False(demon.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_bomb-demons"));
		game.Run(1);
		Spawn("Demon", 0, -40);
		game.Run(0.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement_get-caught"));
		Assert.False(Main.gameActive);
	}

	[Fact]
	public void GameOverCountsTheScoreKeepsTheHighScoreAndSendsIt()
	{
		Start();
		Play();
		Spawn("Coin");
		game.Do("wait 1");
		game.Do("right 2");
		game.Do("wait 6");
		// After a fire is caught and the run ends against the wall, six seconds of counting show a
		// total. That total becomes the new stored high score and the player's leaderboard score.
		int total = int.Parse(Text("FinalTotal"));
		Assert.True(total > 0);
		Assert.Equal("New Highscore !", Text("HighScoreLabel"));
		Assert.Equal(total, PlayerPrefs.GetInt("score"));
		Assert.Equal(2, Balance(StoreAssets.FIRE_CURRENCY.ID));
		Assert.Equal(total, MeldeNia.Instance.myPlayer.score);
		// SkipWhile makes the success line count only if it comes after the New Score line.
		Assert.Contains("MeldeNia > Response Success !", log.SkipWhile(l => l != "MeldeNia > New Score"));
		Assert.Equal(2, PlayerPrefs.GetInt("achievement_fires"));
	}

	[Fact]
	public void BackToMenuOrPlayAgainThroughTheTips()
	{
		Start();
		Play();
		game.Do("right 2");
		game.Do("wait 6");
		game.Do("menu");
		Assert.True(GameObject.Find("TipText") != null);
		game.Do("skiptip");
		Assert.True(Main.menuCanvas.activeSelf);
		Assert.Equal("0", Main.pointTextObject.GetComponent<UnityEngine.UI.Text>().text);
		// Back to the menu through the tip resets the score text to 0 and puts the player back at
		// y 807.
		Assert.Equal(807, Hitler.transform.position.y);
		Play();
		game.Do("right 2");
		game.Do("wait 6");
		game.Do("again");
		game.Do("skiptip");
		// Playing again also passes a tip, then reaches the game canvas within the limit of 5
		// rather than the menu.
		game.RunUntil(() => Main.gameCanvas.activeSelf, 5);
		Assert.False(Main.menuCanvas.activeSelf);
		Main main = Main;
		game.Do("reload");
		Assert.NotSame(main, Main);
		Assert.True(Main.menuCanvas.activeSelf);
		// After a reload a new Main exists and no game-over controller from the earlier scene is
		// still subscribed to the login event.
		Assert.DoesNotContain(ProfileEvents.OnLoginFinished.GetInvocationList(), d => d.Target is GameOverCanvasController);
	}

	[Fact]
	public void ShareAsksForLoginThenPosts()
	{
		Start();
		Play();
		game.Do("right 2");
		game.Do("wait 6");
		// The post button is only on screen once the share dialog is open, so pressing it first
		// throws.
		Assert.Equal("PostButton is not on the screen", Assert.Throws<ArgumentException>(() => game.Do("post")).Message);
		// Sharing without a login opens the login dialog. Logging in opens the share dialog,
		// cancelling returns to the game-over panel, and posting shows a toast and hides the
		// dialog.
		game.Do("share");
		Assert.Equal(1, Scenes.gameOver.loginDialog.alpha);
		game.Do("closelogin");
		Assert.Equal(0, Scenes.gameOver.loginDialog.alpha);
		game.Do("share");
		game.Do("login");
		Assert.Equal(1, Scenes.gameOver.shareDialog.alpha);
		game.Do("cancelshare");
		Assert.Equal(1, Scenes.gameOver.gameOverPanel.alpha);
		game.Do("share");
		game.Do("post");
		Assert.Equal("Highscore has been shared", Text("ToastText"));
		Assert.Equal(0, Scenes.gameOver.shareDialog.alpha);
	}

	[Fact]
	public void StoreSellsGoodsForFires()
	{
		Start();
		game.Do("store");
		// Row 0 is dynamite at 100 fires. Without fires the purchase shows a toast. With 600
		// fires, the dynamite and then the rock from the details view leave 0, so the two take all
		// 600.
		Assert.Equal("Dynamite | 100", Rows(Scenes.store)[0]);
		Assert.Contains("No Ads | 0.99", Rows(Scenes.store));
		game.Do("buy 0");
		Assert.Equal("You don't have enough fires", Text("ToastText"));
		Fires(600);
		game.Do("buy 0");
		game.Do("info 3");
		Assert.Equal("Rock", Text("DetailsName"));
		Assert.Equal(1, Balance("dynamite_regular"));
		game.Do("detailsbuy");
		Assert.Equal(1, Balance("rock"));
		Assert.Equal(0, Balance(StoreAssets.FIRE_CURRENCY.ID));
		// Billing does not pay by default, so the market rows 7 and 9 give neither no_ads nor
		// fires.
		game.Do("buy 7");
		game.Do("buy 9");
		Assert.Equal(0, Balance("no_ads"));
		Assert.Equal(0, Balance(StoreAssets.FIRE_CURRENCY.ID));
	}

	[Fact]
	public void InventoryEquipsOwnedGoodsToTheSlots()
	{
		Start();
		StoreInventory.GiveItem("rock", 2);
		StoreInventory.GiveItem("dynamite_regular", 1);
		game.Do("inventory");
		// Both owned goods share one row, count before name; the third column is empty, so it
		// blocks no raycasts and equip 2 throws.
		Assert.Equal("1 | Dynamite | 2 | Rock", Rows(Scenes.inventory).Single());
		Assert.Equal("Column2 is not on the screen", Assert.Throws<ArgumentException>(() => game.Do("equip 2")).Message);
		Assert.False(Scenes.inventory.shownCells[0].transform.Find("Column2").GetComponent<CanvasGroup>().blocksRaycasts);
		// A second rock is refused with the extra-life toast, so one rock stays in stock;
		// unequipping the dynamite from slot 1 returns it to stock.
		game.Do("equip 1");
		game.Do("equip 1");
		Assert.Equal(ToastController.EXTRA_LIFE_TOAST, Text("ToastText"));
		game.Do("equip 0");
		Assert.Equal(new[] { "Rock", "Dynamite" }, Hitler.powerUpInventory.powerUpObjects.Select(p => p.powerUpName));
		Assert.Equal(1, Balance("rock"));
		game.Do("unequip 1");
		Assert.Equal(1, Balance("dynamite_regular"));
		game.Do("back");
		Play();
		// Only the rock is left equipped, so only the first in-game slot button is enabled.
		Assert.True(GameObject.Find("GameSlot0").GetComponent<UnityEngine.UI.Button>().enabled);
		Assert.False(GameObject.Find("GameSlot1").GetComponent<UnityEngine.UI.Button>().enabled);
	}

	[Fact]
	public void HighScoresListGlobalLocalAndFriends()
	{
		Start();
		// A score of 42 sent directly through the client, with a tenth of a second for the reply,
		// makes the player the single entry on the boards.
		MeldeNia.Instance.newScore((e, r, c) => { }, 42);
		game.Run(0.1f);
		game.Do("scores global");
		Assert.Equal("1 | " + MeldeNia.Instance.myPlayer.username + " | 42 | Rookie Sinner", Rows(Scenes.highScores).Single());
		game.Do("back");
		game.Do("scores local");
		Assert.Single(Rows(Scenes.highScores));
		game.Do("back");
		game.Do("scores friends");
		Assert.Equal("Log into facebook in Settings to view friends scores", Text("ToastText"));
		// Once logged in but with no friends, the toast changes; after a friend is added, the
		// friends board lists the player.
		Soomla.Profile.SoomlaProfile.Login(Soomla.Profile.Provider.FACEBOOK, string.Empty, null);
		game.Do("back");
		game.Do("scores friends");
		Assert.Equal("You do no have friends playing this game", Text("ToastText"));
		game.Do("friend fb-eva");
		game.Do("back");
		game.Do("scores friends");
		Assert.Equal("1 | " + MeldeNia.Instance.myPlayer.username + " | 42 | Rookie Sinner", Rows(Scenes.highScores).Single());
		game.Do("reload");
		log.Clear();
		game.Do("scores friends");
		// After a reload the friend ids are expected to be logged exactly once for one request.
		Assert.Single(log, l => l.StartsWith("These are the friend Id's"));
		// Nothing listens on loopback port 1, so the global request fails and the error dialog is
		// shown.
		MeldeNia.Instance.API_URL = "http://127.0.0.1:1/";
		game.Do("back");
		game.Do("scores global");
		Assert.Equal(1, GameObject.Find("ErrorDialog").GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void AchievementsShowTheLevelAndMeetingThemLevelsUp()
	{
		Start();
		game.Do("achievements");
		Assert.Equal("Rookie Sinner", Text("LevelName"));
		Assert.Equal("Collect 50 fires", Rows(Scenes.achievements)[0]);
		// Meeting every challenge of the current level and then checking is expected to give 900
		// fires, raise the player to level 2 and clear the fires counter.
		foreach (var challenge in MeldeNia.Instance.Achiev.currentLevel.challenges)
			AchievementSynchroniser.Instance.IncrementSlug(challenge.slug, challenge.required);
		AchievementSynchroniser.Instance.CheckAchievements();
		game.Run(0.1f);
		Assert.Equal(400 + 500, Balance(StoreAssets.FIRE_CURRENCY.ID));
		Assert.Equal(2, MeldeNia.Instance.myPlayer.level);
		Assert.Equal("Fallen Tyrant", MeldeNia.Instance.Achiev.currentLevel.title);
		Assert.Equal(0, PlayerPrefs.GetInt("achievement_fires"));
	}

	[Fact]
	public void CreditsAndBack()
	{
		Start();
		game.Do("credits");
		// Credits move the camera mount to x 250, and back returns it to 0.
		Assert.Equal(250, Scenes.cameraMount.transform.position.x);
		Assert.Equal("Send em to Hell by Talmelin and NorraFen", Text("CreditsText"));
		game.Do("back");
		Assert.Equal(0, Scenes.cameraMount.transform.position.x);
	}
}
