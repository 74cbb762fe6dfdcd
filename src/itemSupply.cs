/*
 * Lists the three supplies that the supplies screen sells and counts.
 */
using UnityEngine;
using System;

[Serializable]
public enum itemSupply {
	magnum, reflex, adrenaline
}
