// The host's part, as Unity would do it from the project's scenes: scene 0 holds the loading screen,
// scene 1 the game, built in code with the objects the scripts find by name, every public field wired,
// the tags the code tests, a prefab for every pooled name, the store rows, characters, tips and the
// animation events the code waits for.
using System;
using System.Linq;
using System.Reflection;
using EnhancedUI.EnhancedScroller;
using NorraFen.MeldeNia;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds both scenes in code and keeps the main components of the game scene in public static
/// fields. Those fields stay null until BuildGame runs, and every run assigns them again, so they
/// point at the newest build.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Handed to the leaderboard component as its gameKey when the game scene is built.
	/// </summary>
	public const string GAME_KEY = "SendEmToHell-GameKey";

	/// <summary>The leaderboard the scene points MeldeNia at: the MELDENIA_URL setting, else the stand-in on loopback.</summary>
	public static string leaderboardUrl = Environment.GetEnvironmentVariable("MELDENIA_URL") ?? "http://127.0.0.1:5080/";

	/// <summary>
	/// Created first in BuildGame; every other builder reads or writes fields on it, so none of
	/// them can run before it is set.
	/// </summary>
	public static Main main;
	public static HitlerController hitler;
	public static MeldeNia meldeNia;
	public static HorizontalScrollSnap characterPages;
	public static GameOverCanvasController gameOver;
	public static GameOverTransitionalController transition;
	public static Animator textCues;
	/// <summary>
	/// Each is the EnhancedScroller added to the same canvas as the controller that lists its rows:
	/// store, inventory, high scores and achievements.
	/// </summary>
	public static EnhancedScroller store, inventory, highScores, achievements;
	public static CameraMountController cameraMount;

	/// <summary>
	/// Scene 0 gets a builder that makes only a LoadingScreen object with its script; scene 1 is
	/// built by BuildGame. When each builder runs is up to Engine.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(0, () => Obj("LoadingScreen").AddComponent<LoadingScreenScript>());
		Engine.RegisterScene(1, BuildGame);
	}

	/// <summary>
	/// Creates a named object, parents it and places it relative to that parent; root objects pass
	/// null. Passing active false lets templates, dialogs and hidden canvases start switched off,
	/// and the rest of this class relies on that for everything it shows later.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		GameObject g = new GameObject(name, active);
		g.transform.SetParent(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Adds a fresh component of type T on a new child object of the same name and returns the
	/// component, so callers reach the object through .gameObject or .transform.
	/// </summary>
	static T Child<T>(Transform parent, string name, bool active = true) where T : Component, new()
	{
		return Obj(name, parent, 0, 0, 0, active).AddComponent<T>();
	}

	/// <summary>
	/// A Text child whose text starts as given, empty by default; the score and total labels pass
	/// "0".
	/// </summary>
	static Text Label(Transform parent, string name, string text = "")
	{
		Text label = Child<Text>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>
	/// A Button child with action added as a click listener; callers may add more listeners to the
	/// returned button later, as the back buttons and inventory columns do.
	/// </summary>
	static Button Press(Transform parent, string name, UnityAction action)
	{
		Button button = Child<Button>(parent, name);
		button.onClick.AddListener(action);
		return button;
	}

	/// <summary>
	/// Returns the collider so a caller can keep and toggle it, as the bomb blast does.
	/// </summary>
	static BoxCollider2D Box(GameObject g, float width, float height)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>
	/// Each call makes a new Sprite, so two calls with the same name give two separate objects.
	/// </summary>
	static Sprite Art(string name)
	{
		// missing art: a blank placeholder with the name it would have
		return new Sprite { name = name };
	}

	/// <summary>
	/// Makes an inactive pool template under holder. A collider is added only when width is
	/// positive, and a Rigidbody2D only when rise is nonzero, with rise as its vertical velocity:
	/// hands and pickups rise at 150, the rock gets -200, and zero-size templates such as
	/// MultiplierText get neither.
	/// </summary>
	static GameObject Prefab(Transform holder, string name, string tag = "Untagged", float width = 0, float height = 0, float rise = 0)
	{
		GameObject g = Obj(name, holder, 0, 0, 0, false);
		g.tag = tag;
		if (width > 0) Box(g, width, height);
		if (rise != 0) g.AddComponent<Rigidbody2D>().velocity = new Vector2(0, rise);
		return g;
	}

	/// <summary>
	/// The order of steps matters. Main comes first and the audio sources before the camera. The
	/// walls and text cues go onto main before BuildPlayer copies them to the player. The Toast
	/// object exists before BuildMenu looks it up by name, and the player exists before the canvas
	/// and menu builders hand it on.
	/// </summary>
	static void BuildGame()
	{
		GameObject manager = Obj("GameManager");
		main = manager.AddComponent<Main>();
		main.gameSpeed = 2;
		// One PowerUpInventory on the manager is shared by the player, the in-game slots and the
		// menu inventory through the builder parameters.
		PowerUpInventory powerUps = manager.AddComponent<PowerUpInventory>();
		// Its Awake sets AchievementSynchroniser.Instance, which the rest of the code reaches
		// instead of a field here.
		manager.AddComponent<AchievementSynchroniser>();

		meldeNia = Obj("MeldeNia").AddComponent<MeldeNia>();
		meldeNia.gameKey = GAME_KEY;
		meldeNia.API_URL = leaderboardUrl;
		// The country address is the base with json appended directly, so the base needs its
		// trailing slash for json to be its own path segment.
		meldeNia.COUNTRY_URL = leaderboardUrl + "json";
		// Reads achievements.txt from the application's base directory; File.ReadAllText throws
		// when the file is absent, which stops the build before anything after this line is
		// created.
		meldeNia.databaseFile = new TextAsset(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "achievements.txt")));

		// sounds
		AudioController audio = Child<AudioController>(Obj("Sounds").transform, "AudioManager");
		// GetFields with no flags returns only public fields, so each public AudioSource field of
		// AudioController gets a child source named after the field. A new field there is wired
		// without touching this method.
		foreach (FieldInfo f in typeof(AudioController).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
			f.SetValue(audio, Child<AudioSource>(audio.transform, f.Name));
		main.audioController = audio;

		// camera with its touch zones
		cameraMount = Obj("CameraMount", null, 0, 532, -10).AddComponent<CameraMountController>();
		cameraMount.gameManager = main;
		GameObject cam = Obj("Main Camera", cameraMount.transform);
		// The camera object carries the CameraController and TouchManager that main and the menu
		// wiring take from here.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Animator>();
		CameraController camera = cam.AddComponent<CameraController>();
		camera.gameManager = main;
		camera.audioController = audio;
		TouchManager touch = cam.AddComponent<TouchManager>();
		// The zones are 200 wide and centred 100 either side of the camera, so with no offset they
		// meet at its centre: the left spans -200 to 0 and the right 0 to 200.
		Box(Obj("LeftTouchZone", cam.transform, -100, 0, 1), 200, 800);
		Box(Obj("RightTouchZone", cam.transform, 100, 0, 1), 200, 800);

		// walls and background
		GameObject leftWall = Obj("LeftWall", null, -145);
		GameObject rightWall = Obj("RightWall", null, 145);
		// Both walls are tagged wall and get a 180 by 1000 collider, a renderer, a WallController
		// and a crumble particle child.
		foreach (GameObject wall in new[] { leftWall, rightWall })
		{
			wall.tag = "wall";
			Box(wall, 180, 1000);
			wall.AddComponent<Renderer>();
			WallController controller = wall.AddComponent<WallController>();
			// True only for the right wall, the one at x 145.
			controller.leftDirection = wall == rightWall;
			controller.crumbleParticles = Child<ParticleSystem>(wall.transform, "CrumbleParticles");
		}
		// Read back with GetComponent because the loop keeps no reference to each controller.
		main.leftWall = leftWall.GetComponent<WallController>();
		main.rightWall = rightWall.GetComponent<WallController>();
		GameObject background = Obj("Background", null, 0, 0, 10);
		background.AddComponent<Renderer>();
		// Walls and background share one scroller setup on _MainTex at speed 0.5. Each scroller
		// starts disabled, so nothing scrolls until other code enables it.
		foreach (GameObject scrolled in new[] { leftWall, rightWall, background })
		{
			TextureScroller scroller = scrolled.AddComponent<TextureScroller>();
			scroller.textureName = "_MainTex";
			scroller.scrollSpeed = 0.5f;
			scroller.gameManager = main;
			scroller.enabled = false;
		}
		main.background = background;
		BackGroundSwitchController zones = Obj("Zones").AddComponent<BackGroundSwitchController>();
		zones.gameManager = main;
		// Six zone objects in the order Dirt, Lava, Toxic, Castle, Crystal, Pipe; only index 0
		// starts active. This matches showZone, which activates just one index and stores it in
		// main.bumpIndex. BuildPrefabs builds the bump templates from the same names in the same
		// order.
		zones.zoneBackgrounds = new[] { "Dirt", "Lava", "Toxic", "Castle", "Crystal", "Pipe" }.Select((z, i) => Obj(z, zones.transform, 0, 0, 0, i == 0)).ToArray();
		main.backGroundSwitcher = zones;
		// Spawn points sit 300 below or above the origin; the left and right ones are 65 either
		// side of centre, and the coin and demon ones share the centre line.
		main.leftRespawnPoint = Obj("LeftRespawnPoint", null, -65, -300);
		main.rightRespawnPoint = Obj("RightRespawnPoint", null, 65, -300);
		main.coinRespawnPoint = Obj("CoinRespawnPoint", null, 0, -300);
		main.demonRespawnPoint = Obj("DemonRespawnPoint", null, 0, -300);
		main.topRespawnPoint = Obj("TopRespawnPoint", null, 0, 300);
		main.camera = camera;
		main.cameraMount = cameraMount;
		main.touchManager = touch;

		// text cues and toasts
		GameObject cues = Obj("TextCueCanvas");
		TextCueCanvasController textCue = cues.AddComponent<TextCueCanvasController>();
		// The chained assignment gives the static textCues and the controller the same Animator.
		textCues = textCue.animator = cues.AddComponent<Animator>();
		textCue.cueText = Label(cues.transform, "CueText");
		main.textCueCanvasController = textCue;
		// The name Toast matters, because BuildMenu finds this object with GameObject.Find; its
		// panel starts inactive.
		ToastController toast = Obj("Toast").AddComponent<ToastController>();
		toast.toastPanel = Obj("ToastPanel", toast.transform, 0, 0, 0, false);
		toast.toastText = Label(toast.toastPanel.transform, "ToastText");
		GameObject progress = Obj("ProgressBar");
		// The bar starts inactive and ProgressBarController shows and hides it; the spinner is its
		// child, so it is hidden along with the bar.
		GameObject bar = progress.AddComponent<ProgressBarController>().progressBar = Obj("Bar", progress.transform, 0, 0, 0, false);
		Child<UIRotator>(bar.transform, "Spinner").rotationSpeed = -360;

		BuildPlayer(audio, camera, powerUps);
		BuildGameCanvas(powerUps);
		BuildMenu(audio, touch, powerUps);
		BuildGameOver(audio, toast);
		BuildPrefabs();
	}

	/// <summary>
	/// Expects main.leftWall, main.rightWall and main.textCueCanvasController to be set already,
	/// since it copies them onto the player's controller.
	/// </summary>
	static void BuildPlayer(AudioController audio, CameraController camera, PowerUpInventory powerUps)
	{
		GameObject player = Obj("Hitler", null, -0.6f, 807, -4);
		player.tag = "hitler";
		Box(player, 24, 40);
		Rigidbody2D body = player.AddComponent<Rigidbody2D>();
		body.drag = 8;
		player.AddComponent<SpriteRenderer>();
		Animator animator = player.AddComponent<Animator>();
		// the taunt animations end by climbing the hand
		animator.AddEvent("taunt1", 1, g => g.SendMessage("beginClimb"));
		animator.AddEvent("taunt2", 1, g => g.SendMessage("beginClimb"));
		// The movement script starts disabled; BuildMenu hands this same component to the touch
		// manager.
		player.AddComponent<HitlerMovementScript>().enabled = false;
		hitler = player.AddComponent<HitlerController>();
		main.player = player;
		hitler.audioController = audio;
		hitler.leftWall = main.leftWall;
		hitler.rightWall = main.rightWall;
		hitler.powerUpInventory = powerUps;
		hitler.textCueCanvasController = main.textCueCanvasController;
		hitler.camera = camera;
		// Both materials are new objects carrying only a name.
		hitler.fireParticle = new Material { name = "FireParticle" };
		hitler.powerUpParticle = new Material { name = "PowerUpParticle" };
		Transform t = player.transform;
		hitler.particleSystem = Child<ParticleSystem>(t, "FireParticles").gameObject;
		// The two flame objects start inactive, while the particle children are created active.
		hitler.powerUpFlame = Obj("PowerUpFlame", t, 0, 0, 0, false);
		hitler.powerUpBurst = Child<ParticleSystem>(t, "PowerUpBurst").gameObject;
		hitler.explosionParticles = Child<ParticleSystem>(t, "ExplosionParticles");
		hitler.explosionParticles.gameObject.AddComponent<ParticleSystemRenderer>();
		hitler.fuelPowerUpFlame = Obj("FuelPowerUpFlame", t, 0, 0, 0, false);
		hitler.fuelPowerUpParticles = Child<ParticleSystem>(t, "FuelPowerUpParticles");
		hitler.fuelPowerUpParticleExplosion = Child<ParticleSystem>(t, "FuelPowerUpExplosion");
		hitler.fartParticles = Child<ParticleSystem>(t, "FartParticles");
		// Left then right: index 0 is the left particle object and index 1 the right.
		hitler.powerUpParticleSystems = new[] { Child<ParticleSystem>(t, "PowerUpParticlesLeft").gameObject, Child<ParticleSystem>(t, "PowerUpParticlesRight").gameObject };
		GameObject magnet = Obj("FuelPowerUpCollider", t, 0, 0, 0, false);
		// A 200 by 300 box on an inactive child, much larger than the player's own 24 by 40 box.
		Box(magnet, 200, 300);
		magnet.AddComponent<FireMagnetController>();
		hitler.fuelPowerUpCollider = magnet;
		GameObject bomb = Obj("BombCollider", t);
		// The blast box is 300 by 400 and starts disabled while its object stays active.
		BoxCollider2D blast = Box(bomb, 300, 400);
		blast.enabled = false;
		Animator bombAnimator = bomb.AddComponent<Animator>();
		// the blast animation spreads the collider over the shaft for a moment
		bombAnimator.AddEvent("expandCollider", 0.1f, g => blast.enabled = true);
		// Both lambdas capture blast, so the events toggle this one collider whatever object g is;
		// it stays enabled from 0.1 to 0.6 of the clip.
		bombAnimator.AddEvent("expandCollider", 0.6f, g => blast.enabled = false);
		hitler.bombColliderController = bomb.AddComponent<BombColliderScript>();
	}

	/// <summary>
	/// Builds the in-game canvas inactive; it needs the player's controller that BuildPlayer sets.
	/// </summary>
	static void BuildGameCanvas(PowerUpInventory powerUps)
	{
		GameObject canvas = Obj("GameCanvas", null, 0, 0, 0, false);
		main.gameCanvas = canvas;
		main.pointTextObject = Label(canvas.transform, "ScoreText", "0").gameObject;
		PowerUpInventoryController slots = canvas.AddComponent<PowerUpInventoryController>();
		slots.gameManager = main;
		slots.hitler = hitler;
		slots.powerUpInventory = powerUps;
		// i is the Select parameter, so each slot's closure keeps its own index: GameSlot0 calls
		// usePowerUp(0) and GameSlot2 calls usePowerUp(2).
		slots.powerUpSlots = Enumerable.Range(0, 3).Select(i => Slot(canvas.transform, "GameSlot" + i, () => slots.usePowerUp(i))).ToArray();
		// Main and the player's controller share this one slots controller.
		main.powerUpInventoryController = hitler.powerUpInventoryController = slots;
		// The tutorial panel is an inactive root object; its button calls main.hideTutorial.
		main.tutorialPanel = Obj("TutorialPanel", null, 0, 0, 0, false);
		Label(main.tutorialPanel.transform, "TutorialText", "Hold left or right to steer");
		Press(main.tutorialPanel.transform, "TutorialButton", main.hideTutorial);
	}

	/// <summary>
	/// A Button with an Image child named Image. The slot's GameObject is returned because
	/// powerUpSlots holds objects, not buttons.
	/// </summary>
	static GameObject Slot(Transform parent, string name, UnityAction action)
	{
		Button slot = Press(parent, name, action);
		Child<Image>(slot.transform, "Image");
		return slot.gameObject;
	}

	/// <summary>
	/// Binds a row and a column into a listener, so Column(row, 2) gives a listener that calls
	/// row.Button_OnClick(2).
	/// </summary>
	static UnityAction Column(InventoryRow row, int column)
	{
		return () => row.Button_OnClick(column);
	}

	/// <summary>
	/// Creates an inactive root canvas whose BackButton hides it and shows the menu again. The
	/// button comes back through out so a caller can add more work to the same click, as the store
	/// does to hide its details.
	/// </summary>
	static GameObject Canvas(string name, Transform menu, out Button back)
	{
		GameObject canvas = Obj(name, null, 0, 0, 0, false);
		back = Press(canvas.transform, "BackButton", () => { canvas.SetActive(false); menu.gameObject.SetActive(true); });
		return canvas;
	}

	/// <summary>
	/// Wires the main menu, its four sub-canvases and the credits. Main and the touch manager are
	/// given the same menu objects, so both work on one set.
	/// </summary>
	static void BuildMenu(AudioController audio, TouchManager touch, PowerUpInventory powerUps)
	{
		GameObject menu = Obj("MenuCanvas");
		Transform m = menu.transform;
		main.menuCanvas = touch.menuCanvas = menu;
		main.sendTitle = touch.sendTitle = Label(m, "SendTitle", "Send em").gameObject;
		main.toHellTitle = touch.toHellTitle = Label(m, "ToHellTitle", "to Hell").gameObject;
		GameObject selection = Obj("CharacterSelectionCanvas", m);
		main.characterSelectionCanvas = touch.characterSelectionCanvas = selection;
		characterPages = touch.horizontalScrollSnap = selection.AddComponent<HorizontalScrollSnap>();
		// One array feeds both the characters and the selection pages, so page i shows the name of
		// character i.
		string[] names = { "Hitler", "Trump", "Kim" };
		main.characters = names.Select(n => new Character
		{
			characterName = n,
			CharacterSprite = Art(n),
			animatorController = new RuntimeAnimatorController { name = n + "Animator" },
			characterGameOverImages = new[] { Art(n + "GameOver1"), Art(n + "GameOver2") }
		}).ToArray();
		main.horizontalScrollSnapPages = names.Select(n => Label(selection.transform, n + "Page", n).gameObject).ToArray();
		touch.cameraMount = cameraMount.gameObject;
		touch.hitler = hitler;
		// The same movement component BuildPlayer created disabled.
		touch.hitlerMovementScript = hitler.GetComponent<HitlerMovementScript>();
		touch.audioController = audio;
		touch.gameManager = main;
		Press(m, "PlayButton", touch.startGame);
		// A separate DebugCanvas carries a reload button that calls main.restartPrototype.
		Press(Obj("DebugCanvas").transform, "ReloadButton", main.restartPrototype);

		// store
		GameObject storeCanvas = Canvas("StoreCanvas", m, out Button storeBack);
		ScrollerController storeRows = storeCanvas.AddComponent<ScrollerController>();
		store = storeRows.myScroller = storeCanvas.AddComponent<EnhancedScroller>();
		storeRows.fireSprite = Art("Fire");
		storeRows.moneySprite = Art("Money");
		// Rows list the goods first, then the currency packs. A market purchase gets its product
		// id, an empty price and the money sprite. A purchase with a virtual item gets a null
		// product id, its amount as price and the fire sprite; an amount of 50 becomes price "50".
		// Any other purchase type gets neither and the fire sprite.
		storeRows._data = new StoreAssets().GetGoods().Cast<PurchasableVirtualItem>().Concat(new StoreAssets().GetCurrencyPacks()).Select(item => new ScrollerData
		{
			name = item.Name,
			description = item.Description,
			store_id = item.ID,
			product_id = (item.PurchaseType as PurchaseWithMarket)?.MarketItem.ProductId,
			price = (item.PurchaseType as PurchaseWithVirtualItem)?.Amount.ToString() ?? string.Empty,
			spriteImage = Art(item.Name),
			currencyLabel = item.PurchaseType is PurchaseWithMarket ? storeRows.moneySprite : storeRows.fireSprite
		}).ToList();
		// The row template starts inactive; its buy and info buttons are bound to this template's
		// StoreRow.
		GameObject rowPrefab = Obj("StoreRow", storeCanvas.transform, 0, 0, 0, false);
		StoreRow row = storeRows.storeRowPrefab = rowPrefab.AddComponent<StoreRow>();
		row.name = Label(rowPrefab.transform, "Name");
		row.price = Label(rowPrefab.transform, "Price");
		row.image = Child<Image>(rowPrefab.transform, "Image");
		row.currencyImage = Child<Image>(rowPrefab.transform, "CurrencyImage");
		Press(rowPrefab.transform, "BuyButton", row.BuyButtonText_OnClick);
		Press(rowPrefab.transform, "InfoButton", row.InfoButton_OnClick);
		// MainMenuScript lives on the store canvas and owns the details section, which starts
		// hidden.
		MainMenuScript menuScript = storeRows.menuScript = storeCanvas.AddComponent<MainMenuScript>();
		GameObject details = menuScript.detailsSection = Obj("DetailsSection", storeCanvas.transform, 0, 0, 0, false);
		storeRows.detailsSectionName = Label(details.transform, "DetailsName");
		storeRows.detailsSectionPrice = Label(details.transform, "DetailsPrice");
		storeRows.detailsSectionDescription = Label(details.transform, "DetailsDescription");
		storeRows.detailsSectionImage = Child<Image>(details.transform, "DetailsImage");
		storeRows.detailsSectionCurrecyLabel = Child<Image>(details.transform, "DetailsCurrency");
		// Buys whatever item initiatePurchase last stored with fromDetails true.
		Press(details.transform, "DetailsBuyButton", menuScript.buyDetailsItem);
		// The store's back button also hides the details, so the store reopens without them.
		storeBack.onClick.AddListener(() => details.SetActive(false));
		Press(m, "StoreButton", () => { menu.SetActive(false); storeCanvas.SetActive(true); });

		// inventory
		GameObject inventoryCanvas = Canvas("InventoryCanvas", m, out Button inventoryBack);
		InventoryScrollerController inventoryRows = inventoryCanvas.AddComponent<InventoryScrollerController>();
		MainMenuPowerUpInventoryController menuSlots = Obj("MenuPowerUpSlots", inventoryCanvas.transform).AddComponent<MainMenuPowerUpInventoryController>();
		menuSlots.gameManager = main;
		menuSlots.powerUpInventory = powerUps;
		main.inventoryController = menuSlots;
		inventory = inventoryRows.myScroller = inventoryCanvas.AddComponent<EnhancedScroller>();
		PurchasedInventory purchased = inventoryRows.purchasedInventory = inventoryCanvas.AddComponent<PurchasedInventory>();
		purchased.store = storeRows;
		inventoryRows.powerUpInventory = powerUps;
		inventoryRows.inventoryController = menuSlots;
		inventoryRows.audioController = audio;
		// Depends on the Toast object built earlier in BuildGame, since the lookup is by name.
		inventoryRows.toastController = GameObject.Find("Toast").GetComponent<ToastController>();
		GameObject inventoryPrefab = Obj("InventoryRow", inventoryCanvas.transform, 0, 0, 0, false);
		InventoryRow inventoryRow = inventoryRows.inventoryRowPrefab = inventoryPrefab.AddComponent<InventoryRow>();
		// Three column buttons, each with its own Column listener; a second listener on each
		// reloads the inventory scroller.
		Transform[] columns = Enumerable.Range(0, 3).Select(i => Press(inventoryPrefab.transform, "Column" + i, Column(inventoryRow, i)).transform).ToArray();
		foreach (Transform column in columns) column.GetComponent<Button>().onClick.AddListener(inventory.ReloadData);
		// The four per-column arrays are built from the same columns array, so index i of each
		// belongs to column i.
		inventoryRow.image = columns.Select(c => Child<Image>(c, "Image")).ToArray();
		inventoryRow.numberOfItems = columns.Select(c => Label(c, "Count")).ToArray();
		inventoryRow.names = columns.Select(c => Label(c, "Name")).ToArray();
		inventoryRow.inventoryColumns = columns.Select(c => c.gameObject.AddComponent<CanvasGroup>()).ToArray();
		// Menu slot i returns power-up i through the inventory rows and then reloads the scroller.
		menuSlots.powerUpSlots = Enumerable.Range(0, 3).Select(i => Slot(menuSlots.transform, "MenuSlot" + i, () => { inventoryRows.returnPowerUp(i); inventory.ReloadData(); })).ToArray();
		// Opening the inventory reloads its rows every time.
		Press(m, "InventoryButton", () => { menu.SetActive(false); inventoryCanvas.SetActive(true); inventory.ReloadData(); });

		// high scores
		GameObject scoresCanvas = Canvas("HighScoresCanvas", m, out Button scoresBack);
		HighScoreScrollerController scores = scoresCanvas.AddComponent<HighScoreScrollerController>();
		highScores = scores.myScroller = scoresCanvas.AddComponent<EnhancedScroller>();
		// The error dialog stays active but is transparent at alpha 0.
		scores.errorDialog = Obj("ErrorDialog", scoresCanvas.transform).AddComponent<CanvasGroup>();
		scores.errorDialog.alpha = 0;
		Label(scores.errorDialog.transform, "ErrorText", "Could not reach the leaderboard");
		GameObject scorePrefab = Obj("HighScoreRow", scoresCanvas.transform, 0, 0, 0, false);
		HighScoreCellView scoreRow = scores.highScoreCellViewPrefab = scorePrefab.AddComponent<HighScoreCellView>();
		scoreRow.playerRank = Label(scorePrefab.transform, "Rank");
		scoreRow.playerName = Label(scorePrefab.transform, "Name");
		scoreRow.playerScore = Label(scorePrefab.transform, "Score");
		scoreRow.playerRankName = Label(scorePrefab.transform, "Title");
		scoreRow.playerCountry = Child<Image>(scorePrefab.transform, "Flag");
		// Opening the canvas loads nothing; the global, local and friends buttons each start their
		// own load.
		Press(scoresCanvas.transform, "GlobalButton", scores.loadGlobalHighScore);
		Press(scoresCanvas.transform, "LocalButton", scores.loadLocalHighScore);
		Press(scoresCanvas.transform, "FriendsButton", scores.loadFriendsHighScore);
		Press(m, "HighScoresButton", () => { menu.SetActive(false); scoresCanvas.SetActive(true); });

		// achievements
		GameObject achievementsCanvas = Canvas("AchievementsCanvas", m, out Button achievementsBack);
		AchievementsScrollerController challenges = achievementsCanvas.AddComponent<AchievementsScrollerController>();
		achievements = challenges.myScroller = achievementsCanvas.AddComponent<EnhancedScroller>();
		challenges.levelName = Label(achievementsCanvas.transform, "LevelName");
		GameObject challengePrefab = Obj("AchievementRow", achievementsCanvas.transform, 0, 0, 0, false);
		AchievementCellView challengeRow = challenges.achievementCellViewPrefab = challengePrefab.AddComponent<AchievementCellView>();
		challengeRow.achievementDescription = Label(challengePrefab.transform, "Task");
		challengeRow.achievementCompletionIcon = Child<Image>(challengePrefab.transform, "Done");
		// Unlike high scores, opening achievements calls loadAchievements each time.
		Press(m, "AchievementsButton", () => { menu.SetActive(false); achievementsCanvas.SetActive(true); challenges.loadAchievements(); });

		// credits
		GameObject credits = Obj("CreditsCanvas", null, 250, 532, 0, false);
		Label(credits.transform, "CreditsText", "Send em to Hell by Talmelin and NorraFen");
		Press(m, "CreditsButton", () => { cameraMount.transitionToCredits(); credits.SetActive(true); });
		Press(credits.transform, "CreditsBackButton", () => { cameraMount.transitionBackToMenu(); credits.SetActive(false); });
	}

	/// <summary>
	/// Uses main.touchManager, set in BuildGame, and the toast created there.
	/// </summary>
	static void BuildGameOver(AudioController audio, ToastController toast)
	{
		GameObject canvas = Obj("GameOverCanvas", null, 0, 0, 0, false);
		Transform c = canvas.transform;
		main.gameOverCanvas = canvas;
		gameOver = canvas.AddComponent<GameOverCanvasController>();
		gameOver.audioController = audio;
		gameOver.toastController = toast;
		gameOver.optionsMenu = Obj("Options").AddComponent<OptionsScript>();
		gameOver.shareImage = new Texture2D { name = "ShareImage" };
		gameOver.gameOverPanel = Obj("GameOverPanel", c).AddComponent<CanvasGroup>();
		Transform panel = gameOver.gameOverPanel.transform;
		gameOver.finalPointTextObject = Label(panel, "FinalPoints", "0").gameObject;
		gameOver.finalMultiplierTextObject = Label(panel, "FinalMultiplier", "0").gameObject;
		gameOver.finalTotalTextObject = Label(panel, "FinalTotal", "0").gameObject;
		gameOver.highScoreLabel = Label(panel, "HighScoreLabel").gameObject;
		gameOver.highScoreText = Label(panel, "HighScoreText").gameObject;
		// The high score label and text start hidden.
		gameOver.highScoreLabel.SetActive(false);
		gameOver.highScoreText.SetActive(false);
		gameOver.characterAnimation = Obj("BeatUpCharacter", panel);
		gameOver.characterAnimation.AddComponent<Animator>();
		// The two beat-up images go to the touch manager, not to the game-over controller.
		main.touchManager.characterGameOverSprites = new[] { Child<Image>(gameOver.characterAnimation.transform, "BeatUp1").gameObject, Child<Image>(gameOver.characterAnimation.transform, "BeatUp2").gameObject };
		gameOver.buttons = Obj("Buttons", panel).AddComponent<CanvasGroup>();
		Transform b = gameOver.buttons.transform;
		// Both buttons hide the high score text first. They differ only in the flag passed to
		// transitionToMainMenu: false for the menu, true for again.
		Press(b, "MenuButton", () => { gameOver.hideHighScoreText(); main.transitionToMainMenu(false); });
		Press(b, "AgainButton", () => { gameOver.hideHighScoreText(); main.transitionToMainMenu(true); });
		Press(b, "ShareButton", gameOver.initiateShare);
		// The login and share dialogs stay active but start at alpha 0, like the high scores error
		// dialog.
		gameOver.loginDialog = Obj("LoginDialog", c).AddComponent<CanvasGroup>();
		gameOver.loginDialog.alpha = 0;
		Label(gameOver.loginDialog.transform, "LoginText", "Log in to Facebook to share your score");
		Press(gameOver.loginDialog.transform, "LoginButton", gameOver.loginToFacebook);
		Press(gameOver.loginDialog.transform, "CloseLoginButton", gameOver.hideLoginDialog);
		gameOver.shareDialog = Obj("ShareDialog", c).AddComponent<CanvasGroup>();
		gameOver.shareDialog.alpha = 0;
		gameOver.finalTotalTextShareScreen = Label(gameOver.shareDialog.transform, "ShareTotal");
		Press(gameOver.shareDialog.transform, "PostButton", gameOver.shareHighScore);
		Press(gameOver.shareDialog.transform, "CancelShareButton", gameOver.cancelShare);

		// The transition object's sprite renderer starts disabled, and its tip canvas is a
		// separate inactive root.
		GameObject tips = Obj("GameOverTransition", null, -6, -690, 10);
		transition = tips.AddComponent<GameOverTransitionalController>();
		tips.AddComponent<SpriteRenderer>().enabled = false;
		transition.gameManager = main;
		transition.tipCanvas = Obj("TipCanvas", null, 0, 0, 0, false);
		transition.tipText = Label(transition.tipCanvas.transform, "TipText");
		transition.tipImage = Child<Image>(transition.tipCanvas.transform, "TipImage");
		Press(transition.tipCanvas.transform, "SkipTipButton", transition.skipTip);
		// Three tips, each with its text and a named sprite.
		transition.tips = new[]
		{
			new Tip { tipDescription = "Collect fires to raise your multiplier", tipImage = Art("TipFires") },
			new Tip { tipDescription = "Equip a rock in the inventory for a second chance", tipImage = Art("TipRock") },
			new Tip { tipDescription = "Dynamite blasts the walls apart", tipImage = Art("TipDynamite") }
		};
		main.gameOverTransitional = transition;
	}

	/// <summary>
	/// The order of prefabs carries meaning: the loops and indices below pick templates by
	/// position.
	/// </summary>
	static void BuildPrefabs()
	{
		Transform holder = Obj("Prefabs").transform;
		// Shared rise speed for hands, pickups and bumps.
		const float RISE = 150;
		GameObject[] prefabs =
		{
			Prefab(holder, "LeftHand", "lefthand", 60, 20, RISE), Prefab(holder, "RightHand", "righthand", 60, 20, RISE),
			Prefab(holder, "BurstOutLeftHand", "lefthand", 60, 20, RISE), Prefab(holder, "BurstOutRightHand", "righthand", 60, 20, RISE),
			Prefab(holder, "Coin", "goldcoin", 12, 12, RISE), Prefab(holder, "Demon", "demon", 30, 30, RISE),
			Prefab(holder, "SpeedPowerUp", "speedpowerup", 16, 16, RISE), Prefab(holder, "Dynamite", "dynamitepowerup", 16, 16, RISE),
			Prefab(holder, "FuelPowerUp", "fuelpowerup", 16, 16, RISE), Prefab(holder, "Rock", "rock", 20, 20, -200),
			Prefab(holder, "MultiplierText")
		};
		// Indices 0 to 3: both plain hands and both burst-out hands get HandColliderScript.
		foreach (GameObject hand in prefabs.Take(4)) hand.AddComponent<HandColliderScript>();
		// Skip(2).Take(2) picks indices 2 and 3, the burst-out hands. They also get particles and
		// burst-out scripts with speed 100.
		foreach (GameObject hand in prefabs.Skip(2).Take(2))
		{
			hand.AddComponent<ParticleSystem>();
			hand.AddComponent<BurstOutScript>().burstOutSpeed = 100;
			hand.AddComponent<BurstOutParticleScript>();
		}
		// Skip(4).Take(5) spans indices 4 to 8, and dropping Demon leaves Coin, SpeedPowerUp,
		// Dynamite and FuelPowerUp. Each gets a CoinController and a sprite named after it; Rock
		// at index 9 gets no controller.
		foreach (GameObject pickUp in prefabs.Skip(4).Take(5).Where(p => p.name != "Demon"))
		{
			pickUp.AddComponent<CoinController>();
			pickUp.AddComponent<SpriteRenderer>().sprite = Art(pickUp.name);
		}
		// Index 5 is Demon.
		prefabs[5].AddComponent<Animator>();
		prefabs[5].AddComponent<DemonController>();
		// Index 10 is MultiplierText, the last entry.
		MultiplierTextController multiplier = prefabs[10].AddComponent<MultiplierTextController>();
		multiplier.multiplierText = Label(prefabs[10].transform, "Text");
		// Twelve bump templates, left then right for each zone in BuildGame's zone order, so
		// DirtBumpLeft is 0, DirtBumpRight 1 and LavaBumpLeft 2.
		GameObject[] bumps = new[] { "Dirt", "Lava", "Toxic", "Castle", "Crystal", "Pipe" }
			.SelectMany(z => new[] { Prefab(holder, z + "BumpLeft", "wall", 40, 30, RISE), Prefab(holder, z + "BumpRight", "wall", 40, 30, RISE) }).ToArray();
		// Seven falling templates tagged wall with 20 by 20 boxes. No rise is passed, so none gets
		// a Rigidbody2D.
		GameObject[] falling = new[] { "TrumpStand", "Money", "KimNuke", "KimPropaganda", "Skeleton", "SpinningSkeleton", "FallingPlane" }
			.Select(n => Prefab(holder, n, "wall", 20, 20)).ToArray();
		foreach (GameObject f in falling) f.AddComponent<FallingObjectController>();
		// Five particle templates with no size, so none gets a collider.
		GameObject[] particles = new[] { "DustParticlesLeft", "DustParticlesRight", "DestructionParticles", "DemonParticles", "RockParticles" }
			.Select(n => Prefab(holder, n)).ToArray();
		foreach (GameObject p in particles)
		{
			p.AddComponent<ParticleSystem>();
			p.AddComponent<AudioSource>();
			p.AddComponent<SmokeController>();
			// the particles' animation ends by returning them to the pool
			p.AddComponent<Animator>().AddEvent(null, 1, g => g.SendMessage("DestorySmokeParticle"));
		}
		// The pool gets 11 + 12 + 7 + 5 = 35 templates in the order built here.
		Obj("PoolingSystem").AddComponent<PoolingSystem>().prefabs = prefabs.Concat(bumps).Concat(falling).Concat(particles).ToArray();
	}
}
