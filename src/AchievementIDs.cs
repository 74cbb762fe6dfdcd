/*
 * Enumerates achievement identifiers, serializable for Unity.
 */
using UnityEngine;
using System;


[Serializable]
public enum AchievementIDs {
	melonPopper,
	skullCracker,
	miseryLovesCompany,
	flushedDown,
	howThe,
	friendOrFoe,
	theSurgeon,
	thePerfectionist,
	chainReaction,
	itemUser,
	magnumFiesta,
	feelTheRush,
	tooMuchCaffeine,
	bigZeroFGiven,
	letThemIn,
	noOneLeftBehind,
	itsGettingTightHere,
	massDriver,
	theMan,
	/// <summary>
	/// Being last, maxValue equals the count of entries before it, 19.
	/// </summary>
	maxValue,
}
