// Stand-in for UnityScript.Lang, the UnityScript runtime that Unity 4 ships: only the members the
// converted scripts call.
using System.Globalization;

namespace UnityScript.Lang {
	/// <summary>UnityScript's dynamic array, with its lower-case length.</summary>
	public class Array : System.Collections.ArrayList {
		public int length { get { return Count; } }
	}

	public static class UnityBuiltins {
		/// <summary>UnityScript's parseInt of a string.</summary>
		public static int parseInt(string value) {
			return int.Parse(value, CultureInfo.InvariantCulture);
		}
	}
}
