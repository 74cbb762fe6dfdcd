/*
 * Holds a static five-entry int table that Unity does not serialize.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponDB : MonoBehaviour {
	[System.NonSerialized]
	public static int[] M24_damage = new int[5] {1,2,3,4,5};
	public virtual void Main () {}
}
