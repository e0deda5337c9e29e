/*
 * Shared base for the game tests. The constructor collects every Debug log line into log. Start
 * starts a leaderboard server on a free loopback port, points the game at it, and clears prefs,
 * contacts, billing and the engine error count. It then builds the game with the given seed and
 * runs it for a tenth of a second. Dispose detaches the log, stops the server and fails the test
 * if the engine counted any error. Tests run one at a time because they share this static state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MeldeNiaServer;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the example does, against a fresh leaderboard stand-in on loopback.</summary>
public abstract class GameTest : IDisposable
{
	private LeaderboardServer server;
	protected Game game;
	protected readonly List<string> log = new List<string>();
	protected string url;

	protected GameTest()
	{
		Debug.Logged += log.Add;
	}

	protected Game Start(int seed = 1)
	{
		// Binding port 0 lets the system pick a free port; the probe is stopped at once so the
		// leaderboard server can bind that same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// A second Start in the same test replaces the earlier server.
		server?.Dispose();
		server = new LeaderboardServer(port, Scenes.GAME_KEY);
		url = Scenes.leaderboardUrl = "http://127.0.0.1:" + port + "/";
		PlayerPrefs.DeleteAll();
		SoomlaProfile.contacts.Clear();
		SoomlaStore.billingPays = false;
		Engine.errors = 0;
		game = new Game(seed);
		game.Run(0.1f);
		return game;
	}

	/// <summary>Plays a run past the tutorial.</summary>
	protected void Play(string page = "0")
	{
		game.Do("play " + page);
		game.Do("tap");
	}

	protected void Fires(int amount) { StoreInventory.GiveItem(StoreAssets.FIRE_CURRENCY.ID, amount); }

	protected static int Balance(string itemId) { return StoreInventory.GetItemBalance(itemId); }

	protected static Main Main { get { return Scenes.main; } }
	protected static HitlerController Hitler { get { return Scenes.hitler; } }

	/// <summary>Puts a pooled object where the player is, as the game spawns it.</summary>
	protected static GameObject Spawn(string name, float dx = 0, float dy = 0)
	{
		Vector3 p = Hitler.transform.position;
		return PoolingSystem.Instance.InstantiateAPS(name, new Vector3(p.x + dx, p.y + dy, p.z), Quaternion.identity);
	}

	protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

	protected static List<string> Rows(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
	{
		return scroller.shownCells.Select(Game.Row).ToList();
	}

	public void Dispose()
	{
		Debug.Logged -= log.Add;
		server?.Dispose();
		Assert.Equal(0, Engine.errors);
	}
}
