using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's client of its server; callers run these coroutines with StartCoroutine. A request
/// that fails hands its callback "404"; otherwise the callback gets the reply text.
/// </summary>
[Serializable]
public class Connection : MonoBehaviour
{
	public static bool isGuest;
	public static string token;
	public static string userName;
	public static string userID;

	/// <summary>The server's base URL, ending in "/"; GAME_SERVER_URL overrides the default.</summary>
	public static string url = BaseUrl();

	static string BaseUrl()
	{
		string value = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		return string.IsNullOrEmpty(value) ? "http://127.0.0.1:8642/" : value.TrimEnd('/') + "/";
	}

	/// <summary>Starts a POST to url + path with the given name, value, name, value... fields.</summary>
	static WWW Post(string path, params string[] fields)
	{
		WWWForm form = new WWWForm();
		for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1] ?? string.Empty);
		return new WWW(url + path, form);
	}

	/// <summary>The reply text, or "404" when the request failed.</summary>
	static string Reply(WWW www)
	{
		return string.IsNullOrEmpty(www.error) ? www.text : "404";
	}

	/// <summary>The reply as a JSON object, or null when the request failed or the reply is not one.</summary>
	static Dictionary<string, object> ReplyObject(WWW www)
	{
		return string.IsNullOrEmpty(www.error) ? MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object> : null;
	}

	/// <summary>Keeps the token and user id of a successful login; the callback parses the reply itself.</summary>
	public static IEnumerator LogIn(string user, string password, Action<string> callback)
	{
		userName = user;
		WWW www = Post("login", "username", user, "password", password);
		yield return www;
		Dictionary<string, object> dict = ReplyObject(www);
		if (dict != null && dict.ContainsKey("status") && "100".Equals(dict["status"]))
		{
			token = dict.ContainsKey("token") ? Convert.ToString(dict["token"]) : null;
			userID = dict.ContainsKey("user_id") ? Convert.ToString(dict["user_id"]) : null;
		}
		callback(Reply(www));
	}

	public static IEnumerator Register(string username, string password, string referal, string email, Action<string> callback)
	{
		WWW www = Post("register", "username", username, "password", password, "referal", referal, "email", email);
		yield return www;
		callback(Reply(www));
	}

	public static IEnumerator GetProfile(string userID, Action<string> callback)
	{
		WWW www = Post("profile", "user_id", userID, "token", token);
		yield return www;
		callback(Reply(www));
	}

	/// <summary>
	/// Fills PlayerData from the server's save; guests, and a failed request, use the local save
	/// instead so the shop still opens.
	/// </summary>
	public static IEnumerator LoadProgress(Action callback)
	{
		Boo.Lang.ICallable cb = callback == null ? null : new CompilerGenerated.VoidCallable(callback);
		if (isGuest)
		{
			PlayerData.Load(cb);
			yield break;
		}
		WWW www = Post("load", "user_id", userID, "token", token);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) PlayerData.Load(www.text, cb);
		else PlayerData.Load(cb);
	}

	/// <summary>Guests are answered at once: PlayerData.Save has already stored their data locally.</summary>
	public static IEnumerator SaveProgress(string data, Action<string> callback)
	{
		if (isGuest)
		{
			callback("{\"status\":\"100\"}");
			yield break;
		}
		WWW www = Post("save", "user_id", userID, "token", token, "data", data);
		yield return www;
		callback(Reply(www));
	}

	public static IEnumerator SaveProgress(string data, Boo.Lang.ICallable callback)
	{
		return SaveProgress(data, (Action<string>)(reply => callback.Call(new object[] { reply })));
	}

	public static IEnumerator LoadScore(Action<string> callback)
	{
		WWW www = new WWW(url + "leaderboard");
		yield return www;
		callback(Reply(www));
	}

	/// <summary>Hands (rank, score); ("404", "0") when there is no rank for this player.</summary>
	public static IEnumerator GetRank(Action<string, string> callback)
	{
		if (isGuest)
		{
			callback("404", "0");
			yield break;
		}
		WWW www = Post("rank", "user_id", userID, "token", token);
		yield return www;
		Dictionary<string, object> dict = ReplyObject(www);
		if (dict == null || !dict.ContainsKey("rank")) callback("404", "0");
		else callback(Convert.ToString(dict["rank"]), dict.ContainsKey("score") ? Convert.ToString(dict["score"]) : "0");
	}

	/// <summary>Guests get "-1" without a request, as they must log in to buy.</summary>
	public static IEnumerator Purchase(string id, string description, int price, Boo.Lang.ICallable callback)
	{
		if (isGuest)
		{
			callback.Call(new object[] { "-1" });
			yield break;
		}
		WWW www = Post("billing", "user_id", userID, "token", token, "id", id, "description", description, "price", price.ToString());
		yield return www;
		callback.Call(new object[] { Reply(www) });
	}

	public static IEnumerator GetAdsImageLink(Action<string> callback)
	{
		WWW www = new WWW(url + "ads");
		yield return www;
		callback(Reply(www));
	}

	/// <summary>On failure only prints the error, leaving the callback uncalled.</summary>
	public static IEnumerator GetAdsImage(string url, Action<Texture> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) callback(www.texture);
		else print(www.error);
	}
}
