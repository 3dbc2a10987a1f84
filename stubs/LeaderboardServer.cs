// A stand-in for the game's leaderboard server, on HttpListener at a loopback URL. It keeps each
// install's best score per game and mode with its latest name, and answers BRequest's form in JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public class LeaderboardServer
{
	private readonly HttpListener listener = new();

	/// <summary>(name, best score) by install id, for each game and mode.</summary>
	private readonly Dictionary<string, Dictionary<string, (string name, int score)>> boards = new();

	public LeaderboardServer(string url)
	{
		if (!new Uri(url).IsLoopback)
			throw new ArgumentException("The leaderboard stand-in serves loopback only: " + url);
		this.listener.Prefixes.Add(url);
		this.listener.Start();
		Task.Run(this.Serve);
	}

	private async Task Serve()
	{
		while (true)
		{
			HttpListenerContext context = await this.listener.GetContextAsync();
			var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
			context.Response.ContentType = "application/json";
			JsonSerializer.Serialize(context.Response.OutputStream, this.Answer(form["imei"], form["name"], int.Parse(form["score"]), form["game"] + "/" + form["mode"]));
			context.Response.Close();
		}
	}

	/// <summary>Keeps the install's best; answers its position among the bests, its best and the top 5.</summary>
	private object Answer(string imei, string name, int score, string board)
	{
		if (!this.boards.TryGetValue(board, out var players))
			this.boards[board] = players = new();
		int best = players.TryGetValue(imei, out var known) ? Math.Max(known.score, score) : score;
		players[imei] = (name, best);
		return new
		{
			current_position = 1 + players.Values.Count(p => p.score > best),
			score = best,
			pre_player = players.Values.OrderByDescending(p => p.score).Take(5).Select(p => new { player_name = p.name, p.score }),
		};
	}
}
