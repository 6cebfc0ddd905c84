// The start: loads the scene on the stand-in engine, runs frames and turns the player's commands (standard input) into calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public static class Program {
	public static int Main(string[] args) {
		string prefs = null;
		int seed = 2, eventArea = -1;
		for (int a = 0; a + 1 < args.Length; a++) {
			if (args[a] == "--prefs") prefs = args[++a];
			else if (args[a] == "--seed") seed = int.Parse(args[++a]);
			else if (args[a] == "--event") eventArea = int.Parse(args[++a]);
		}
		SceneBuilder.Load(seed, prefs, eventArea);
		Engine.Step(Engine.FrameTime);
		Console.WriteLine("Jump Squad is running. Commands: click <button name>, call <Component> <Method> [args], type <text>, press, release, tap, wait <seconds>, show, prefs [prefix], quit");
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			try { Console.Write(Command(line)); } catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		return 0;
	}

	// One command; returns what it prints.
	public static string Command(string line) {
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0]) {
			case "click": return Click(line.Trim().Substring(5).Trim());
			case "call": Call(w[1], w[2], w.Skip(3).ToArray()); Engine.Step(Engine.FrameTime); return "";
			case "press": Press(); Engine.Step(Engine.FrameTime); return "";
			case "release": Release(); Engine.Step(Engine.FrameTime); return "";
			case "tap": Press(); Input.mouseDown = true; Engine.Step(Engine.FrameTime); Release(); Engine.Step(Engine.FrameTime); return "";
			case "type": return TypeText(line.Trim().Length > 5 ? line.Trim().Substring(5) : "");
			case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
			case "show": return Show();
			case "prefs": return string.Concat(PlayerPrefs.All.Where(kv => w.Length < 2 || kv.Key.StartsWith(w[1])).Select(kv => kv.Key + " = " + kv.Value + "\n"));
			default: return "unknown command: " + w[0] + "\n";
		}
	}

	// A button press: the public method of the first such component in the scene, arguments converted to its parameter types.
	public static object Call(string component, string method, params string[] args) {
		Component target = GameObject.All.SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == component && c != null)
			.OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
		if (target == null) throw new ArgumentException("no " + component + " in the scene");
		MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
		if (m == null) throw new ArgumentException(component + " has no public " + method + " taking " + args.Length + " arguments");
		object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
		return m.Invoke(target, values);
	}

	// A tap on a button, as in the game: the first of that name that is shown, pressed only when not covered by an open popup
	// and interactable; then one frame.
	public static string Click(string name) {
		Button b = GameObject.All.SelectMany(g => g.GetComponents<Button>()).Where(x => x.name == name).OrderBy(x => Shown(x) ? (x.interactable ? 0 : 1) : 2).FirstOrDefault();
		string why = b == null ? "no such button" : !Shown(b) ? "not shown" : Covered(b) ? "covered" : !b.interactable ? "not interactable" : null;
		if (why != null) return name + ": " + why + "\n";
		b.onClick.Invoke();
		Engine.Step(Engine.FrameTime);
		return "";
	}

	// Typing into the first enabled input field, then ending the edit (as leaving the field does).
	static string TypeText(string text) {
		InputField f = Components<InputField>().First(x => x.enabled);
		f.text = text;
		f.onEndEdit.Invoke(text);
		return "";
	}

	// Shown: active and enabled, its image not see-through, on an enabled canvas.
	static bool Shown(Button b) { return b.enabled && (b.image == null || b.image.color.a > 0) && OnScreen(b); }

	static bool OnScreen(Component c) {
		Transform t = c.transform;
		while (t != null && t.GetComponent<Canvas>() == null) t = t.parent;
		return c.gameObject.activeInHierarchy && (t == null || t.GetComponent<Canvas>().enabled);
	}

	// Covered: an open popup's full-screen cover takes the tap, unless the button is on that popup.
	static bool Covered(Button b) {
		return SceneBuilder.covers.Any(c => OnScreen(c) && !Under(b.transform, c.transform.parent));
	}

	static bool Under(Transform t, Transform parent) { return t != null && (t == parent || Under(t.parent, parent)); }

	static object Convert(string s, Type t) {
		if (t == typeof(string)) return s.Replace('_', ' ');
		if (t == typeof(bool)) return bool.Parse(s);
		if (t.IsEnum) return Enum.Parse(t, s);
		if (t.IsPrimitive) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		return null;
	}

	public static void Press() {
		Input.mouseHeld = true;
		Input.touches.Clear();
		Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2, Screen.height / 2) });
		foreach (InputReceiver r in Components<InputReceiver>()) r.OnPointerDown(new PointerEventData());
	}

	public static void Release() {
		Input.mouseHeld = false;
		Input.touches.Clear();
		foreach (InputReceiver r in Components<InputReceiver>()) r.OnPointerUp(new PointerEventData());
	}

	static T[] Components<T>() { return GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

	// The screen as text: the enabled canvases with what they show, then what the stand-ins reported since the last show.
	public static string Show() {
		List<string> lines = new List<string>();
		foreach (Canvas c in Components<Canvas>().Where(c => c.enabled)) {
			lines.Add("[" + c.name + "]");
			Describe(c.transform, lines, "  ");
		}
		lines.AddRange(Engine.Reports.Select(r => "> " + r));
		Engine.Reports.Clear();
		return string.Concat(lines.Select(l => l + "\n"));
	}

	static void Describe(Transform t, List<string> lines, string indent) {
		foreach (Transform child in t) {
			GameObject go = child.gameObject;
			if (!go.activeInHierarchy || go.GetComponent<Canvas>() != null) continue;
			List<string> parts = new List<string>();
			Button b = go.GetComponent<Button>();
			if (b != null && b.enabled && (b.image == null || b.image.color.a > 0)) parts.Add("button" + (b.interactable ? "" : " (not interactable)"));
			TMP_Text text = go.GetComponent<TMP_Text>();
			if (text != null && text.enabled && text.color.a > 0 && text.text != "") parts.Add("\"" + text.text.Replace("\n", " ") + "\"");
			Image img = go.GetComponent<Image>();
			if (img != null && img.enabled && img.color.a > 0 && img.sprite != null && b == null) parts.Add("image " + img.sprite.name);
			Slider s = go.GetComponent<Slider>();
			if (s != null) parts.Add("slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture));
			if (parts.Count > 0) lines.Add(indent + go.name + ": " + string.Join(", ", parts));
			Describe(child, lines, indent + "  ");
		}
	}
}
