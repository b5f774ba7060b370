// Host: does the engine's part for one player. Loads a scene, then reads commands one a line from standard input
// (see README: scene, frames, wait, set, click, show, pref, server, quit); one frame runs after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Types that set treats as holding a value: UILabel takes the text through its text member, the
/// others through value, and isA also matches their subclasses.
/// </summary>
static class Program
{
	static readonly string[] valueTypes = { "UIInput", "UILabel", "UIToggle", "UISlider", "UIPopupList" };
	/// <summary>
	/// Each pair is a type name and the member that show prints for it; a component prints only the
	/// first pair it matches, so the order decides between a type and its base type.
	/// </summary>
	static readonly string[][] shown = { new[] { "UILabel", "text" }, new[] { "UIInput", "value" }, new[] { "UIToggle", "value" },
		new[] { "UISlider", "value" }, new[] { "UIPopupList", "value" }, new[] { "UISprite", "spriteName" } };

	static void Main(string[] args)
	{
		if (args.Length > 0) run(() => SceneRuntime.loadScene(args[0]));
		frame();
		// As at an application's start, the first scene gets the focus.
		SceneRuntime.applicationFocus(true);
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = stripComment(line).Trim();
			if (line.Length == 0) continue;
			Console.WriteLine("> " + line);
			// At most two parts: the command word and the rest, so "set A.b hello world" gives
			// "set" and "A.b hello world".
			string[] w = line.Split(' ', 2);
			// If execute throws, the error is reported and oneFrame stays true, so one frame still
			// runs.
			bool oneFrame = true;
			try { oneFrame = execute(w[0], w.Length > 1 ? w[1].Trim() : ""); } catch (Exception e) { SceneRuntime.report(e); }
			if (oneFrame) frame();
		}
		quit();
	}

	// Returns whether one frame should follow.
	static bool execute(string command, string rest)
	{
		switch (command) {
			case "scene": SceneRuntime.loadScene(rest); break;
			// Runs the frames itself and returns false, so no extra frame follows; "frames 0" or a
			// negative count runs none.
			case "frames": for (int i = int.Parse(rest); i > 0; i--) frame(); return false;
			// Seconds become frames at 30 a second, rounded up, and the 1e-3 keeps a float error
			// just above a whole count from adding a frame: "wait 0.5" gives 15 frames and "wait
			// 0.01" gives 1.
			case "wait": for (int i = (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) * 30 - 1e-3); i > 0; i--) frame(); return false;
			case "set": set(rest); break;
			case "click": click(rest); break;
			case "show": foreach (GameObject go in SceneRuntime.rootObjects()) show(go, ""); break;
			case "pref": { string[] kv = rest.Split(' ', 2); PlayerPrefs.SetString(kv[0], kv.Length > 1 ? kv[1] : ""); break; }
			case "server": server(rest); break;
			case "quit": quit(); break;
			default: Console.WriteLine("[Host] unknown command: " + command); return false;
		}
		return true;
	}

	static string shownScene;

	static void frame()
	{
		SceneRuntime.runFrame();
		if (shownScene != SceneRuntime.activeScene) Console.WriteLine("[Host] scene " + (shownScene = SceneRuntime.activeScene));
		// Checked after every frame, so a quit requested by scene code ends the process right
		// after that frame.
		if (SceneRuntime.quitRequested) quit();
	}

	static void quit()
	{
		SceneRuntime.quit();
		Console.Out.Flush();
		Environment.Exit(0);
	}

	static void run(Action a)
	{
		try { a(); } catch (Exception e) { SceneRuntime.report(e); }
	}

	// "#" starts a comment unless it is inside quotes or JSON brackets.
	static string stripComment(string line)
	{
		// Depth counts brackets outside quotes, and a '#' only counts at depth 0 or less, outside
		// quotes, at the line's start or after whitespace: click A.f {"a":"#"} # note keeps the
		// JSON and drops " # note", and a#b stays whole.
		int depth = 0;
		bool quoted = false;
		for (int i = 0; i < line.Length; i++) {
			char c = line[i];
			if (c == '"') quoted = !quoted;
			else if (!quoted && (c == '{' || c == '[')) depth++;
			else if (!quoted && (c == '}' || c == ']')) depth--;
			else if (c == '#' && !quoted && depth <= 0 && (i == 0 || char.IsWhiteSpace(line[i - 1]))) return line.Substring(0, i);
		}
		return line;
	}

	static Component root(string name)
	{
		Component c = SceneRuntime.findComponent(name);
		if (c == null) throw new ArgumentException("no component " + name + " in scene " + SceneRuntime.activeScene);
		return c;
	}

	/// <summary>
	/// Resolves one path step: on a GameObject, a component whose exact type name matches comes
	/// first, then a child found by Transform.Find; failing those, or for any other target, a
	/// public instance field and then a property, whose value may be null.
	/// </summary>
	static object member(object target, string name)
	{
		if (target is GameObject go) {
			Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == name);
			if (c != null) return c;
			Transform t = go.transform.Find(name);
			if (t != null) return t.gameObject;
		}
		Type type = target.GetType();
		FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
		if (f != null) return f.GetValue(target);
		PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
		if (p != null) return p.GetValue(target);
		throw new ArgumentException(type.Name + " has no member " + name);
	}

	// set <Component>.<field>[.<field>…] <text>
	static void set(string rest)
	{
		string[] w = rest.Split(' ', 2);
		string text = w.Length > 1 ? w[1] : "";
		// Only a pair of surrounding double quotes is removed, so "a b" sets a b, while text that
		// is a single quote character stays as it is.
		if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
		string[] path = w[0].Split('.');
		object target = root(path[0]);
		// Every step but the last must give a non-null object; the last is read by member below,
		// or the root itself is the value when the path has one part.
		for (int i = 1; i < path.Length - 1; i++) target = member(target, path[i]) ?? throw new NullReferenceException(path[i] + " is null");
		string last = path[path.Length - 1];
		object value = path.Length > 1 ? member(target, last) : target;
		if (value is GameObject go) {
			Component c = null;
			// A GameObject stands for its first component in valueTypes order; when it has none, a
			// UILabel is added so the text has a place to go.
			foreach (string n in valueTypes) if ((c = go.GetComponents<Component>().FirstOrDefault(x => isA(x, n))) != null) break;
			value = c ?? go.AddComponent(SceneRuntime.findType("UILabel"));
		}
		// For example, "set Form.Name Bob", where Name is a child holding a UIInput, sets that
		// UIInput's value to "Bob".
		if (value is Component comp && valueTypes.Any(n => isA(comp, n))) {
			assign(value, isA(comp, "UILabel") ? "text" : "value", text);
			return;
		}
		if (path.Length > 1) assign(target, last, text);
		else throw new ArgumentException(w[0] + " is not a value");
	}

	static bool isA(object o, string typeName)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true;
		return false;
	}

	static void assign(object target, string name, string text)
	{
		Type type = target.GetType();
		FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
		PropertyInfo p = f == null ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
		if (f == null && p == null) throw new ArgumentException(type.Name + " has no member " + name);
		object v = convert(text, f != null ? f.FieldType : p.PropertyType);
		if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
	}

	static object convert(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type.IsEnum) return Enum.Parse(type, text, true);
		// Other types parse with the invariant culture, so "1.5" reads the same on every machine;
		// text that does not parse throws, and Main reports it.
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	// click <Component>.<method> [args…]
	static void click(string rest)
	{
		// Words split at spaces; a word in double quotes keeps its spaces ("" is the empty string).
		string[] w = System.Text.RegularExpressions.Regex.Matches(rest, "\"([^\"]*)\"|\\S+")
			.Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Value).ToArray();
		// The method name is what follows the last dot of the first word; the part before it is
		// the path from the root component.
		int dot = w[0].LastIndexOf('.');
		string[] path = w[0].Substring(0, dot).Split('.');
		object target = root(path[0]);
		for (int i = 1; i < path.Length; i++) target = member(target, path[i]);
		string name = w[0].Substring(dot + 1);
		string[] args = w.Skip(1).ToArray();
		MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
		if (m == null) throw new ArgumentException(target.GetType().Name + " has no public method " + name + " with " + args.Length + " argument(s)");
		ParameterInfo[] ps = m.GetParameters();
		object r = m.Invoke(target, ps.Select((p, i) => convert(args[i], p.ParameterType)).ToArray());
		// A returned IEnumerator is run as a coroutine, but only when the target is a
		// MonoBehaviour.
		if (r is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
	}

	static void show(GameObject go, string indent)
	{
		if (!go.activeSelf) return;
		string line = indent + go.name;
		foreach (Component c in go.GetComponents<Component>())
			foreach (string[] s in shown)
				if (isA(c, s[0])) {
					Type t = c.GetType();
					// The field is tried first, then the property; a missing member or a null
					// value prints as "".
					object v = (object)t.GetField(s[1])?.GetValue(c) ?? t.GetProperty(s[1])?.GetValue(c);
					line += "  " + s[0] + "=\"" + v + "\"";
					break;
				}
		Console.WriteLine(line);
		foreach (UITextList list in go.GetComponents<UITextList>()) foreach (string l in list.lines) Console.WriteLine(indent + "  | " + l);
		for (int i = 0; i < go.transform.childCount; i++) show(go.transform.GetChild(i).gameObject, indent + "  ");
	}

	static void server(string rest)
	{
		Console.WriteLine(Sfs2X.Server.ServerConsole.execute(rest));
	}
}
