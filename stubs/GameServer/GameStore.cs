// Stand-in for the game's server: the catalogue (catalogue.json) and, in memory, the users, their
// best times and the open challenges. Replies carry the shapes and status codes the client reads.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

public class GameStore
{
	readonly JsonObject cat;
	readonly Dictionary<string, JsonObject> users = new();
	readonly Dictionary<string, string> passwords = new();
	readonly List<JsonObject> challenges = new();
	int next;

	public GameStore(string cataloguePath)
	{
		cat = JsonNode.Parse(File.ReadAllText(cataloguePath), null,
			new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
	}

	static string S(JsonNode o, string key) => o?[key]?.ToString() ?? "";
	static double N(JsonNode o, string key) => double.TryParse(S(o, key), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
	// A time written with a decimal point: the client casts it to double, which LitJson allows only then.
	static JsonNode D(double d) => JsonNode.Parse(d.ToString("0.0##########", CultureInfo.InvariantCulture));
	static JsonNode Copy(string key, JsonNode from) => from[key]?.DeepClone();
	static JsonArray List(IEnumerable<JsonNode> items) => new(items.Select(x => x.DeepClone()).ToArray());
	static JsonObject R(int code, string message, JsonObject o = null)
	{
		o ??= new JsonObject();
		o["status_code"] = code;
		o["message"] = message;
		return o;
	}
	// A bike as UserModel/ChallengeRace read it; m is "_min" for a catalogue bike, "" for a raced one.
	static JsonObject UserBike(JsonNode b, string m) => new()
	{
		["bike_id"] = Copy("bike_id", b), ["bike_name"] = Copy("bike_name", b), ["bike_slots"] = Copy("bike_slots", b),
		["bike_speed_min"] = Copy("bike_speed" + m, b), ["bike_boost_time_min"] = Copy("bike_boost_time" + m, b),
		["bike_switch_speed_min"] = Copy("bike_switch_speed" + m, b), ["bike_acceleration_min"] = Copy("bike_acceleration" + m, b),
	};

	JsonObject User(JsonObject b) => users.GetValueOrDefault(S(b, "user_id"));
	JsonNode BikeOf(JsonObject u, string id) => u["user_bikes"].AsArray().FirstOrDefault(x => S(x, "bike_id") == id);

	// The user is sent whenever the id is known (the server's copy is kept by every update_user);
	// the achievements only when the client's revision is older.
	public JsonObject GameConnect(JsonObject b)
	{
		var ach = cat["achievement"];
		return R(200, "ok", new JsonObject
		{
			["worlds"] = List(cat["worlds"].AsArray().Select(w => new JsonObject { ["world_id"] = Copy("world_id", w), ["world_revision"] = Copy("world_revision", w) })),
			["bike_revision"] = Copy("bike_revision", cat),
			["user"] = User(b)?.DeepClone() ?? new JsonObject(),
			["achievement"] = N(ach, "achievement_revision") > N(b, "achievement_revision") ? ach.DeepClone() : new JsonObject(),
		});
	}

	public JsonObject GetWorlds(JsonObject b)
	{
		var ids = b["world_id"]?.AsArray().Select(x => x.ToString()).ToHashSet();
		var worlds = cat["worlds"].AsArray().Where(w => ids == null || ids.Contains(S(w, "world_id")));
		return R(200, "ok", new JsonObject { ["worlds"] = List(worlds), ["all_worlds_revision"] = Copy("all_worlds_revision", cat) });
	}

	public JsonObject GetBikes(JsonObject b) =>
		R(200, "ok", new JsonObject { ["bikes"] = Copy("bikes", cat), ["bike_revision"] = Copy("bike_revision", cat) });

	public JsonObject GetStores(JsonObject b) =>
		R(200, "ok", new JsonObject { ["stores"] = Copy("stores", cat), ["all_store_revision"] = Copy("all_store_revision", cat) });

	// 1 created (with user_id), 2 the email or Facebook id is taken, 400 neither an email with a password nor a Facebook id.
	public JsonObject SignUp(JsonObject b)
	{
		string fb = S(b, "fb_id"), email = S(b, "user_email");
		if (fb == "" && (email == "" || S(b, "user_password") == ""))
			return R(400, "bad request");
		if (users.Values.Any(u => fb != "" && S(u, "fb_id") == fb || email != "" && S(u, "user_email").Equals(email, StringComparison.OrdinalIgnoreCase)))
			return R(2, "User already exist");
		string id = (++next).ToString();
		var user = cat["new_user"].DeepClone().AsObject();
		user["user_id"] = id;
		user["fb_id"] = fb;
		user["user_name"] = S(b, "user_name");
		user["user_email"] = email;
		users[id] = user;
		passwords[id] = b["user_password"]?.ToString();
		return R(1, "created", new JsonObject { ["user_id"] = id });
	}

	// 200 with the user's fields, by Facebook id or by email and password; 202 otherwise.
	public JsonObject Login(JsonObject b)
	{
		string fb = S(b, "fb_id"), email = S(b, "user_email");
		var user = users.Values.FirstOrDefault(u => fb != "" ? S(u, "fb_id") == fb
			: email != "" && S(u, "user_email").Equals(email, StringComparison.OrdinalIgnoreCase) && passwords[S(u, "user_id")] == S(b, "user_password"));
		return user == null ? R(202, "Email or Password is inValid") : R(200, "ok", user.DeepClone().AsObject());
	}

	// 100 unknown user, 7 the Facebook id belongs to another user, else the sent fields are kept.
	public JsonObject UpdateUser(JsonObject b)
	{
		var user = User(b);
		if (user == null)
			return R(100, "unknown user");
		string fb = S(b, "fb_id");
		if (fb != "" && users.Values.Any(u => u != user && S(u, "fb_id") == fb))
			return R(7, "This facebook account is already associated with some account, try login with that account.");
		foreach (var (key, value) in b)
			if (key != "user_id")
				user[key] = value?.DeepClone();
		return R(200, "ok");
	}

	public JsonObject AddAchievement(JsonObject b) => User(b) == null ? R(100, "unknown user") : R(200, "ok");

	public JsonObject Purchase(JsonObject b)
	{
		var user = User(b);
		var bike = cat["bikes"].AsArray().FirstOrDefault(x => S(x, "bike_id") == S(b, "bike_id"));
		if (user == null || bike == null)
			return R(400, "bad request");
		user["user_bikes"].AsArray().Add(UserBike(bike, "_min"));
		return R(200, "ok");
	}

	public JsonObject Sell(JsonObject b)
	{
		var user = User(b);
		var bike = user == null ? null : BikeOf(user, S(b, "bike_id"));
		if (bike == null)
			return R(400, "bad request");
		user["user_bikes"].AsArray().Remove(bike);
		return R(200, "ok");
	}

	// user_score_json: {world number: {level number: {score, bet_type, bet_ammount, bike_...}}}. Each
	// time is kept if best (lower); each raced one (it names a bike) opens a challenge, aimed at a
	// friend when opponent_userid / opponent_fbid are sent. A bike on bet is marked on_bet.
	public JsonObject PostScores(JsonObject b)
	{
		var user = User(b);
		if (user == null)
			return R(100, "unknown user");
		foreach (var (world, levels) in b["user_score_json"]?.AsObject() ?? new JsonObject())
			foreach (var (levelKey, e) in levels.AsObject())
			{
				double score = N(e, "score");
				int level = int.Parse(levelKey);
				var best = (user["user_score"][world] ??= new JsonArray()).AsArray();
				while (best.Count < level)
					best.Add(D(99999999));
				if (score < (double)best[level - 1])
					best[level - 1] = D(score);
				if (e["bike_id"] == null)
					continue;
				challenges.Add(new JsonObject
				{
					["challange_id"] = (++next).ToString(), ["user_id"] = S(user, "user_id"), ["user_name"] = S(b, "user_name"),
					["world_id"] = int.Parse(world), ["level_id"] = level, ["score"] = D(score),
					["score_created_on"] = DateTime.Now.ToString("s"), ["bet_type"] = (int)N(e, "bet_type"),
					["bet_ammount"] = (int)N(e, "bet_ammount"), ["bikes"] = UserBike(e, ""),
					["opponent_userid"] = S(b, "opponent_userid"), ["opponent_fbid"] = S(b, "opponent_fbid"),
				});
				if (N(e, "bet_type") == 6 && BikeOf(user, S(e, "bike_id")) is JsonObject onBet)
					onBet["on_bet"] = 1;
			}
		return R(200, "ok");
	}

	// The user's best times of one world, in level order (99999999.0: none yet).
	public JsonObject LevelScores(JsonObject b) =>
		R(200, "ok", new JsonObject { ["user_score"] = User(b)?["user_score"][S(b, "world_id")]?.DeepClone() ?? new JsonArray() });

	JsonObject Challenges(Func<JsonObject, bool> which) => R(200, "ok", new JsonObject { ["challanges"] = List(challenges.Where(which)) });

	public JsonObject OpenChallenges(JsonObject b) => Challenges(c => S(c, "opponent_userid") == "" && S(c, "opponent_fbid") == "");

	public JsonObject MyChallenges(JsonObject b) => Challenges(c => S(c, "user_id") == S(b, "user_id"));

	public JsonObject PvpChallenges(JsonObject b)
	{
		string id = S(b, "user_id"), fb = S(User(b), "fb_id");
		return Challenges(c => id != "" && S(c, "opponent_userid") == id || fb != "" && S(c, "opponent_fbid") == fb);
	}

	// Closes the challenge and settles the thrower's bet: result 1 means the one who took it won.
	public JsonObject ChallengeResult(JsonObject b)
	{
		var c = challenges.FirstOrDefault(x => S(x, "challange_id") == S(b, "challange_id"));
		if (c == null)
			return R(400, "bad request");
		challenges.Remove(c);
		var thrower = users.GetValueOrDefault(S(c, "user_id"));
		bool lost = N(b, "result") == 1;
		int bet = (int)N(c, "bet_type"), amount = (int)N(c, "bet_ammount");
		string key = bet == 1 ? "user_coins" : bet == 2 ? "user_fuel" : bet == 3 ? "user_shields" : null;
		if (thrower != null && key != null)
			thrower[key] = (int)N(thrower, key) + (lost ? -amount : amount);
		if (thrower != null && bet == 6 && BikeOf(thrower, S(c["bikes"], "bike_id")) is JsonObject bike)
		{
			bike.Remove("on_bet");
			if (lost && User(b) is JsonObject winner)
			{
				thrower["user_bikes"].AsArray().Remove(bike);
				winner["user_bikes"].AsArray().Add(bike);
			}
		}
		return R(200, "ok");
	}
}
