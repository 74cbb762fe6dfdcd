// Stand-in for Boo.Lang, the Boo language runtime that Unity 4 ships: only the members the
// converted scripts call (ICallable and two RuntimeServices helpers).
using System;

namespace Boo.Lang {
	/// <summary>A Boo callable: anything that can be called with an argument array.</summary>
	public interface ICallable {
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>Boo's ==: equal references, or equal values when neither side is null.</summary>
		public static bool EqualityOperator(object lhs, object rhs) {
			if (ReferenceEquals(lhs, rhs)) return true;
			if (lhs == null || rhs == null) return false;
			return lhs.Equals(rhs);
		}

		/// <summary>Converts a value to the given type, as Boo's implicit casts do.</summary>
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType == typeof(string)) return value.ToString();
			return Convert.ChangeType(value, toType);
		}
	}
}
