// A stand-in of the game's server (the real one is not available): accounts, saved progress,
// leaderboard, billing and an ads board, served over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

/// <summary>
/// POST endpoints take application/x-www-form-urlencoded fields; replies are JSON with HTTP 200,
/// failures included. Users live in a JSON data file, rewritten on each change. A user's id is
/// their index in that file; login tokens are kept in memory only.
/// </summary>
public class GameServer : IDisposable
{
	/// <summary>Billing answers paid only when a test sets this.</summary>
	internal volatile bool paid;

	readonly int port;
	readonly string dataFile;
	readonly HttpListener listener = new HttpListener();
	readonly List<User> users = new List<User>();
	Thread thread;

	static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions {
		WriteIndented = true, AllowTrailingCommas = true,
		ReadCommentHandling = JsonCommentHandling.Skip, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly JsonSerializerOptions ReplyOptions = new JsonSerializerOptions {
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>A 1x1 white PNG, the ads board image.</summary>
	static readonly byte[] BoardPng = {
		0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
		0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53,
		0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0xF8, 0xFF, 0xFF, 0x3F,
		0x00, 0x05, 0xFE, 0x02, 0xFE, 0x33, 0x12, 0x95, 0x14, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E,
		0x44, 0xAE, 0x42, 0x60, 0x82 };

	class User
	{
		public string username { get; set; } = "";
		public string password { get; set; } = "";
		public string full_name { get; set; } = "";
		public string email { get; set; } = "";
		public string referal { get; set; } = "";
		public string highscore { get; set; } = "0";
		public string data { get; set; } = "";
		// A field, so it is not written to the data file.
		internal string token;
	}

	class Data
	{
		public List<User> users { get; set; } = new List<User>();
	}

	/// <summary>Loads dataFile if it exists; nothing listens until Start.</summary>
	public GameServer(int port, string dataFile)
	{
		this.port = port;
		this.dataFile = dataFile;
		if (File.Exists(dataFile))
		{
			Data data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), FileOptions);
			if (data != null && data.users != null) users.AddRange(data.users.Where(u => u != null));
		}
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop()
	{
		if (!listener.IsListening) return;
		listener.Stop();
		thread.Join();
	}

	public void Dispose()
	{
		Stop();
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(context); }
			catch (Exception e)
			{
				try { Send(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
			}
		}
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		NameValueCollection form = new NameValueCollection();
		if (request.HttpMethod == "POST")
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				form = HttpUtility.ParseQueryString(reader.ReadToEnd());

		string reply;
		switch (request.HttpMethod + " " + request.Url.AbsolutePath)
		{
			case "POST /register": reply = Register(form); break;
			case "POST /login": reply = LogIn(form); break;
			case "POST /profile": reply = Profile(form); break;
			case "POST /load": reply = Load(form); break;
			case "POST /save": reply = Save(form); break;
			case "GET /leaderboard": reply = Leaderboard(); break;
			case "POST /rank": reply = Rank(form); break;
			case "POST /billing": reply = Billing(form); break;
			case "GET /ads": reply = Json(new Dictionary<string, string> {
				{ "path", "http://127.0.0.1:" + port + "/ads" }, { "image", "board.png" } }); break;
			case "GET /ads/board.png": Send(context, 200, "image/png", BoardPng); return;
			default: Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found")); return;
		}
		Send(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply));
	}

	string Register(NameValueCollection form)
	{
		string name = form["username"] ?? "";
		if (name.Trim() == "") return Status("101", "Username is required");
		if (Find(name) != null) return Status("101", "Username already taken");
		users.Add(new User { username = name, password = form["password"] ?? "",
			referal = form["referal"] ?? "", email = form["email"] ?? "" });
		Write();
		return Status("100", "Registration complete");
	}

	string LogIn(NameValueCollection form)
	{
		User user = Find(form["username"] ?? "");
		if (user == null || user.password != (form["password"] ?? "")) return Status("101", "Wrong username or password");
		user.token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		return Json(new Dictionary<string, string> {
			{ "status", "100" }, { "user_id", users.IndexOf(user).ToString() }, { "token", user.token } });
	}

	string Profile(NameValueCollection form)
	{
		User user = Authorized(form);
		if (user == null) return Status("101", "Not logged in");
		return Json(new Dictionary<string, string> {
			{ "status", "100" }, { "username", user.username }, { "full_name", user.full_name ?? "" }, { "email", user.email ?? "" } });
	}

	string Load(NameValueCollection form)
	{
		User user = Authorized(form);
		if (user == null) return Status("101", "Not logged in");
		return Json(new Dictionary<string, string> { { "data", user.data ?? "" } });
	}

	string Save(NameValueCollection form)
	{
		User user = Authorized(form);
		if (user == null) return Status("101", "Not logged in");
		if (form["data"] == null) return Status("101", "No data sent");
		user.data = form["data"];
		Write();
		return Status("100", null);
	}

	string Leaderboard()
	{
		return Json(Ranked().Take(10).Select(u => new Dictionary<string, string> {
			{ "full_name", u.full_name ?? "" }, { "username", u.username }, { "highscore", u.highscore ?? "0" } }));
	}

	string Rank(NameValueCollection form)
	{
		User user = Authorized(form);
		if (user == null) return Json(new Dictionary<string, string> { { "message", "Not logged in" } });
		return Json(new Dictionary<string, string> {
			{ "rank", (Ranked().IndexOf(user) + 1).ToString() }, { "score", user.highscore ?? "0" } });
	}

	string Billing(NameValueCollection form)
	{
		string message;
		if (Authorized(form) == null) message = "Payment not completed, you are not logged in";
		else if (!paid) message = "Payment not completed, billing is not available";
		else return Json(new Dictionary<string, string> { { "is_transaction_created", "y" },
			{ "message", "Payment completed: " + form["description"] + " (" + form["price"] + ")" } });
		return Json(new Dictionary<string, string> { { "is_transaction_created", "n" }, { "message", message } });
	}

	/// <summary>The user named by user_id (their index), or by username when user_id is absent, holding the sent token.</summary>
	User Authorized(NameValueCollection form)
	{
		User user = form["user_id"] != null
			? (int.TryParse(form["user_id"], out int i) && i >= 0 && i < users.Count ? users[i] : null)
			: Find(form["username"] ?? "");
		return user != null && user.token != null && user.token == form["token"] ? user : null;
	}

	User Find(string name)
	{
		return users.FirstOrDefault(u => string.Equals(u.username, name, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>All users by numeric highscore, highest first; a highscore that is not a number counts as 0.</summary>
	List<User> Ranked()
	{
		return users.OrderByDescending(u => long.TryParse(u.highscore, out long n) ? n : 0).ToList();
	}

	void Write()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dataFile)));
		File.WriteAllText(dataFile, JsonSerializer.Serialize(new Data { users = users }, FileOptions));
	}

	static string Status(string status, string message)
	{
		Dictionary<string, string> reply = new Dictionary<string, string> { { "status", status } };
		if (message != null) reply["message"] = message;
		return Json(reply);
	}

	static string Json(object value)
	{
		return JsonSerializer.Serialize(value, ReplyOptions);
	}

	static void Send(HttpListenerContext context, int code, string type, byte[] body)
	{
		context.Response.StatusCode = code;
		context.Response.ContentType = type;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
