// Engine stand-in: the runtime that does the engine's part. Scenes are built from root components (SceneTable),
// messages are sent by reflection, frames are run on demand (by the host or a test).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class SceneRuntime
	{
		public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]> {
			{ "accountTester", new[] { "AccountTester" } },
			{ "roomList", new[] { "RoomList" } },
			{ "profileTester", new[] { "ProfileTester" } },
			{ "gamePlay", new[] { "MainGameInterface", "MasterMenuController" } },
			{ "loading", new[] { "LoadingSceneUiController" } },
			{ "login", new[] { "LoginSceneUiController", "RegisterUiController" } },
			{ "mainMenu", new[] { "MainMenuSceneUiController", "MasterMenuController", "LobbyUiController", "CreateRoomUiController",
				"LuckySpinUiController", "EditProfileController", "GetProfileController", "GetStatisticController" } },
			{ "adminTool", new[] { "AdminTool" } },
			{ "financialTester", new[] { "FinancialTester", "Purchaser" } },
			{ "pokerTester", new[] { "PokerTester" } },
			{ "testHrc", new[] { "TestHrc" } },
			{ "loadServerTool", new[] { "LoadServerTool" } },
		};

		internal static readonly List<GameObject> all = new List<GameObject>();
		private static readonly List<Component> roots = new List<Component>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static readonly Assembly stubs = typeof(GameObject).Assembly;
		internal static string pendingScene;
		private static int levelFrame;
		public static string activeScene = "";
		public static bool quitRequested;
		public static int exceptionCount;

		public static Assembly GameAssembly
		{
			get {
				Assembly a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == "Assembly-CSharp");
				try { return a ?? Assembly.Load("Assembly-CSharp"); } catch (IOException) { return null; }
			}
		}

		// A class by short or full name: the game assembly first, then every loaded assembly.
		public static Type findType(string name)
		{
			foreach (Assembly a in new[] { GameAssembly }.Where(x => x != null).Concat(AppDomain.CurrentDomain.GetAssemblies())) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in types) if (t.Name == name || t.FullName == name) return t;
			}
			return null;
		}

		public static void report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			exceptionCount++;
			Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message);
			if (Environment.GetEnvironmentVariable("ENGINE_STACKTRACE") != null) Console.WriteLine(e.StackTrace);
		}

		// Calls a message method (private too) if the behaviour's class has one; a returned IEnumerator becomes a coroutine.
		internal static void send(MonoBehaviour mb, string message, params object[] args)
		{
			Type type = mb.GetType();
			MethodInfo m;
			if (!methods.TryGetValue((type, message), out m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
				methods[(type, message)] = m;
			}
			if (m == null) return;
			try {
				object r = m.Invoke(mb, args.Length == 0 ? null : args);
				if (r is IEnumerator routine) mb.StartCoroutine(routine);
			} catch (Exception e) { report(e); }
		}

		private static IEnumerable<GameObject> subtree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (GameObject d in subtree(c.gameObject)) yield return d;
		}

		// Applies an activation or parent change and sends Awake/OnEnable/OnDisable to what it switched.
		internal static void changeActivation(GameObject go, Action change)
		{
			List<GameObject> before = subtree(go).Where(g => g.activeInHierarchy).ToList();
			change();
			if (!go.inScene) return;
			foreach (GameObject g in subtree(go).ToList()) {
				bool was = before.Contains(g), now = g.activeInHierarchy;
				if (was == now) continue;
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (now) wake(mb);
					else {
						if (mb.enabled) send(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}

		private static void wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; send(mb, "Awake"); }
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) send(mb, "OnEnable");
		}

		internal static Component addComponent(GameObject go, Type type, bool fill)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (fill) fillPlaceholders(c);
			if (go.inScene && go.activeInHierarchy && c is MonoBehaviour mb) wake(mb);
			return c;
		}

		// ---- placeholders: scene objects the engine would have wired ----

		// A game component that was only guessed onto a field's placeholder, or a scene root still on its own object, moves
		// here, where code says it lives.
		internal static Component addForPlaceholder(GameObject go, Type type)
		{
			if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return null;
			if (type.Assembly == stubs) return addComponent(go, type, true);
			Component guessed = go.cloned ? null : all.Where(g => !g.destroyed && g.standsFor != null && g != go && g.standsFor.GetType() == type)
				.Select(g => g.standsFor).Concat(roots.Where(r => !r.destroyed && r.GetType() == type && r.transform.parent == null)).FirstOrDefault();
			if (guessed == null) return startOnceRunning(addComponent(go, type, true));
			GameObject old = guessed.gameObject;
			old.standsFor = null;
			old.components.Remove(guessed);
			guessed.go = go;
			go.components.Add(guessed);
			foreach (Transform child in old.transform.children.ToArray()) child.SetParent(go.transform, false);
			destroyNow(old);
			return guessed;
		}

		// A behaviour that a placeholder adds once the scene runs stands for one the scene held from its load, which would have
		// started already: it starts at once.
		private static Component startOnceRunning(Component c)
		{
			if (Time.frameCount > levelFrame && c is MonoBehaviour mb && mb.isActiveAndEnabled) { mb.started = true; send(mb, "Start"); }
			return c;
		}

		// The behaviour of that class on the object or its nearest parent that has one.
		internal static MonoBehaviour nearest(Transform from, string className)
		{
			for (Transform t = from; t != null; t = t.parent) {
				MonoBehaviour mb = t.gameObject.components.OfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == className);
				if (mb != null) return mb;
			}
			return null;
		}

		// A prefab of the field's name in Resources stands in the scene as a copy of it.
		private static GameObject placeholder(string name, GameObject parent)
		{
			GameObject prefab = Resources.Load(name) as GameObject;
			GameObject p = prefab != null ? instantiate(prefab, null) as GameObject : new GameObject(name, parent.inScene);
			p.name = name;
			p.isPlaceholder = true;
			p.transform.SetParent(parent.transform, false);
			if (prefab != null) foreach (GameObject g in subtree(p).ToList()) foreach (Component c in g.components.ToArray()) fillPlaceholders(c);
			// A call (a tween's onFinished, a slider's onChange) wired to a behaviour outside the prefab goes to the nearest
			// parent that has one.
			foreach (Component comp in p.components)
				foreach (List<EventDelegate> calls in comp.GetType().GetFields().Select(f => f.GetValue(comp)).OfType<List<EventDelegate>>())
					for (int i = 0; i < calls.Count; i++) {
						EventDelegate d = calls[i];
						MonoBehaviour mb = d.targetClass == null ? null : nearest(parent.transform, d.targetClass);
						if (mb != null) calls[i] = new EventDelegate(mb, d.methodName);
					}
			return p;
		}

		// Fills the null public GameObject/component fields of a game component (stand-in classes keep theirs): with the scene's
		// own instance of a game class when there is one (a root first), else with a placeholder child named after the field.
		public static void fillPlaceholders(Component c)
		{
			if (c.GetType().Assembly == stubs) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type ft = f.FieldType;
				if ((object)f.GetValue(c) != null) continue;
				if (ft == typeof(GameObject)) f.SetValue(c, placeholder(f.Name, c.gameObject));
				else if (ft == typeof(Transform)) f.SetValue(c, placeholder(f.Name, c.gameObject).transform);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) {
					Component own = ft.Assembly == stubs ? null : roots.Concat(all.Where(g => !g.destroyed).SelectMany(g => g.components))
						.FirstOrDefault(x => ft.IsInstanceOfType(x) && !x.destroyed);
					if (own == null) {
						GameObject p = placeholder(f.Name, c.gameObject);
						own = p.components.FirstOrDefault(ft.IsInstanceOfType) ?? (p.standsFor = addComponent(p, ft, true));
					}
					f.SetValue(c, own);
				}
			}
		}

		// ---- scenes ----

		public static bool loadScene(string name)
		{
			string[] names;
			if (!SceneTable.TryGetValue(name, out names)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table");
				return false;
			}
			Type[] types = names.Select(findType).ToArray();
			for (int i = 0; i < types.Length; i++) if (types[i] == null) { Debug.LogError("Scene '" + name + "': no class " + names[i]); return false; }
			loadScene(name, types);
			return true;
		}

		public static void loadScene(string name, params Type[] rootTypes)
		{
			pendingScene = null;
			foreach (GameObject go in all.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) destroyNow(go);
			roots.Clear();
			activeScene = name;
			Time.timeSinceLevelLoad = 0f;
			levelFrame = Time.frameCount;
			List<GameObject> made = new List<GameObject>();
			foreach (Type t in rootTypes) {
				GameObject go = new GameObject(t.Name);
				go.active = false;
				go.isPlaceholder = true;
				roots.Add(addComponent(go, t, false));
				made.Add(go);
			}
			foreach (Component c in roots.ToList()) fillPlaceholders(c);
			// As in a loaded scene, a root that an earlier root's Awake switched off stays off.
			foreach (GameObject go in made) go.pendingActivation = true;
			foreach (GameObject go in made) if (go.pendingActivation) go.SetActive(true);
		}

		public static List<GameObject> rootObjects() { return all.Where(g => g.transform.parent == null && !g.destroyed).ToList(); }

		// A component of the scene by class name: a root component first, else any live one.
		public static Component findComponent(string className)
		{
			return roots.Where(c => !c.destroyed).Concat(all.SelectMany(g => g.components))
				.FirstOrDefault(c => c.GetType().Name == className || c.GetType().FullName == className);
		}

		// ---- frames ----

		private static List<MonoBehaviour> behaviours()
		{
			return all.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		public static void runFrame()
		{
			Time.frameCount++;
			Time.time = Time.frameCount / 30f;
			Time.timeSinceLevelLoad = (Time.frameCount - levelFrame) / 30f;
			List<MonoBehaviour> list = behaviours();
			foreach (MonoBehaviour mb in list)
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; send(mb, "Start"); }
			foreach (MonoBehaviour mb in list) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) send(mb, "Update");
			foreach (Animator a in all.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<Animator>().ToList())
				if (a.enabled && !a.destroyed) a.tick(Time.deltaTime);
			foreach (MonoBehaviour mb in list) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) send(mb, "LateUpdate");
			foreach (MonoBehaviour mb in behaviours())
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (!(c.waitingFor is WaitForEndOfFrame) && c.yieldFrame < Time.frameCount) step(mb, c);
			foreach (MonoBehaviour mb in behaviours())
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (c.waitingFor is WaitForEndOfFrame) { c.waitingFor = null; step(mb, c); }
			foreach (Object o in toDestroy.ToList()) destroyNow(o);
			toDestroy.Clear();
			string next = pendingScene;
			pendingScene = null;
			if (next != null) loadScene(next);
		}

		public static void runFrames(int n) { for (int i = 0; i < n; i++) runFrame(); }
		public static void runFor(float seconds) { runFrames((int)Math.Ceiling(seconds / Time.deltaTime - 1e-4)); }

		// Resumes a coroutine unless what it waits for still holds; nested routines run on its stack.
		internal static void step(MonoBehaviour mb, Coroutine c)
		{
			object w = c.waitingFor;
			if (c.done) return;
			if (w is WaitForSeconds && Time.time + 1e-4f < c.resumeAt) return;
			if (w is CustomYieldInstruction cy && cy.keepWaiting) return;
			if (w is Coroutine inner && !inner.done) return;
			try {
				while (c.stack.Count > 0) {
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext()) { c.stack.Pop(); continue; }
					w = top.Current;
					if (w is IEnumerator nested && !(w is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
					c.waitingFor = w;
					if (w is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
					c.yieldFrame = Time.frameCount;
					return;
				}
			} catch (Exception e) { report(e); }
			c.done = true;
			mb.coroutines.Remove(c);
		}

		// ---- instantiate and destroy ----

		internal static Object instantiate(Object original, Transform parent)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = copyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component from && !(from is Transform)) copyFields(from, (Component)p.Value, map);
			copy.transform.parentTr = parent;
			parent?.children.Add(copy.transform);
			foreach (GameObject g in subtree(copy)) { g.inScene = true; all.Add(g); }
			foreach (GameObject g in subtree(copy).ToList())
				if (g.activeInHierarchy) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) wake(mb);
			return map[original];
		}

		private static GameObject copyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, false);
			g.active = src.active;
			g.isPlaceholder = src.isPlaceholder;
			g.cloned = true;
			g.transform.localPosition = src.transform.localPosition;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) {
				// A placeholder that stands for a scene object of a game class is that one object: copies refer to it.
				if (child.gameObject.standsFor != null && child.gameObject.standsFor.GetType().Assembly != stubs) continue;
				GameObject cg = copyTree(child.gameObject, map);
				cg.transform.parentTr = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		// Field values are copied (delegates are not); references into the copied hierarchy (also inside arrays and
		// lists, and the targets of EventDelegates in lists) are remapped.
		private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				if (t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v = f.GetValue(from);
					if (v is Object o && map.TryGetValue(o, out Object m)) v = m;
					else if (v is Array a) {
						Array na = (Array)a.Clone();
						for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) na.SetValue(me, i);
						v = na;
					} else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
						IList nl = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in l)
							nl.Add(e is Object eo && map.TryGetValue(eo, out Object me) ? me
								: e is EventDelegate d && (object)d.target != null && map.TryGetValue(d.target, out Object mt) ? new EventDelegate((MonoBehaviour)mt, d.methodName) : e);
						v = nl;
					} else if (f.IsInitOnly && v != null && !f.FieldType.IsValueType) continue;
					f.SetValue(to, v);
				}
			}
		}

		internal static void destroyLater(Object obj) { if ((object)obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj); }

		private static void destroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go) {
				foreach (GameObject g in subtree(go).ToList()) {
					foreach (Component c in g.components.ToArray()) destroyComponent(c, false);
					g.destroyed = true;
					all.Remove(g);
				}
				go.transform.parentTr?.children.Remove(go.transform);
			} else if (obj is Component c && !(c is Transform)) destroyComponent(c, true);
			else obj.destroyed = true;
		}

		private static void destroyComponent(Component c, bool detach)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && c.gameObject.inScene) {
				if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) send(mb, "OnDisable");
				mb.StopAllCoroutines();
				if (mb.awoken) send(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (detach) c.gameObject.components.Remove(c);
		}

		// ---- application ----

		private static void broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours()) if (!mb.destroyed) send(mb, message, args);
		}

		public static void applicationFocus(bool focus) { broadcast("OnApplicationFocus", focus); }

		// OnApplicationQuit to every active behaviour (the host exits afterwards).
		public static void quit() { broadcast("OnApplicationQuit"); quitRequested = true; }

		// Fresh engine for tests: every object destroyed (kept ones too), PlayerPrefs cleared, time reset.
		public static void reset()
		{
			foreach (GameObject go in all.Where(g => g.transform.parent == null).ToList()) destroyNow(go);
			all.Clear();
			roots.Clear();
			toDestroy.Clear();
			pendingScene = null;
			activeScene = "";
			quitRequested = false;
			exceptionCount = 0;
			PlayerPrefs.DeleteAll();
			Time.frameCount = levelFrame = 0;
			Time.time = Time.timeSinceLevelLoad = 0f;
			Resources.cache.Clear();
			AudioSource.played.Clear();
			Handheld.vibrateCount = 0;
		}
	}
}
