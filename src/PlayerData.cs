/*
 * Holds the player's progress, stats, items, settings and achievements as statics, and moves them
 * to and from one JSON dictionary. Load reads the PlayerPrefs key "dat" for guests or when given
 * no string; otherwise it reads the nested JSON in the server reply's "data" field. Save writes
 * the statics back into that same dictionary, stores it locally only for guests, and hands the
 * JSON to the callback. Gun levels, item counts and settings are packed as decimal digit groups,
 * and achievements as bits. The guns list must be filled before Load for saved gun levels to be
 * applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class PlayerData : MonoBehaviour
{
	#region PUBLIC VAR.
	[NonSerialized]
	public static int cash = 0;
	[NonSerialized]
	public static int level = 0;
	[NonSerialized]
	public static int distance = 0;
	[NonSerialized]
	public static int survivorSaved = 0;
	[NonSerialized]
	public static int totalSurvivorSaved = 0;
	[NonSerialized]
	public static int currentGunStats = 0;
	[NonSerialized]
	public static bool isFromGame = false;
	[NonSerialized]
	public static int headShotStreak = 0;
	[NonSerialized]
	public static int zombieKilledToday = 0;
	[NonSerialized]
	public static int headShotToday = 0;
	[NonSerialized]
	public static int shotsFiredToday = 0;
	[NonSerialized]
	public static int shotsHitToday = 0;
	[NonSerialized]
	public static uint itemsUsedToday = 0;
	[NonSerialized]
	public static int survivorsKilledToday = 0;
	[NonSerialized]
	public static uint zombieKilledTotal = 0;
	[NonSerialized]
	public static uint headShotTotal = 0;
	[NonSerialized]
	public static uint shotsFired = 0, shotsHit = 0;
	[NonSerialized]
	public static uint itemsUsedTotal = 0;
	[NonSerialized]
	public static int survivorsShot = 0;
	[NonSerialized]
	public static int receivedPoint = 0;
	[NonSerialized]
	public static string nextScene;
	
	/// <summary>
	/// Load only adds names here and never removes any.
	/// </summary>
	[NonSerialized]
	public static ArrayList ownedPrimary = new ArrayList();
	[NonSerialized]
	public static int magnum = 3, reflex = 3, adrenaline = 3;
	[NonSerialized]
	public static string primary = "Scout";
	[NonSerialized]
	public static string levelToLoad = "CrossRoad";
	/// <summary>
	/// Gun components; each object name without "(Clone)" is the key of its GunStats entry.
	/// </summary>
	[NonSerialized]
	public static ArrayList guns = new ArrayList();
	#endregion
	
	/// <summary>
	/// Save writes into the dictionary that was last loaded, so keys that Load does not read are
	/// kept.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, object> dict = new Dictionary<string, object>();
	
	public static void Load(ICallable callback)
	{
		Load(null, callback);
	}
	
	public static void Load(string str, ICallable callback)
	{
		if (Connection.isGuest || str == null)
		dict = MiniJSON.Json.Deserialize(PlayerPrefs.GetString("dat", "{}")) as Dictionary<string, object>;
		else
		{
			dict = MiniJSON.Json.Deserialize(str) as Dictionary<string, object>;
			// A missing or empty "data" becomes "{}", so the inner parse gives an empty dictionary
			// and every field falls back to its default.
			if (!dict.ContainsKey("data")) dict.Add("data", String.Empty);
			if (object.Equals(dict["data"], String.Empty)) dict["data"] = "{}";
			dict = MiniJSON.Json.Deserialize(dict["data"] as string) as Dictionary<string, object>;
			
		}
		// Entries end with a trailing comma, so the loop skips the last, empty piece. The default
		// "Scout" has no comma, so it adds nothing.
		string[] strArray = ((dict.ContainsKey("OwnedPrimary") ? dict["OwnedPrimary"] : "Scout") as string).Split(","[0]);
		print(strArray);
		for (int i = 0; i < strArray.Length - 1; i++)
		if (!ownedPrimary.Contains(strArray[i])) ownedPrimary.Add(strArray[i]);
		// Convert accepts whichever numeric type the JSON parser produced for the value.
		cash = dict.ContainsKey("Cash") ? Convert.ToInt32(dict["Cash"]) : 0;
		level = dict.ContainsKey("Level") ? Convert.ToInt32(dict["Level"]) : 0;
		totalSurvivorSaved = dict.ContainsKey("SurvivorSaved") ? Convert.ToInt32(dict["SurvivorSaved"]) : 0;
		primary = (dict.ContainsKey("Primary") ? dict["Primary"] : "Scout") as string;
		
		zombieKilledTotal = dict.ContainsKey("zKilled") ? Convert.ToUInt32(dict["zKilled"]) : 0;
		headShotTotal = dict.ContainsKey("headShots") ? Convert.ToUInt32(dict["headShots"]) : 0;
		shotsFired = dict.ContainsKey("shotsFired") ? Convert.ToUInt32(dict["shotsFired"]) : 0;
		shotsHit = dict.ContainsKey("shotsHit") ? Convert.ToUInt32(dict["shotsHit"]) : 0;
		itemsUsedTotal = dict.ContainsKey("itemUsed") ? Convert.ToUInt32(dict["itemUsed"]) : 0;
		survivorsShot = dict.ContainsKey("survivorShot") ? Convert.ToInt32(dict["survivorShot"]) : 0;
		receivedPoint = dict.ContainsKey("receivedPoint") ? Convert.ToInt32(dict["receivedPoint"]) : 0;
		
		// Entries look like "Name:packed," with the same trailing comma as OwnedPrimary.
		strArray = ((dict.ContainsKey("GunStats") ? dict["GunStats"] : "0") as string).Split(","[0]);
		for (int i = 0; i < strArray.Length - 1; i++)
		for (int j = 0; j < guns.Count; j++)
		{
			if ((Gun)guns[j] && strArray[i].IndexOf(((Gun)guns[j]).gameObject.name.Replace("(Clone)", String.Empty)) >= 0)
			{
				// Two decimal digits per level: 3020105 gives damage 5, zoom 1, magazine 2 and
				// stability 3.
				int levels = UnityBuiltins.parseInt(strArray[i].Split(":"[0])[1]);
				// The Scout always gets these fixed levels, whatever was saved for it.
				if (((Gun)guns[j]).gameObject.name == "Scout(Clone)")
				{
					((Gun)guns[j]).damageLevel = 10;
					((Gun)guns[j]).zoomLevel = 5;
					((Gun)guns[j]).magLevel = 5;
					((Gun)guns[j]).stabilityLevel = 5;
				}
				else
				{
					((Gun)guns[j]).damageLevel = levels % 100;
					((Gun)guns[j]).zoomLevel = Mathf.FloorToInt(levels % 10000 / 100);
					((Gun)guns[j]).magLevel = Mathf.FloorToInt(levels % 1000000 / 10000);
					((Gun)guns[j]).stabilityLevel = Mathf.FloorToInt(levels / 1000000);
				}
			}
			// This runs for every gun, and the last matching entry sets currentGunStats.
			if (strArray[i].IndexOf(primary) >= 0) currentGunStats = UnityBuiltins.parseInt(strArray[i].Split(":"[0])[1]);
		}
		// Item counts use two digits each: magnum, reflex, adrenaline. The default 30303 gives 3
		// of each.
		int itemCounter = dict.ContainsKey("Items") ? Convert.ToInt32(dict["Items"]) : 30303;
		magnum = itemCounter % 100;
		reflex = Mathf.FloorToInt(itemCounter % 10000 / 100);
		adrenaline = Mathf.FloorToInt(itemCounter % 1000000 / 10000);
		SettingData.sensitivity = dict.ContainsKey("Sensitivity") ? Convert.ToInt32(dict["Sensitivity"]) : 100;
		// One decimal digit per flag, with invertX in the ones place; a digit of 1 means on. The
		// default turns all five on.
		itemCounter = dict.ContainsKey("Settings") ? Convert.ToInt32(dict["Settings"]) : 111111;
		SettingData.invertX = itemCounter % 10 == 1;
		SettingData.invertY = Mathf.FloorToInt(itemCounter % 100 / 10) == 1;
		SettingData.gore = Mathf.FloorToInt(itemCounter % 1000 / 100) == 1;
		SettingData.sound = Mathf.FloorToInt(itemCounter % 10000 / 1000) == 1;
		SettingData.music = Mathf.FloorToInt(itemCounter % 100000 / 10000) == 1;
		// Achievements are read lowest bit first; 5 sets melonPopper and miseryLovesCompany.
		itemCounter = dict.ContainsKey("Achievements") ? Convert.ToInt32(dict["Achievements"]) : 0;
		Achievments.melonPopper = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.skullCracker = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.miseryLovesCompany = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.flushedDown = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.howThe = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.friendOrFoe = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.theSurgeon = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.thePerfectionist = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.chainReaction = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.itemUser = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.magnumFiesta = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.feelTheRush = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.tooMuchCaffeine = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.bigZeroFGiven = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.letThemIn = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.noOneLeftBehind = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.itsGettingTightHere = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.massDriver = itemCounter % 2 == 1; itemCounter = itemCounter >> 1;
		Achievments.theMan = itemCounter % 2 == 1;
		if (callback != null) callback.Call(new object[0]);
	}
	
	public static void Save(ICallable callback)
	{
		Save(callback, true);
	}
	
	public static void Save(ICallable callback, bool saveGunStats)
	{
		// The trailing comma after each name matches the skip-last loop in Load.
		string ownedPrimaryStr = String.Empty;
		if (ownedPrimary != null)
		for (int i = 0; i < ownedPrimary.Count; i++)
		ownedPrimaryStr += ownedPrimary[i] + ",";
		dict["OwnedPrimary"] = ownedPrimaryStr;
		dict["SurvivorSaved"] = totalSurvivorSaved;
		dict["zKilled"] = zombieKilledTotal;
		dict["headShots"] = headShotTotal;
		dict["shotsFired"] = shotsFired;
		dict["shotsHit"] = shotsHit;
		dict["itemUsed"] = itemsUsedTotal;
		dict["survivorShot"] = survivorsShot;
		string gunStatsStr = String.Empty;
		int gunStatsDetail = 0;
		if (guns != null)
		{
			// When saveGunStats is false, GunStats keeps whatever value the dictionary already
			// had.
			if (saveGunStats)
			for (int i = 0; i < guns.Count; i++)
			{
				if ((Gun)guns[i])
				{
					gunStatsDetail = ((Gun)guns[i]).damageLevel;
					gunStatsDetail += ((Gun)guns[i]).zoomLevel * 100;
					gunStatsDetail += ((Gun)guns[i]).magLevel * 10000;
					gunStatsDetail += ((Gun)guns[i]).stabilityLevel * 1000000;
					gunStatsStr += ((Gun)guns[i]).gameObject.name.Replace("(Clone)", String.Empty) + ":" + gunStatsDetail + ",";
				}
				// Written on each pass, so after the loop it holds every gun; with no guns the key
				// is left as it was.
				dict["GunStats"] = gunStatsStr;
			}
		}
		dict["Primary"] = primary;
		dict["Cash"] = cash;
		dict["Level"] = level;
		dict["receivedPoint"] = receivedPoint;
		// gunStatsDetail is reused as scratch space for the settings, items and achievement packs.
		gunStatsDetail = 0;
		if (SettingData.invertX) gunStatsDetail ++;
		if (SettingData.invertY) gunStatsDetail += 10;
		if (SettingData.gore) gunStatsDetail += 100;
		if (SettingData.sound) gunStatsDetail += 1000;
		if (SettingData.music) gunStatsDetail += 10000;
		dict["Settings"] = gunStatsDetail;
		dict["Sensitivity"] = SettingData.sensitivity;
		// Each count must stay within 0–99, or it spills into the next digit pair when loaded.
		gunStatsDetail = magnum + (100 * reflex) + (10000 * adrenaline);
		dict["Items"] = gunStatsDetail;
		gunStatsDetail = 0;
		if (Achievments.melonPopper) gunStatsDetail ++;
		if (Achievments.skullCracker) gunStatsDetail += 2;
		if (Achievments.miseryLovesCompany) gunStatsDetail += 4;
		if (Achievments.flushedDown) gunStatsDetail += 8;
		if (Achievments.howThe) gunStatsDetail += 16;
		if (Achievments.friendOrFoe) gunStatsDetail += 32;
		if (Achievments.theSurgeon) gunStatsDetail += 64;
		if (Achievments.thePerfectionist) gunStatsDetail += 128;
		if (Achievments.chainReaction) gunStatsDetail += 256;
		if (Achievments.itemUser) gunStatsDetail += 512;
		if (Achievments.magnumFiesta) gunStatsDetail += 1024;
		if (Achievments.feelTheRush) gunStatsDetail += 2048;
		if (Achievments.tooMuchCaffeine) gunStatsDetail += 4096;
		if (Achievments.bigZeroFGiven) gunStatsDetail += 8192;
		if (Achievments.letThemIn) gunStatsDetail += 16384;
		if (Achievments.noOneLeftBehind) gunStatsDetail += 32768;
		if (Achievments.itsGettingTightHere) gunStatsDetail += 65536;
		if (Achievments.massDriver) gunStatsDetail += 131072;
		if (Achievments.theMan)
		gunStatsDetail += 262144;
		// Bits 0 to 18 follow the same order that Load reads them in.
		dict["Achievements"] = gunStatsDetail;
		print(MiniJSON.Json.Serialize(dict));
		// Only guests persist locally; for other players the serialized JSON reaches the callback
		// alone.
		if (Connection.isGuest)PlayerPrefs.SetString("dat", MiniJSON.Json.Serialize(dict));
		if (callback != null) callback.Call(new object[] { MiniJSON.Json.Serialize(dict) });
	}
}
