using UnityEngine;

/// <summary>
/// Unlocked state of each achievement, one flag per AchievementIDs name. PlayerData packs the flags
/// into its save.
/// </summary>
[System.Serializable]
public class Achievments : MonoBehaviour {
	public static bool melonPopper;
	public static bool skullCracker;
	public static bool miseryLovesCompany;
	public static bool flushedDown;
	public static bool howThe;
	public static bool friendOrFoe;
	public static bool theSurgeon;
	public static bool thePerfectionist;
	public static bool chainReaction;
	public static bool itemUser;
	public static bool magnumFiesta;
	public static bool feelTheRush;
	public static bool tooMuchCaffeine;
	public static bool bigZeroFGiven;
	public static bool letThemIn;
	public static bool noOneLeftBehind;
	public static bool itsGettingTightHere;
	public static bool massDriver;
	public static bool theMan;
	
	/// <summary>
	/// Locked and unlocked images, index 0 to 18 in AchievementIDs order; MainMenu.Start fills them.
	/// </summary>
	public static System.Collections.ArrayList achvLocked;
	public static System.Collections.ArrayList achvUnlocked;
	
	/// <summary>
	/// Unlocks the named achievement: each flag above has the same name as its id.
	/// </summary>
	public static void CheckAchievement (AchievementIDs id) {
		typeof(Achievments).GetField(id.ToString()).SetValue(null, true);
	}
}
