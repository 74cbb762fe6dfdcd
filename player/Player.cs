// The start: does Unity's part for the game's scripts. It builds the scenes (Scenes.cs), starts at
// "Splash" and runs the engine stand-in's frame loop on commands typed on standard input.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player {
	/// <summary>Frames run after each command: 0.5 s of game time, past the scripts' 0.2 s transitions.</summary>
	const int settleFrames = 25;
	/// <summary>
	/// The pointer for every frame, in screen pixels. It starts at the screen centre and stays
	/// where the last click or drag left it, so later type and key commands run with the pointer
	/// still there.
	/// </summary>
	static Vector3 mouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);

	const string usage = "commands: click NAME | drag DX | type TEXT | key escape|backspace|return | wait SECONDS | show [NAME] | quit";

	static int Main() {
		Start();
		Console.WriteLine(usage);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) Execute(line);
		return 0;
	}

	public static void Start() {
		Scenes.Register();
		Engine.quit = false;
		Engine.LoadLevel("Splash");
	}

	/// <summary>Runs one typed command, then frames enough for the scripts' transitions.</summary>
	public static void Execute(string line) {
		// The line splits into at most two parts, so the argument keeps its inner spaces: "type
		// hello world" gives "hello world". A blank line leaves words[0] empty, which falls
		// through to the usage text.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "click": {
			GameObject go = GameObject.Find(arg);
			if (!go) { Console.WriteLine("no active object " + arg); return; }
			GUITexture t = go.GetComponent<GUITexture>();
			// Without a GUITexture, the object's position is read as shares of the screen, with an
			// empty rectangle, so the pointer lands on that point: (0.5, 0.25) on an 800 by 600
			// screen gives (400, 150).
			Rect r = t ? t.screenRect : new Rect(go.transform.position.x * Screen.width, go.transform.position.y * Screen.height, 0, 0);
			mouse = new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0);
			// One frame with the button held, then one with it released, so scripts that act on
			// the release, such as Customization's GetMouseButtonUp check, see a whole click.
			Frame(true);
			Frame(false);
			break;
		}
		case "drag": {
			float dx;
			if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dx)) { Console.WriteLine(usage); return; }
			// The drag starts at the screen centre, not at the last pointer position. Eleven held
			// frames move it in tenths: dx 200 steps 20 pixels a frame to the centre plus 200,
			// where the pointer stays after the release frame.
			Vector3 start = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			for (int i = 0; i <= 10; i++) {
				mouse = start + new Vector3(dx * i / 10, 0, 0);
				Frame(true);
			}
			Frame(false);
			break;
		}
		case "type": Frame(false, arg); break;
		case "key": {
			KeyCode key;
			if (!Enum.TryParse(arg, true, out key) || key == KeyCode.None) { Console.WriteLine(usage); return; }
			// Backspace and return also arrive as "\b" and "\n" in the typed text, so code that
			// reads the typed string sees them as well as the key; other keys type nothing.
			Frame(false, key == KeyCode.Backspace ? "\b" : key == KeyCode.Return ? "\n" : "", key);
			break;
		}
		case "wait": {
			float seconds;
			if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine(usage); return; }
			// Frames run while i < seconds / Time.step, so the count rounds up: if the step were
			// 0.25 s, 1 s would give 4 frames and 1.1 s would give 5. A zero or negative wait runs
			// none, and no settle frames follow.
			for (int i = 0; i < seconds / Time.step && !Engine.quit; i++) Frame(false);
			return;
		}
		case "show": if (arg == "") Show(); else Show(arg); return;
		case "quit": Application.Quit(); return;
		default: Console.WriteLine(usage); return;
		}
		// Only click, drag, type and key reach this point, so the transitions they start can
		// finish before the next command is read.
		for (int i = 0; i < settleFrames && !Engine.quit; i++) Frame(false);
	}

	/// <summary>
	/// Input is set first so that the scripts running inside Engine.Frame read this frame's
	/// pointer, button, text and keys.
	/// </summary>
	static void Frame(bool held, string typed = "", params KeyCode[] keys) {
		Input.SetFrame(mouse, held, typed, keys);
		Engine.Frame();
	}

	static string PathOf(GameObject go) {
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	static string Name(UnityEngine.Object o) { return o ? o.name : "none"; }

	/// <summary>The scene, and every active text, texture, material and sound being played.</summary>
	static void Show() {
		Console.WriteLine("scene " + Engine.loadedLevel);
		foreach (GameObject go in Engine.sceneObjects.Where(o => o.activeInHierarchy).ToArray())
			foreach (Component c in go.GetComponents(typeof(Component))) {
				string path = PathOf(go);
				if (c is GUIText) Console.WriteLine("text     " + path + ": \"" + ((GUIText)c).text.Replace("\n", "\\n") + "\"");
				else if (c is TextMesh) Console.WriteLine("text     " + path + ": \"" + ((TextMesh)c).text + "\"");
				else if (c is GUITexture && ((GUITexture)c).enabled) Console.WriteLine("texture  " + path + ": " + Name(((GUITexture)c).texture) + " alpha " + ((GUITexture)c).color.a.ToString("0.00"));
				else if (c is Renderer) ShowMaterial(path, ((Renderer)c).material);
				else if (c is Projector) ShowMaterial(path, ((Projector)c).material);
				else if (c is AudioSource) {
					AudioSource a = (AudioSource)c;
					if (a.isPlaying) Console.WriteLine("sound    " + path + ": " + Name(a.clip) + " playing");
					if (a.oneShots > 0) Console.WriteLine("sound    " + path + ": " + Name(a.lastOneShot) + " played " + a.oneShots + " time(s)");
				}
			}
	}

	static void ShowMaterial(string path, Material m) { Console.WriteLine("material " + path + ": " + Describe(m)); }

	static string Describe(Material m) {
		return Name(m) + " texture " + Name(m.mainTexture) + " offset " + m.mainTextureOffset + " color " + m.color
			+ (m.GetMatrix("_MyProjector").m33 != 0 ? "\n  _MyProjector\n" + m.GetMatrix("_MyProjector") : "");
	}

	/// <summary>One object, active or not: its transform and its components' fields.</summary>
	static void Show(string name) {
		string[] names = name.Trim('/').Split('/');
		// The name is matched against the end of each object's path, inactive objects included:
		// "startBtn" matches ".../mainScreen/startBtn", and more parts narrow the search. The
		// first match in Engine.sceneObjects wins, so a repeated name such as "backBtn" needs a
		// parent part, as in "mainButtons/backBtn".
		GameObject go = Engine.sceneObjects.FirstOrDefault(o => PathOf(o).Split('/').Reverse().Take(names.Length).Reverse().SequenceEqual(names));
		if (!go) { Console.WriteLine("no object " + name); return; }
		Transform t = go.transform;
		Console.WriteLine(PathOf(go) + (go.activeInHierarchy ? " (active)" : " (inactive)"));
		Console.WriteLine("  position " + t.position + " eulerAngles " + t.eulerAngles + " localScale " + t.localScale);
		foreach (Component c in go.GetComponents(typeof(Component))) {
			if (c is Transform) continue;
			Console.WriteLine("  " + c.GetType().Name);
			// The walk goes from the component's own type up to, but not including, Component or
			// MonoBehaviour. DeclaredOnly makes each level list just its own members, so none
			// appear twice.
			for (Type type = c.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType) {
				// A type from outside the engine's assembly counts as a script and has its private
				// fields listed too; engine types show public fields only, and every type shows
				// public properties only.
				bool script = type.Assembly != typeof(Component).Assembly;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | (script ? BindingFlags.NonPublic : 0)))
					Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					Console.WriteLine("    " + p.Name + " = " + Format(p.GetValue(c)));
			}
		}
	}

	/// <summary>
	/// Material is tested before the general Object case so it prints in full rather than by name,
	/// and string is tested before IEnumerable because a string is itself enumerable; a collection
	/// formats each element through this method.
	/// </summary>
	static string Format(object value) {
		if (value == null) return "null";
		if (value is Material) return Describe((Material)value);
		if (value is UnityEngine.Object) return Name((UnityEngine.Object)value);
		if (value is string) return "\"" + ((string)value).Replace("\n", "\\n") + "\"";
		if (value is Delegate) return ((Delegate)value).Method.Name;
		if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
		return value.ToString();
	}
}
