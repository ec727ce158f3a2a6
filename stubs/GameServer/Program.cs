// Stand-in for the game's server: routes each path the game's client calls (whatever the host)
// to GameStore, answering HTTP 200 with JSON; /bundles/{name} and the daily bonus date too.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class GameServerApp
{
	static readonly JsonSerializerOptions Relaxed = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>Builds the server on url (e.g. http://127.0.0.1:0); the caller starts it and reads app.Urls.</summary>
	public static WebApplication Create(string url)
	{
		var builder = WebApplication.CreateBuilder();
		builder.WebHost.UseUrls(url);
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		var app = builder.Build();
		var s = new GameStore(Path.Combine(Path.GetDirectoryName(typeof(GameStore).Assembly.Location), "catalogue.json"));

		// Any method; a JSON body (a repeated key: the last one) and the query's fields make one object.
		void On(string path, Func<JsonObject, JsonObject> handler) => app.Map(path, async (HttpRequest r) =>
		{
			string text = await new StreamReader(r.Body).ReadToEndAsync();
			var body = new JsonObject();
			if (!string.IsNullOrWhiteSpace(text))
				foreach (var p in JsonDocument.Parse(text).RootElement.EnumerateObject())
					body[p.Name] = JsonNode.Parse(p.Value.GetRawText());
			foreach (var q in r.Query)
				body[q.Key] = q.Value.ToString();
			JsonObject reply;
			lock (s) reply = handler(body);
			return Results.Text(reply.ToJsonString(Relaxed), "application/json");
		});
		On("/gameConnect", s.GameConnect);
		On("/getworlds", s.GetWorlds);
		On("/getallbikes", s.GetBikes);
		On("/getstores", s.GetStores);
		On("/user/signUp", s.SignUp);
		On("/user/login", s.Login);
		On("/user/update_user", s.UpdateUser);
		On("/user/add_achivement", s.AddAchievement);
		On("/bike/purchase", s.Purchase);
		On("/bike/sell", s.Sell);
		On("/post_score", s.PostScores);
		On("/getlevelScore", s.LevelScores);
		On("/get_challanges", s.OpenChallenges);
		On("/my_challanges", s.MyChallenges);
		// POST throws a friend race (it carries scores); GET ?user_id= lists the races thrown at that user.
		On("/pvp_challange", b => b.ContainsKey("user_score_json") ? s.PostScores(b) : s.PvpChallenges(b));
		On("/challanges_result", s.ChallengeResult);
		app.MapGet("/bundles/{name}", (string name) => Results.Bytes("UnityFS\0"u8.ToArray(), "application/octet-stream"));
		app.MapGet("/DailyBonus/Date.php", () => DateTime.Now.ToString("s"));
		return app;
	}

	public static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "--urls");
		Create(i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080").Run();
	}
}
