// The shared fixture: resets the game's static state, starts the game server stand-in on a free
// port with a temp data file, points PlayerPrefs at a temp file and starts the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Json = MiniJSON.Json;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable {
	protected const string Alice = """{"users":[{"username":"alice","password":"pw","data":"{\"Cash\":777}"}]}""";
	protected static readonly System.Reflection.FieldInfo[] Flags = typeof(Achievments).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Where(f => f.FieldType == typeof(bool)).ToArray();
	protected GameServer server;
	readonly int port;
	readonly string dir = Directory.CreateTempSubdirectory("game-tests").FullName;
	string DataFile => Path.Combine(dir, "server.json");

	protected Game() {
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		Connection.url = "http://127.0.0.1:" + port + "/";
		PlayerPrefs.path = Path.Combine(dir, "prefs.json");
		Connection.isGuest = false;
		Connection.token = Connection.userName = Connection.userID = null;
		PlayerData.cash = PlayerData.level = PlayerData.totalSurvivorSaved = 0;
		PlayerData.primary = "Scout";
		PlayerData.nextScene = null;
		PlayerData.isFromGame = false;
		PlayerData.ownedPrimary = new ArrayList();
		PlayerData.guns = new ArrayList();
		PlayerData.dict = new Dictionary<string, object>();
		PlayerData.magnum = PlayerData.reflex = PlayerData.adrenaline = 3;
		SettingData.invertX = SettingData.invertY = SettingData.gore = SettingData.sound = SettingData.music = true;
		SettingData.sensitivity = 100;
		foreach (var f in Flags) f.SetValue(null, false);
		Seed("""{"users":[]}""");
		Player.Start();
	}

	public void Dispose() {
		server.Dispose();
		Engine.quit = false;
		try { Directory.Delete(dir, true); } catch (IOException) {}
	}

	/// <summary>(Re)starts the server on the same port with these users.</summary>
	protected void Seed(string json) {
		server?.Dispose();
		File.WriteAllText(DataFile, json);
		server = new GameServer(port, DataFile);
		server.Start();
	}

	/// <summary>A user's progress as the server keeps it.</summary>
	protected Dictionary<string, object> Saved(string user) {
		var users = (List<object>)((Dictionary<string, object>)Json.Deserialize(File.ReadAllText(DataFile)))["users"];
		var u = users.Cast<Dictionary<string, object>>().First(x => (string)x["username"] == user);
		return (Dictionary<string, object>)Json.Deserialize((string)u["data"]);
	}

	/// <summary>A guest's progress as PlayerPrefs keeps it.</summary>
	protected static Dictionary<string, object> Dat() => (Dictionary<string, object>)Json.Deserialize(PlayerPrefs.GetString("dat", "{}"));

	protected static void Run(params string[] commands) { foreach (string c in commands) Player.Execute(c); }
	protected static bool Shown(string name) => GameObject.Find(name) != null;
	protected static string Text(string name) => GameObject.Find(name).GetComponent<GUIText>().text;
	/// <summary>A scene object, active or not.</summary>
	protected static GameObject Any(string name) => Engine.sceneObjects.First(o => o.name == name);

	/// <summary>Plays as guest, with this local save, up to the shop's main menu.</summary>
	protected static void Guest(string dat = null) {
		if (dat != null) PlayerPrefs.SetString("dat", dat);
		Engine.LoadLevel("LogIn");
		Run("click btn_guest");
	}

	protected static void LogIn(string user, string password) {
		Engine.LoadLevel("LogIn");
		Run("click userNameBox", "type " + user, "click passwordBox", "type " + password, "click btn_login");
	}

	/// <summary>One frame with the mouse over the centre of the object, its button held or not.</summary>
	protected static void Mouse(string name, bool held) {
		Rect r = Any(name).GetComponent<GUITexture>().screenRect;
		Input.SetFrame(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0), held, "");
		Engine.Frame();
	}
}
