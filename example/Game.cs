// The start: does Unity's part. It registers the scenes, loads scene 0 and turns typed commands into
// the touches, keys and button presses a player would make, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using BestHTTP;
using EnhancedUI.EnhancedScroller;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no fields: each command works on the engine's static object list and the Scenes references,
/// so a second instance would reload scene 0 over the same shared state.
/// </summary>
public class Game
{
	public Game(int seed)
	{
		// The seed is set before any scene object exists, so random draws made while scene 0 is
		// built and woken follow it.
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		Engine.LoadScene(0);
		// One second of frames lets objects run Start and the first network answers arrive before
		// Main prints the first screen.
		Run(1);
	}

	public static void Main(string[] args)
	{
		// The seed is used only when the first argument is exactly --seed and a second follows;
		// otherwise the tick count is used. A non-number after --seed throws here, outside the
		// loop's catch.
		int seed = args.Length > 1 && args[0] == "--seed" ? int.Parse(args[1]) : Environment.TickCount;
		Game game = new Game(seed);
		Console.WriteLine(game.Screen());
		string line;
		// Ends at end of input, or on a line that is quit with any spaces around it.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// A blank line runs nothing and prints nothing.
			if (line.Trim().Length == 0) continue;
			// Only argument, format and index errors are reported, as "? " and the message,
			// without printing the screen, and the loop reads on; any other exception ends the
			// program.
			try
			{
				game.Do(line);
				Console.WriteLine(game.Screen());
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	/// <summary>Runs frames for the given seconds of game time, then lets answers from the network arrive.</summary>
	public void Run(float seconds)
	{
		// Frames are counted in game time: with a step of d, the loop runs about seconds / d
		// frames, rounded up, and Run(0) runs none.
		for (float t = 0; t < seconds; t += Time.deltaTime) Engine.Frame();
		// Then waits up to 5 seconds of real time, in 5 ms sleeps, while requests still wait to
		// have their callbacks queued.
		for (int waited = 0; HTTPRequest.pending > 0 && waited < 5000; waited += 5) Thread.Sleep(5);
		// The first frame runs the queued callbacks; the second gives Start and Update to objects
		// those callbacks enabled or loaded.
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
	public void RunUntil(Func<bool> condition, float seconds)
	{
		// The condition is checked before each frame, so if it already holds no frame runs; Run(0)
		// then still collects network answers.
		for (float t = 0; t < seconds && !condition(); t += Time.deltaTime) Engine.Frame();
		Run(0);
	}

	public void Do(string line)
	{
		// Blank input leaves words empty, and words[0] then throws IndexOutOfRangeException, which
		// Main reports.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A missing argument is null: int.Parse and float.Parse then throw ArgumentNullException,
		// an ArgumentException, so Main reports it.
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "play":
				// Without a number, character page 0 is shown before Play is pressed.
				Scenes.characterPages.GoToScreen(arg == null ? 0 : int.Parse(arg));
				Press("PlayButton");
				// Waits at most 10 seconds of game time for either the run to start or the
				// tutorial panel to show.
				RunUntil(() => Scenes.main.gameActive || Scenes.main.tutorialPanel.activeSelf, 10);
				break;
			case "tap": Press("TutorialButton"); Run(0.1f); break;
			case "left": Hold("LeftTouchZone", float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "right": Hold("RightTouchZone", float.Parse(arg, CultureInfo.InvariantCulture)); break;
			case "wait": Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			// Any argument other than space, none included, presses S.
			case "key": UnityEngine.Input.PressKey(arg == "space" ? KeyCode.Space : KeyCode.S); Run(0.1f); break;
			case "use": Press("GameSlot" + int.Parse(arg)); Run(0.1f); break;
			case "menu": Press("MenuButton"); Run(1); break;
			case "again": Press("AgainButton"); Run(1); break;
			case "skiptip":
				Press("SkipTipButton");
				RunUntil(() => !Scenes.transition.transitioningToMainMenu, 10);
				break;
			case "share": Press("ShareButton"); Run(0.1f); break;
			case "login": Press("LoginButton"); Run(0.1f); break;
			case "closelogin": Press("CloseLoginButton"); Run(0.1f); break;
			case "post": Press("PostButton"); Run(0.1f); break;
			case "cancelshare": Press("CancelShareButton"); Run(0.1f); break;
			case "friend": SoomlaProfile.contacts.Add(new UserProfile { Provider = Provider.FACEBOOK, ProfileId = arg }); break;
			case "store": Press("StoreButton"); Run(0.1f); break;
			case "buy": PressInRow(Scenes.store, int.Parse(arg), "BuyButton"); Run(0.1f); break;
			case "info": PressInRow(Scenes.store, int.Parse(arg), "InfoButton"); Run(0.1f); break;
			case "detailsbuy": Press("DetailsBuyButton"); Run(0.1f); break;
			case "inventory": Press("InventoryButton"); Run(0.1f); break;
			// The inventory shows three items a row: item 7 is row 7 / 3 = 2, button Column1 (7 %
			// 3 = 1).
			case "equip": PressInRow(Scenes.inventory, int.Parse(arg) / 3, "Column" + int.Parse(arg) % 3); Run(0.1f); break;
			case "unequip": Press("MenuSlot" + int.Parse(arg)); Run(0.1f); break;
			case "scores":
				Press("HighScoresButton");
				Run(0.1f);
				// Any argument other than local or friends, none included, opens the global list.
				Press(arg == "local" ? "LocalButton" : arg == "friends" ? "FriendsButton" : "GlobalButton");
				Run(0.1f);
				break;
			case "achievements": Press("AchievementsButton"); Run(0.1f); break;
			case "credits": Press("CreditsButton"); Run(2); break;
			case "back":
				// Credits have their own back button, used when no active BackButton exists.
				Press(GameObject.Find("BackButton") != null ? "BackButton" : "CreditsBackButton");
				Run(2);
				break;
			case "reload": Press("ReloadButton"); Run(0.1f); break;
			case "show": break;
			default: throw new ArgumentException("unknown command " + words[0]);
		}
	}

	/// <summary>Presses the active, enabled button of that name that no hidden dialog covers.</summary>
	public static void Press(string name)
	{
		// GameObject.Find sees only active objects, so a hidden button comes back as null and is
		// reported as not on the screen.
		Press(GameObject.Find(name)?.GetComponent<Button>(), name);
	}

	static void PressInRow(EnhancedScroller scroller, int row, string name)
	{
		// Rows are counted among the cells the scroller shows now, not among all its data.
		Press(scroller.shownCells[row].transform.Find(name).GetComponent<Button>(), name);
	}

	static void Press(Button button, string name)
	{
		// Its listeners are run directly, with no pointer events.
		if (button == null || !button.enabled || !button.interactable || !Visible(button.gameObject)) throw new ArgumentException(name + " is not on the screen");
		button.onClick.Invoke();
	}

	void Hold(string zone, float seconds)
	{
		// The touch point is the zone's position relative to the camera, taken once at the start
		// of the hold.
		Vector3 point = (GameObject.Find(zone) ?? throw new ArgumentException(zone + " is not on the screen")).transform.position - Camera.main.transform.position;
		// The touch is set again for every frame of the hold and then released; Run(0) lets the
		// release and any network answers be handled.
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			UnityEngine.Input.SetTouch(true, point);
			Engine.Frame();
		}
		UnityEngine.Input.SetTouch(false, point);
		Run(0);
	}

	/// <summary>What the screen shows: texts of the active canvases, scroller rows, dialogs, cues, pooled objects, the fires balance.</summary>
	public string Screen()
	{
		List<string> lines = new List<string>();
		// The Text objects inside shown scroller cells are gathered first, so the loop below skips
		// them and they appear only once, in their row lines.
		HashSet<GameObject> cells = new HashSet<GameObject>(Engine.Objects.SelectMany(g => g.GetComponents<EnhancedScroller>()).SelectMany(s => s.shownCells).SelectMany(c => c.gameObject.GetComponentsInChildren<Text>()).Select(t => t.gameObject));
		// Also skipped: inactive objects, names ending in Title, empty texts and texts under a
		// zero-alpha canvas group.
		foreach (Text text in Engine.Objects.Where(g => g.activeInHierarchy && !cells.Contains(g) && !g.name.EndsWith("Title")).Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != string.Empty && Visible(t.gameObject)))
			lines.Add(text.gameObject.name + ": " + text.text);
		foreach (EnhancedScroller scroller in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<EnhancedScroller>()))
			foreach ((EnhancedScrollerCellView cell, int i) in scroller.shownCells.Select((c, i) => (c, i)))
				lines.Add("row " + i + ": " + Row(cell));
		// Cues are cleared once printed, so each one shows on one screen only.
		if (Scenes.textCues.triggers.Count > 0) lines.Add("cue: " + string.Join(", ", Scenes.textCues.triggers));
		Scenes.textCues.triggers.Clear();
		// Math.Round rounds halves to even, so x = 2.5 prints as 2.
		if (Scenes.main.gameCanvas.activeSelf) lines.Add("player: x=" + (int)Math.Round(Scenes.hitler.transform.position.x));
		string equipped = string.Join(", ", Scenes.hitler.powerUpInventory.powerUpObjects.Select(p => p.powerUpName));
		if (equipped != string.Empty) lines.Add("power-ups: " + equipped);
		// Active pooled objects are counted by name: three active objects named A print as A x3.
		var pooled = PoolingSystem.Instance.pooledItems.SelectMany(p => p).Where(g => g.activeSelf).GroupBy(g => g.name).Select(g => g.Key + " x" + g.Count());
		if (pooled.Any()) lines.Add("objects: " + string.Join(", ", pooled));
		lines.Add("fires: " + StoreInventory.GetItemBalance(StoreAssets.FIRE_CURRENCY.ID));
		return string.Join(Environment.NewLine, lines);
	}

	/// <summary>A scroller row as shown: its texts, and the done mark of an achievement.</summary>
	public static string Row(EnhancedScrollerCellView cell)
	{
		// Empty texts are left out; done is added only when a child named Done has its Image
		// enabled.
		return string.Join(" | ", cell.gameObject.GetComponentsInChildren<Text>().Where(t => t.text != string.Empty).Select(t => t.text))
			+ (cell.gameObject.GetComponentsInChildren<Image>().Any(img => img.gameObject.name == "Done" && img.enabled) ? " | done" : string.Empty);
	}

	// a text under a hidden dialog is not seen
	static bool Visible(GameObject g)
	{
		// Every ancestor is checked, the object itself included; only an alpha of exactly 0 hides,
		// so 0.01 still counts as visible.
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.gameObject.GetComponent<CanvasGroup>() is CanvasGroup group && group.alpha == 0) return false;
		return true;
	}
}
