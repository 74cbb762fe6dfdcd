/*
 * Holds game-wide option flags and mouse sensitivity as static fields, so every script reads and
 * writes the same values through the class instead of through a component instance.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class SettingData : MonoBehaviour
{
    [NonSerialized]
    public static bool invertX = true;

    [NonSerialized]
    public static bool invertY = true;

    [NonSerialized]
    public static bool sound = true;

    [NonSerialized]
    public static bool music = true;

    [NonSerialized]
    public static bool gore = true;

    [NonSerialized]
    public static int sensitivity = 100;
}
