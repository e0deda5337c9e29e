/*
 * Runs a play session. While gameActive is set, Update ticks a group of countdown timers. Each
 * timer reloads from a matching public set* interval and, when it runs out, spawns pooled hands,
 * bumps, coins, demons, power-ups and falling objects, or raises the difficulty level. startGame
 * begins a run, but the timers only move once hideTutorial sets gameActive. endGame stops play and
 * shows the scores three seconds later. transitionToMainMenu clears pooled objects before the menu
 * transition starts, and resetGame restores score, speed and intervals from the values captured in
 * Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Soomla.Store;

public class Main : MonoBehaviour
{

	public AudioController audioController;

	/// <summary>
	/// Side markers stored in respawnPoint; Update flips between them before most wall spawns, and
	/// every hand or bump spawn reads them.
	/// </summary>
	private static int LEFT_RESPAWN = 1;
	private static int RIGHT_RESPAWN = 2;

	/// <summary>
	/// Divides the 0.5 second point interval, so at 1 a point comes every 0.5 s and at 1.2 about
	/// every 0.417 s; increaseLevel raises it and slowDownLevel lowers it.
	/// </summary>
	public float gameSpeed = 1;
	private int respawnPoint = LEFT_RESPAWN;
	float pointTimer = 0;
	int points = 0;
	public int multiplier = 1;

	int difficultyLevel = 1;
	/// <summary>
	/// Each private countdown is reloaded from its public set* partner when it expires; the set*
	/// values are intervals in seconds that can change during a run, as slowDownLevel adds 0.4 to
	/// the wall interval.
	/// </summary>
	float wallObjectRespawnTime = 0;
	public float setWallObjectRespawnTime = 0.6f;
	float obstacleObjectRespawnTime = 0;
	public float setObstacleObjectRespawnTime = 4;
	float coinRespawnTime = 0;
	public float setCoinRespawnTime = 3;
	float demonRespawnTime = 0;
	public float setDemonRespawnTime = 5;
	float rockRespawnTime = 0;
	public float setRockRespawnTime = 5;
	float levelIncreaseTime = 0;
	public float setlevelIncreaseTime = 20;
	public bool levelSlowedDown = false;
	/// <summary>
	/// Seconds left in the current slow-down; Update only counts it down while levelSlowedDown is
	/// true.
	/// </summary>
	public float slowDownTime = 5;
	/// <summary>
	/// Exact amount slowDownLevel took off gameSpeed, kept so Update adds back the same amount
	/// rather than recomputing it from a changed speed.
	/// </summary>
	private float slowDownSpeed;

	public bool gameActive = false;

	public GameObject leftRespawnPoint;
	public GameObject rightRespawnPoint;
	public GameObject coinRespawnPoint;
	public GameObject demonRespawnPoint;
	public GameObject topRespawnPoint;
	public GameObject foregroundLeft;
	public GameObject foregoundRight;
	public GameObject background;
	public BackGroundSwitchController backGroundSwitcher;
	public GameObject pointTextObject;
	public GameObject gameOverCanvas;
	public GameObject gameCanvas;
	public WallController leftWall;
	public WallController rightWall;
	public CameraController camera;
	public CameraMountController cameraMount;
	public TextCueCanvasController textCueCanvasController;
	public GameObject player;
	public int bumpIndex = 0;
	public GameOverTransitionalController gameOverTransitional;
	public MainMenuPowerUpInventoryController inventoryController;
	public PowerUpInventoryController powerUpInventoryController;
	public TouchManager touchManager;

	//Menu
	public Character[] characters;
	public GameObject[] horizontalScrollSnapPages;
	public string chosenCharacter;
	public GameObject sendTitle;
	public GameObject toHellTitle;
	public GameObject menuCanvas;
	public GameObject characterSelectionCanvas;
	public GameObject tutorialPanel;

	/// <summary>
	/// Inspector values captured in Start; resetGame copies them back so level-ups and slow-downs
	/// from one run do not carry into the next.
	/// </summary>
	private float originalGameSpeed;
	private float originalSetWallObjectRespawnTime;
	private float originalSetObstacleObjectRespawnTime;
	private float originalSetCoinRespawnTime;
	private float originalSetDemonRespawnTime;
	private float originalSetRockRespawnTime;
	private float originalSetlevelIncreaseTime;
	private Vector3 originalLeftWallPosition;
	private Vector3 originalRightWallPosition;

	private bool leftRespawn = false;

	private Text scoreText;

	public Sprite[] rockSprites;

	/// <summary>
	/// Per-session run counter that drives interstitial ads, separate from the NumberOfTimesPlayed
	/// PlayerPrefs key that gates the tutorial.
	/// </summary>
	private int numberOfTimesPlayed;

	// Use this for initialization
	void Start()
	{
		// Primes each countdown with its full interval, so nothing spawns in the first frames of
		// play.
		this.wallObjectRespawnTime = this.setWallObjectRespawnTime;
		this.coinRespawnTime = this.setCoinRespawnTime;
		this.demonRespawnTime = this.setDemonRespawnTime;
		this.rockRespawnTime = this.setRockRespawnTime;
		this.levelIncreaseTime = this.setlevelIncreaseTime;
		this.obstacleObjectRespawnTime = this.setObstacleObjectRespawnTime;
		pointTimer = 0.5f / gameSpeed;
		this.scoreText = pointTextObject.GetComponent<Text>();

		// Must run before any run alters the set* fields, otherwise resetGame would restore
		// already-changed values.
		originalGameSpeed = gameSpeed;
		originalSetWallObjectRespawnTime = setWallObjectRespawnTime;
		originalSetObstacleObjectRespawnTime = setObstacleObjectRespawnTime;
		originalSetCoinRespawnTime = setCoinRespawnTime;
		originalSetDemonRespawnTime = setDemonRespawnTime;
		originalSetRockRespawnTime = setRockRespawnTime;
		originalSetlevelIncreaseTime = setlevelIncreaseTime;

		// Wall positions are kept so resetGame can undo ShrinkWall calls made by increaseLevel.
		originalLeftWallPosition = leftWall.transform.position;
		originalRightWallPosition = rightWall.transform.position;
	}

	public void startGame()
	{
		// Reloads countdowns from the current set* values, which resetGame will have restored
		// after an earlier run.
		this.wallObjectRespawnTime = this.setWallObjectRespawnTime;
		this.coinRespawnTime = this.setCoinRespawnTime;
		this.demonRespawnTime = this.setDemonRespawnTime;
		this.rockRespawnTime = this.setRockRespawnTime;
		this.levelIncreaseTime = this.setlevelIncreaseTime;
		this.obstacleObjectRespawnTime = this.setObstacleObjectRespawnTime;
		pointTimer = 0.5f / gameSpeed;

		leftWall.GetComponent<TextureScroller>().enabled = true;
		rightWall.GetComponent<TextureScroller>().enabled = true;
		background.GetComponent<TextureScroller>().enabled = true;
		powerUpInventoryController.populatePowerUpButtons();
		gameCanvas.SetActive(true);
		// The tutorial panel is shown on every start, and Update stays idle until hideTutorial
		// sets gameActive. The stored count only rises while it is 3 or less, so stored values 0,
		// 1, 2 and 3 show the tutorial (four runs), and from a stored 4 onward it is hidden at
		// once.
		tutorialPanel.SetActive(true);
		Debug.Log("Number of times played: " + PlayerPrefs.GetInt("NumberOfTimesPlayed", 0));
		if (PlayerPrefs.GetInt("NumberOfTimesPlayed", 0) > 3)
		{
			hideTutorial();
		}
		else
		{
			PlayerPrefs.SetInt("NumberOfTimesPlayed", PlayerPrefs.GetInt("NumberOfTimesPlayed", 0) + 1);
		}

		camera.startCameraAnimation("cameraShowVignette");
		AdController.Instance.showBannerAd(false);
		// resetGame raises numberOfTimesPlayed. Traced from 0: the first reset loads an ad and
		// makes it 1, the second makes it 2, and the next startGame shows the interstitial and
		// sets it back to 0.
		if (numberOfTimesPlayed == 2)
		{
			numberOfTimesPlayed = 0;
			AdController.Instance.showInterstitial();
		}
	}

	/// <summary>
	/// The only place that sets gameActive to true; called directly by startGame for experienced
	/// players, and it is public for other callers.
	/// </summary>
	public void hideTutorial()
	{
		tutorialPanel.SetActive(false);
		gameActive = true;
	}

	public void endGame()
	{
		// Clears the slow-down without adding slowDownSpeed back, so gameSpeed stays lowered until
		// resetGame restores originalGameSpeed.
		levelSlowedDown = false;
		slowDownTime = 0;
		gameActive = false;
		gameCanvas.SetActive(false);
		// Invoke finds showGameOverScreen by its name string after 3 seconds, so renaming that
		// method stops this call from reaching it.
		Invoke("showGameOverScreen", 3f);

		// Currency granted equals the final multiplier, while the distance achievement gets raw
		// points, not the displayed points times multiplier.
		StoreInventory.GiveItem("currency_fire", multiplier);
		AchievementSynchroniser.Instance.IncrementSlug("fires", multiplier);
		AchievementSynchroniser.Instance.IncrementSlug("distance", points);
	}

	/// <summary>
	/// Overlapping slow-downs only extend the timer by 7 seconds, so speed is lowered once. For
	/// example, at gameSpeed 1.4 it drops by 1 to 0.4, and at 0.8 it drops by half to 0.4. The wall
	/// interval grows by 0.4 s, and Update reverses both changes when slowDownTime reaches zero.
	/// </summary>
	public void slowDownLevel()
	{
		if (levelSlowedDown)
		{
			slowDownTime += 7;
		}
		else
		{
			levelSlowedDown = true;
			slowDownTime = 7;
			slowDownSpeed = gameSpeed > 1 ? 1 : gameSpeed / 2;
			gameSpeed -= slowDownSpeed;
			setWallObjectRespawnTime += 0.4f;
		}
	}

	/// <summary>
	/// Pooled objects are cleared and the game-over canvas hidden before gameOverTransitional
	/// starts; restart is passed through unchanged.
	/// </summary>
	public void transitionToMainMenu(bool restart)
	{
		AdController.Instance.showBannerAd(true);

		camera.startCameraAnimation("cameraHideVignette");
		leftWall.GetComponent<TextureScroller>().enabled = false;
		rightWall.GetComponent<TextureScroller>().enabled = false;
		background.GetComponent<TextureScroller>().enabled = false;

		destoryAllObjects();
		gameOverCanvas.SetActive(false);
		camera.resetZoom();
		gameOverTransitional.initiateTransitionToMenu(restart);
		audioController.playMainMenuMusic(true);
		audioController.playAmbientLoops(false);
	}

	public void resetGame(bool restart)
	{
		// Returns all run state to the snapshot taken in Start. If restart is false the menu
		// canvas reopens; if it is true, touchManager starts the next run.
		player.GetComponent<HitlerController>().ResetPlayer();
		cameraMount.resetCameraPosition();
		points = 0;
		multiplier = 1;
		difficultyLevel = 1;
		bumpIndex = 0;

		gameSpeed = originalGameSpeed;
		setWallObjectRespawnTime = originalSetWallObjectRespawnTime;
		setObstacleObjectRespawnTime = originalSetObstacleObjectRespawnTime;
		setCoinRespawnTime = originalSetCoinRespawnTime;
		setDemonRespawnTime = originalSetDemonRespawnTime;
		setRockRespawnTime = originalSetRockRespawnTime;
		setlevelIncreaseTime = originalSetlevelIncreaseTime;
		backGroundSwitcher.resetBackGroundTransitions();

		// Both the transforms and each WallController's xPosition are set back to the captured x,
		// so they agree at the start of the next run.
		leftWall.transform.position = originalLeftWallPosition;
		rightWall.transform.position = originalRightWallPosition;
		leftWall.xPosition = originalLeftWallPosition.x;
		rightWall.xPosition = originalRightWallPosition.x;

		// Recomputed from the restored gameSpeed so the first point of the next run comes at the
		// base rate.
		pointTimer = 0.5f / gameSpeed;
		this.scoreText.text = "" + 0;

		// The inventory is emptied before the menu slots are rebuilt, so the buttons show the
		// empty state.
		GetComponent<PowerUpInventory>().resetInventory();
		inventoryController.populatePowerUpButtons();

		// The ad is loaded at the start of each two-run cycle, so it is ready when startGame shows
		// it.
		if (numberOfTimesPlayed == 0)
		{
			AdController.Instance.loadInterstitial();
		}
		numberOfTimesPlayed++;

		if (!restart)
		{
			menuCanvas.SetActive(true);
		}
		else
		{
			touchManager.reStartGame();
		}
	}

	public void showGameOverScreen()
	{
		audioController.playShowHighScoresSound();
		gameCanvas.SetActive(false);
		// Passes points and multiplier separately; the displayed score during play was their
		// product.
		gameOverCanvas.GetComponent<GameOverCanvasController>().showScores(points, multiplier);
	}

	/// <summary>
	/// Walks every pooled list and calls DestroyAPS on each object, active or not, so no hand, coin
	/// or obstacle lingers on the menu.
	/// </summary>
	public void destoryAllObjects()
	{
		var pooling = PoolingSystem.Instance;
		for (int i = 0; i < pooling.pooledItems.Length; i++)
		{
			foreach (GameObject g in pooling.pooledItems[i])
			{
				g.DestroyAPS();
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Nothing advances while gameActive is false: no timers, no points and no slow-down
		// expiry.
		if (gameActive)
		{
			if (pointTimer <= 0)
			{
				// At gameSpeed 1 this adds a point every 0.5 s; the shown score is points times
				// multiplier, so 10 points at multiplier 3 shows 30.
				pointTimer = 0.5f / gameSpeed;
				points++;
				this.scoreText.text = (points * multiplier).ToString();
			}

			if (pointTimer > 0)
			{
				pointTimer -= Time.deltaTime;
			}

			if (wallObjectRespawnTime <= 0)
			{
				wallObjectRespawnTime = setWallObjectRespawnTime;

				// Range(0, 5) gives 0 to 4, so the side switches four times in five and repeats
				// once in five.
				int respawnWallChance = UnityEngine.Random.Range (0, 5);
				if (respawnWallChance != 4) {
					if (respawnPoint == LEFT_RESPAWN) {
						respawnPoint = RIGHT_RESPAWN;
					} else {
						respawnPoint = LEFT_RESPAWN;
					}
				}

				// Values 0 to 9: 0–2 give a burst-out hand (30%), 3–5 a bump (30%), and 6–9 a
				// plain hand (40%).
				int respawnTypeFactor = UnityEngine.Random.Range (0, 10);
				if (respawnTypeFactor <= 2) {
					respawnBurstOutHand ();
				} else if (respawnTypeFactor <= 5) {
					respawnBump ();
				} else {
					respawnHand ();
				}
			}


			if (wallObjectRespawnTime > 0)
			{
				wallObjectRespawnTime -= Time.deltaTime;
			}

			// Each of these timers fires on the frame after it goes below zero, then reloads from
			// its set* interval.
			if (coinRespawnTime < 0)
			{
				respawnCoin();
				coinRespawnTime = setCoinRespawnTime;
			}

			if (coinRespawnTime > 0)
			{
				coinRespawnTime -= Time.deltaTime;
			}

			if (demonRespawnTime < 0)
			{
				respawnDemon();
				demonRespawnTime = setDemonRespawnTime;
			}

			if (demonRespawnTime > 0)
			{
				demonRespawnTime -= Time.deltaTime;
			}

			// The rockRespawnTime countdown drives power-up spawns, not rocks; rocks come only
			// from spawnStone.
			if (rockRespawnTime < 0)
			{
				respawnPowerUp();
				rockRespawnTime = setRockRespawnTime;
			}

			if (rockRespawnTime > 0)
			{
				rockRespawnTime -= Time.deltaTime;
			}

			// With the default interval of 20, the level rises every 20 seconds of play.
			if (levelIncreaseTime < 0)
			{
				increaseLevel();
				levelIncreaseTime = setlevelIncreaseTime;
			}

			if (levelIncreaseTime > 0)
			{
				levelIncreaseTime -= Time.deltaTime;
			}

			if (obstacleObjectRespawnTime < 0)
			{
				respawnFallingObject();
				this.obstacleObjectRespawnTime = this.setObstacleObjectRespawnTime;
			}

			if (obstacleObjectRespawnTime > 0)
			{
				obstacleObjectRespawnTime -= Time.deltaTime;
			}

			if (levelSlowedDown)
			{
				// Undoes slowDownLevel exactly, using the stored slowDownSpeed and the same 0.4 s
				// wall interval.
				if (slowDownTime <= 0)
				{
					gameSpeed += slowDownSpeed;
					setWallObjectRespawnTime -= 0.4f;
					levelSlowedDown = false;
				}
				else
				{
					slowDownTime -= Time.deltaTime;
				}
			}
		}
	}

	public void increaseMultiplier()
	{
		// The new value affects the next score tick and the currency granted in endGame.
		this.multiplier++;
	}

	/// <summary>
	/// Spawns at the chosen side's point, then moves up to 30 units inward (right hands left, left
	/// hands right). The collider is enabled on every spawn, whatever state the pooled instance
	/// had.
	/// </summary>
	void respawnHand()
	{
		GameObject newHand;
		if (respawnPoint == RIGHT_RESPAWN)
		{
			newHand = PoolingSystem.Instance.InstantiateAPS("RightHand", this.rightRespawnPoint.transform.position, Quaternion.identity);
			newHand.transform.Translate(UnityEngine.Vector3.left * UnityEngine.Random.Range(0f, 30f));
			newHand.GetComponent<BoxCollider2D>().enabled = true;
		}
		else
		{
			newHand = PoolingSystem.Instance.InstantiateAPS("LeftHand", this.leftRespawnPoint.transform.position, Quaternion.identity);
			newHand.transform.Translate(UnityEngine.Vector3.right * UnityEngine.Random.Range(0f, 30f));
			newHand.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	/// <summary>
	/// Dust appears at the respawn point while the hand spawns 20 units outside it, and
	/// finalPosition is 20 to 50 units inward from there. For example, a right point at x=100
	/// spawns at 120 with finalPosition between 70 and 100.
	/// </summary>
	void respawnBurstOutHand()
	{
		GameObject newHand;
		BurstOutScript burstOutScript;
		if (respawnPoint == RIGHT_RESPAWN)
		{
			PoolingSystem.Instance.InstantiateAPS("DustParticlesRight", this.rightRespawnPoint.transform.position, Quaternion.AngleAxis(90, Vector3.down));
			newHand = PoolingSystem.Instance.InstantiateAPS("BurstOutRightHand", new Vector3(this.rightRespawnPoint.transform.position.x + 20, this.rightRespawnPoint.transform.position.y, this.rightRespawnPoint.transform.position.z), Quaternion.identity);
			burstOutScript = newHand.GetComponent<BurstOutScript>();
			burstOutScript.finalPosition = newHand.transform.position.x - UnityEngine.Random.Range(20f, 50f);
			burstOutScript.leftHand = false;
			newHand.GetComponent<BoxCollider2D>().enabled = true;
		}
		else
		{
			PoolingSystem.Instance.InstantiateAPS("DustParticlesLeft", this.leftRespawnPoint.transform.position, Quaternion.AngleAxis(90, Vector3.up));
			newHand = PoolingSystem.Instance.InstantiateAPS("BurstOutLeftHand", new Vector3(this.leftRespawnPoint.transform.position.x - 20, this.leftRespawnPoint.transform.position.y, this.leftRespawnPoint.transform.position.z), Quaternion.identity);
			burstOutScript = newHand.GetComponent<BurstOutScript>();
			burstOutScript.finalPosition = newHand.transform.position.x + UnityEngine.Random.Range(20f, 50f);
			burstOutScript.leftHand = true;
			newHand.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	/// <summary>
	/// bumpIndex selects the themed bump: 0 or below gives dirt, then 1 lava, 2 toxic, 3 castle, 4
	/// crystal, and 5 or above pipe. resetGame sets it to 0.
	/// </summary>
	void respawnBump()
	{
		GameObject newBump;
		if (respawnPoint == RIGHT_RESPAWN)
		{
			if (bumpIndex <= 0)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("DirtBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 1)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("LavaBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 2)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("ToxicBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 3)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("CastleBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 4)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("CrystalBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}
			else
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("PipeBumpRight", this.rightRespawnPoint.transform.position, Quaternion.identity);
			}

			newBump.GetComponent<Collider2D>().enabled = true;
		}
		else
		{
			if (bumpIndex <= 0)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("DirtBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 1)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("LavaBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 2)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("ToxicBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 3)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("CastleBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}
			else if (bumpIndex <= 4)
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("CrystalBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}
			else
			{
				newBump = PoolingSystem.Instance.InstantiateAPS("PipeBumpLeft", this.leftRespawnPoint.transform.position, Quaternion.identity);
			}

			newBump.GetComponent<Collider2D>().enabled = true;
		}
	}

	void respawnCoin()
	{
		// Range(0, 2) gives 0 or 1, so coins appear on half the timer expiries, from a base point
		// moved up to 30 units on each axis.
		int chance = UnityEngine.Random.Range(0, 2);
		if (chance == 1)
		{
			float xCoinPosition = this.coinRespawnPoint.transform.position.x + UnityEngine.Random.Range(-30f, 30f);
			float yCoinPosition = this.coinRespawnPoint.transform.position.y + UnityEngine.Random.Range(-30f, 30f);

			// Gives 1 to 6, each equally likely, one per formation below.
			int formationNumber = UnityEngine.Random.Range(1, 7);
			if (formationNumber == 1)
			{
				// A column of 3 to 7 coins, 20 units apart vertically; before each step there is a
				// 50% chance of shifting 15 units left or right.
				int numberOfCoins = UnityEngine.Random.Range(3, 8);
				for (int i = 0; i < numberOfCoins; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					if (UnityEngine.Random.Range(0, 2) == 0)
					{
						if (UnityEngine.Random.Range(0, 2) == 0)
						{
							xCoinPosition += 15;
						}
						else
						{
							xCoinPosition -= 15;
						}
					}
					yCoinPosition += 20;
				}
			}
			else if (formationNumber == 2)
			{
				for (int i = 0; i < 4; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition += 15;
					yCoinPosition += 15;
				}
			}
			else if (formationNumber == 3)
			{
				for (int i = 0; i < 3; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition += 15;
					yCoinPosition += 15;
				}

				for (int i = 0; i < 3; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition -= 15;
					yCoinPosition += 15;
				}
			}
			else if (formationNumber == 4)
			{
				// Four coins at (0,0), (-15,0), (-15,20) and (0,20) from the base point.
				PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
				xCoinPosition -= 15;

				PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
				yCoinPosition += 20;

				PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
				xCoinPosition += 15;

				PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
			}
			else if (formationNumber == 5)
			{
				for (int i = 0; i < 3; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition -= 15;
					yCoinPosition += 15;
				}

				for (int i = 0; i < 3; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition += 15;
					yCoinPosition += 15;
				}

			}
			else if (formationNumber == 6)
			{
				for (int i = 0; i < 4; i++)
				{
					PoolingSystem.Instance.InstantiateAPS("Coin", new Vector3(xCoinPosition, yCoinPosition, this.coinRespawnPoint.transform.position.z), Quaternion.identity);
					xCoinPosition -= 15;
					yCoinPosition += 15;
				}
			}
		}
	}

	void respawnFallingObject()
	{
		//Falling obstacles
		GameObject falling;
		// Values 0 to 4. The two named chosenCharacter branches spawn on 0 or 2 (two in five), and
		// the default branch spawns on 0, 2 or 3 (three in five). Each object is shifted up to 60
		// units sideways from the top point.
		int respawnChance = UnityEngine.Random.Range(0, 5);
		if (chosenCharacter == "Trump")
		{
			if (respawnChance == 0)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("TrumpStand", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
			if (respawnChance == 2)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("Money", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
		}
		else if (chosenCharacter == "Kim")
		{
			if (respawnChance == 0)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("KimNuke", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
			if (respawnChance == 2)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("KimPropaganda", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
		}
		else
		{
			if (respawnChance == 0)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("Skeleton", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
			if (respawnChance == 2)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("SpinningSkeleton", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
			if (respawnChance == 3)
			{
				falling = PoolingSystem.Instance.InstantiateAPS("FallingPlane", this.topRespawnPoint.transform.position, Quaternion.identity);
				falling.transform.Translate(new Vector3(UnityEngine.Random.Range(-60f, 60f), 0, 0));
			}
		}
	}

	void respawnPowerUp()
	{
		GameObject powerUp;

		// Values 0 to 7; only 2, 4 and 6 spawn something, so three in eight expiries give a
		// power-up, placed up to 30 units from the coin point on each axis.
		int respawnChance = UnityEngine.Random.Range(0, 8);
		if (respawnChance == 4)
		{
			powerUp = PoolingSystem.Instance.InstantiateAPS("SpeedPowerUp", this.coinRespawnPoint.transform.position, Quaternion.identity);
			powerUp.transform.Translate(new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), 0));
		}
		if (respawnChance == 6)
		{
			powerUp = PoolingSystem.Instance.InstantiateAPS("Dynamite", this.coinRespawnPoint.transform.position, Quaternion.identity);
			powerUp.transform.Translate(new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), 0));
		}
		if (respawnChance == 2)
		{
			powerUp = PoolingSystem.Instance.InstantiateAPS("FuelPowerUp", this.coinRespawnPoint.transform.position, Quaternion.identity);
			powerUp.transform.Translate(new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f), 0));
		}
	}

	private void respawnDemon()
	{
		//Chance to spawn
		int respawnChance = UnityEngine.Random.Range(0, 10);
		// One in ten expiries spawns a demon, and the warning text animation starts in the same
		// call.
		if (respawnChance == 0)
		{
			this.textCueCanvasController.playAnimation("showIncomingDemonText");
			PoolingSystem.Instance.InstantiateAPS("Demon", this.demonRespawnPoint.transform.position, Quaternion.identity);
		}
	}

	/// <summary>
	/// Public entry for other code to place a pooled rock at a given position.
	/// </summary>
	public void spawnStone(Vector3 position)
	{
		PoolingSystem.Instance.InstantiateAPS("Rock", position, Quaternion.identity);
	}

	private void increaseLevel()
	{

		// For example, level 6 both shrinks the walls and adds speed, and level 12 also changes
		// zone.
		this.difficultyLevel++;
		Debug.Log("level " + this.difficultyLevel);
		if (IsDivisble(this.difficultyLevel, 2))
		{
			// Walls and camera only shrink while the left wall is still left of x = -108, which
			// caps how narrow the play area gets.
			if (leftWall.transform.position.x < -108)
			{
				leftWall.ShrinkWall();
				rightWall.ShrinkWall();
				camera.shrinkCamera(20);
			}
		}

		if (IsDivisble(this.difficultyLevel, 3))
		{
			// Each third level adds 0.2; from 1 to 1.2 the point interval falls from 0.5 to about
			// 0.417 seconds.
			gameSpeed += 0.2f;
		}

		if (IsDivisble(this.difficultyLevel, 4))
		{
			transitionToNextZone();
		}
	}

	public bool IsDivisble(int x, int n)
	{
		// An n of zero would throw DivideByZeroException; increaseLevel only passes 2, 3 and 4.
		return (x % n) == 0;
	}

	void transitionToNextZone()
	{
		backGroundSwitcher.initiateBackGroundTransition();
	}

	public void restartPrototype()
	{
		// Reloads the current scene, which discards all state held here, including the
		// numberOfTimesPlayed ad counter.
		Application.LoadLevel(Application.loadedLevel);
	}

}
