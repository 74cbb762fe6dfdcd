/*
 * Names the shop screens that the shop manager switches between.
 */
using UnityEngine;
using System;

[Serializable]
public enum ShopStatus {
	shopMenu, weaponSelect, customize, supplies, moreCash, mainMenu, credits, settings, highScore, notification
}
