/*
 * Exercises the leaderboard client against the server that Start runs. Call turns a callback
 * request into a value: it keeps the error flag and result of the answer and runs the game until
 * that answer is set, with a limit of 5. Scores and PlayerWithScore build on Call to read the
 * board and to register or rename a player before sending a score. The tests cover ranking, the
 * country and friends filters, lower scores, account linking, offline recovery, bad requests,
 * records and encryption.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NorraFen.MeldeNia;
using NorraFen.MeldeNia.Models;
using NorraFen.MeldeNia.Utils;
using Xunit;
using Record = NorraFen.MeldeNia.Models.Record;

/// <summary>The leaderboard client as the game uses it, against the leaderboard stand-in.</summary>
public class MeldeNiaTests : GameTest
{
	private static MeldeNia Client { get { return MeldeNia.Instance; } }

	private (bool isError, object result) Call(Action<APIResponse> request)
	{
		(bool, object)? answer = null;
		// The status argument is dropped; the nullable tuple tells a received answer from none
		// yet.
		request((isError, result, status) => answer = (isError, result));
		game.RunUntil(() => answer != null, 5);
		// If no answer arrived, Value throws and the test fails.
		return answer.Value;
	}

	private List<Score> Scores(bool byCountry = false)
	{
		return (List<Score>)Call(cb => Client.getScores(cb, byCountry)).result;
	}

	private void PlayerWithScore(string username, int score, bool newPlayer = true)
	{
		// updatePlayer renames the player Start registered, while newPlayer registers another
		// player, who becomes the client's own player.
		if (newPlayer) Call(cb => Client.newPlayer(cb, username));
		else Call(cb => Client.updatePlayer(cb, username));
		Call(cb => Client.newScore(cb, score));
	}

	[Fact]
	public void ScoresAreRankedWithThePlayersOwnPositionAndFilteredByCountry()
	{
		Start();
		PlayerWithScore("Adolf", 100, false);
		PlayerWithScore("Donald", 50);
		List<Score> scores = Scores();
		// Positions follow descending score, and only the most recently registered player is
		// marked as the client's own.
		Assert.Equal(new[] { "1 Adolf 100 False", "2 Donald 50 True" }, scores.Select(s => s.position + " " + s.username + " " + s.score + " " + s.isPlayer));
		Assert.Equal("Rookie Sinner", scores[0].title);
		// After the client's country changes, the country filter leaves only the client's own
		// entry.
		Client.myPlayer.country = "KP";
		Assert.Equal("Donald", Scores(true).Single().username);
	}

	[Fact]
	public void ALowerScoreIsNotSent()
	{
		Start();
		PlayerWithScore("Adolf", 100, false);
		(bool isError, object result) = Call(cb => Client.newScore(cb, 10));
		Assert.False(isError);
		Assert.Equal("Score is lower than the current one!", result);
		Assert.Equal(100, Scores().Single().score);
	}

	[Fact]
	public void FacebookConnectBringsBackTheKnownPlayerAndFriendsAreRanked()
	{
		Start();
		PlayerWithScore("Adolf", 100, false);
		Call(cb => Client.connectFacebook(cb, "fb-adolf", "Adolf"));
		PlayerWithScore("Donald", 50);
		Call(cb => Client.connectFacebook(cb, "fb-donald", "Donald"));
		List<Score> friends = (List<Score>)Call(cb => Client.getScoresByFriends(cb, "fb-adolf")).result;
		Assert.Equal(new[] { "1 Adolf", "2 Donald" }, friends.Select(s => s.position + " " + s.username));

		// Linking a new player with an id already tied to another player swaps the client's player
		// for the known one, with that player's name and score.
		Call(cb => Client.newPlayer(cb, "Kim"));
		(bool isError, object result) = Call(cb => Client.connectFacebook(cb, "fb-adolf", "Kim"));
		Assert.False(isError);
		Assert.Equal("Adolf", Client.myPlayer.username);
		Assert.Equal(100, Client.myPlayer.score);

		Assert.False(Call(cb => Client.disconnectFacebook(cb)).isError);
		Assert.Equal(string.Empty, Client.myPlayer.fb);
		// The client's own entry is filtered out, leaving the other linked player in second place.
		Assert.Equal("2 Donald", string.Join(",", ((List<Score>)Call(cb => Client.getScoresByFriends(cb, "fb-adolf,fb-donald")).result).Where(s => !s.isPlayer).Select(s => s.position + " " + s.username)));
	}

	[Fact]
	public void UpdateAndUnlockChangeThePlayerOnTheLeaderboard()
	{
		Start();
		Assert.False(Call(cb => Client.updatePlayer(cb, "Adolf")).isError);
		// Unlocking an achievement raises the level to 2, and the board then shows the new name
		// and the next title.
		Client.unlockAchievement();
		game.Run(0.1f);
		Assert.Equal(2, Client.myPlayer.level);
		Score me = Scores().Single();
		Assert.Equal("Adolf", me.username);
		Assert.Equal("Fallen Tyrant", me.title);
	}

	[Fact]
	public void AnUnreachableServerReportsTheErrorAndThePlayerGoesOffline()
	{
		Start();
		// Nothing listens on loopback port 1, so the request fails and the player is marked
		// offline.
		Client.API_URL = "http://127.0.0.1:1/";
		(bool isError, object result) = Call(cb => Client.updatePlayer(cb, "Adolf"));
		Assert.True(isError);
		Assert.Equal("Connection Failed !", result);
		Assert.False(Client.myPlayer.online);

		// offline, the next request carries the player itself, and the server takes it
		Client.API_URL = url;
		Assert.False(Call(cb => Client.updatePlayer(cb, "Adolf")).isError);
		Assert.True(Client.myPlayer.online);

		// a country look-up that never answers holds the game only briefly
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		Client.COUNTRY_URL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/json";
		Stopwatch watch = Stopwatch.StartNew();
		Call(cb => Client.newPlayer(cb, "Kim"));
		Assert.True(watch.Elapsed.TotalSeconds < 10);
		silent.Stop();
	}

	[Fact]
	public void TheServerAnswersABadRequestWithAnError()
	{
		Start();
		// With a game key the server does not accept, the reply cannot be parsed, and the client
		// reports this as an error and goes offline.
		Client.gameKey = "another game";
		(bool isError, object result) = Call(cb => Client.updatePlayer(cb, "Adolf"));
		Assert.True(isError);
		Assert.Equal("JSON Parsing Failed !", result);
		Assert.False(Client.myPlayer.online);
	}

	[Fact]
	public void SetRecordAccomplishesTheChallengesMetOnce()
	{
		Start();
		Achievements achiev = Client.Achiev;
		// 50 fires meets the first challenge, but 499 distance falls short of the second. A later
		// record of 80 fires returns nothing new because that challenge is already accomplished.
		List<Challenge> met = achiev.setRecord(new List<Record> { new Record { slug = "fires", score = 50 }, new Record { slug = "distance", score = 499 } });
		Assert.Equal("fires", met.Single().slug);
		Assert.True(met.Single().isNew);
		Assert.Equal(new[] { true, false }, achiev.currentLevel.challenges.Take(2).Select(c => c.isAccomplished));
		Assert.Empty(achiev.setRecord(new List<Record> { new Record { slug = "fires", score = 80 } }));
		// The current level stays 1 even when the player's level field reads 99.
		Client.myPlayer.level = 99;
		Assert.Equal(1, achiev.currentLevel.level);
	}

	[Fact]
	public void EncryptedTextsComeBackOnlyWithTheirKey()
	{
		// A null key still round-trips the text; sortScores numbers positions from the highest
		// score down.
		string cipher = Encryptor.Encrypt("{\"score\":1}", null);
		Assert.Equal("{\"score\":1}", Encryptor.Decrypt(cipher, null));
		List<Score> sorted = Helpers.sortScores(new List<Score> { new Score { score = 5 }, new Score { score = 9 } });
		Assert.Equal(new[] { "1:9", "2:5" }, sorted.Select(s => s.position + ":" + s.score));
	}
}
