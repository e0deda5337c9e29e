// Stand-in for the MeldeNia leaderboard server (a game's server: plain, not rebuilt). It answers the
// endpoints MeldeNia.cs calls, on loopback, with players and scores in memory. Requests carry the
// Auth-Hash (game key + player key) and, from a player it may not know, the Player-Hash; answers are
// encrypted with the key the client decrypts them with, using the game's own Encryptor. It also
// answers the country look-up (ip-api.com's /json) for its loopback callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using NorraFen.MeldeNia.Utils;

namespace MeldeNiaServer
{
	public class LeaderboardServer : IDisposable
	{
		public const string DEFAULT_GAME_KEY = "SendEmToHell-GameKey";
		public const int DEFAULT_PORT = 5080;

		private class Entry
		{
			public string key, username, country, fb = string.Empty;
			public int score, level = 1;
		}

		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, Entry> players = new Dictionary<string, Entry>();
		private readonly string gameKey;

		public LeaderboardServer(int port, string gameKey)
		{
			this.gameKey = gameKey;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(serve);
		}

		public static void Main(string[] args)
		{
			int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("LEADERBOARD_PORT") ?? DEFAULT_PORT.ToString());
			string key = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_KEY") ?? DEFAULT_GAME_KEY;
			using (new LeaderboardServer(port, key))
			{
				Console.WriteLine("MeldeNia leaderboard stand-in on http://127.0.0.1:" + port + "/");
				Thread.Sleep(Timeout.Infinite);
			}
		}

		public void Dispose() { listener.Close(); }

		private async Task serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				handle(context);
			}
		}

		private void handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			// The public look-up answers a routable caller with status success and its country;
			// this stub gives every caller the reserved-range failure, whatever its address.
			if (path == "json")
			{
				// the country look-up: callers here are on loopback, a reserved range with no country
				reply(context, new JsonObject { ["status"] = "fail", ["message"] = "reserved range", ["query"] = context.Request.RemoteEndPoint.Address.ToString() }.ToJsonString());
				return;
			}
			string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
			System.Collections.Specialized.NameValueCollection form = HttpUtility.ParseQueryString(body);
			string answerKey = gameKey;
			JsonObject answer;
			lock (players)
			{
				try
				{
					string auth = Encryptor.Decrypt(context.Request.Headers["Auth-Hash"] ?? string.Empty, null);
					if (!auth.StartsWith(gameKey)) throw new InvalidOperationException("Wrong game key");
					string playerKey = auth.Substring(gameKey.Length);
					Entry hashed = playerHash(context.Request.Headers["Player-Hash"]);
					if (path == "players/new")
					{
						if (hashed == null) throw new InvalidOperationException("No player");
						players[hashed.key] = hashed;
						answer = new JsonObject { ["error"] = false };
					}
					else
					{
						answerKey = gameKey + playerKey;
						if (!players.TryGetValue(playerKey, out Entry player))
						{
							if (hashed == null || hashed.key != playerKey) throw new InvalidOperationException("Unknown player");
							players[playerKey] = player = hashed;
						}
						answer = endpoint(path, form, player);
					}
				}
				catch (Exception e)
				{
					answer = new JsonObject { ["error"] = true, ["message"] = e.Message };
				}
			}
			reply(context, Encryptor.Encrypt(answer.ToJsonString(), answerKey));
		}

		private static void reply(HttpListenerContext context, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}

		private JsonObject endpoint(string path, System.Collections.Specialized.NameValueCollection form, Entry player)
		{
			JsonObject answer = new JsonObject { ["error"] = false };
			switch (path)
			{
				case "players/update":
					player.username = form["username"];
					player.country = form["country"];
					break;
				case "players/fb/add":
					Entry known = players.Values.FirstOrDefault(x => x.fb == form["fb_id"] && x != player);
					player.fb = form["fb_id"];
					player.username = form["username"];
					if (known != null)
					{
						// the Facebook id is known: this device takes that player's details
						players.Remove(known.key);
						player.username = known.username;
						player.score = known.score;
						player.level = known.level;
						answer["player"] = scoreOf(player, 0);
					}
					break;
				case "players/fb/remove":
					player.fb = string.Empty;
					break;
				case "scores/add":
					player.score = Math.Max(player.score, int.Parse(form["score"]));
					break;
				case "achievements/unlock":
					player.level = int.Parse(form["level"]);
					break;
				case "scores/friends":
					string[] friends = (form["friends"] ?? string.Empty).Split(',');
					return ranking(players.Values.Where(x => x.fb != string.Empty && friends.Contains(x.fb)), player);
				default:
					if (path == "scores/get") return ranking(players.Values, player);
					if (path.StartsWith("scores/get/")) return ranking(players.Values.Where(x => x.country == path.Substring(11)), player);
					throw new InvalidOperationException("Unknown request " + path);
			}
			return answer;
		}

		// the players ranked by score, and the asking player with its own position
		private static JsonObject ranking(IEnumerable<Entry> entries, Entry player)
		{
			List<Entry> ranked = entries.Where(x => x != player).OrderByDescending(x => x.score).ToList();
			JsonArray scores = new JsonArray();
			for (int i = 0; i < ranked.Count; i++)
				scores.Add(scoreOf(ranked[i], i + 1 + (player.score > ranked[i].score ? 1 : 0)));
			return new JsonObject { ["error"] = false, ["scores"] = scores, ["player"] = scoreOf(player, ranked.Count(x => x.score >= player.score) + 1) };
		}

		private static JsonObject scoreOf(Entry entry, int position)
		{
			return new JsonObject { ["position"] = position, ["username"] = entry.username, ["level"] = entry.level, ["country"] = entry.country, ["score"] = entry.score };
		}

		private Entry playerHash(string header)
		{
			if (header == null) return null;
			JsonNode json = JsonNode.Parse(Encryptor.Decrypt(header, gameKey));
			return new Entry
			{
				key = json["key"].ToString(),
				username = json["username"]?.ToString(),
				country = json["country"]?.ToString(),
				fb = json["fb"]?.ToString() ?? string.Empty,
				score = int.Parse(json["score"].ToString()),
				level = int.Parse(json["level"].ToString())
			};
		}
	}
}
