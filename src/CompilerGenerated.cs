using System;

/// <summary>
/// The Boo compiler's callable adapters that the converted scripts construct: each wraps a handler
/// as an ICallable on top of CallableAction.
/// </summary>
public static class CompilerGenerated {
	/// <summary>A status handler, called with Time.deltaTime in args[0].</summary>
	public class FloatCallable : CallableAction {
		public FloatCallable(Action<float> handler) : base(args => { handler(Convert.ToSingle(args[0])); return null; }) {}
	}

	/// <summary>A callback handed a string (saved JSON or a server reply) in args[0].</summary>
	public class StringCallable : CallableAction {
		public StringCallable(Action<string> handler) : base(args => { handler(args[0] as string); return null; }) {}
	}

	/// <summary>A callback with no arguments.</summary>
	public class VoidCallable : CallableAction {
		public VoidCallable(Action handler) : base(args => { handler(); return null; }) {}
	}
}
