// Server stand-in (game part): the user records and shop data from gameData.json, kept in memory per server instance,
// and the value conversions (JSON → records, SFSObject / SFSArray values, game class objects by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Server
{
	public class GameData
	{
		static GameData current;
		SfsServer server;
		public Dictionary<string, object> Data;
		public List<Dictionary<string, object>> Users = new List<Dictionary<string, object>>();
		public int GuestCount;
		public Dictionary<int, byte[]> Avatars = new Dictionary<int, byte[]>();
		// A dropped player's table and seat variables, by user name, until its next login or join.
		public Dictionary<string, KeyValuePair<ServerRoom, List<UserVariable>>> KeptSeats = new Dictionary<string, KeyValuePair<ServerRoom, List<UserVariable>>>();

		// The data of the current server; a fresh server (SfsServer.Reset) gets freshly loaded data (and the HTTP side its avatars).
		public static GameData Get()
		{
			SfsServer s = SfsServer.Instance;
			if (current == null || current.server != s) {
				GameData d = new GameData { server = s };
				d.Data = (Dictionary<string, object>)Plain(JsonDocument.Parse(File.ReadAllText(FindFile())).RootElement);
				foreach (object u in (List<object>)d.Data["users"]) {
					d.Users.Add(d.Fresh((Dictionary<string, object>)u));
				}
				current = d;
				HttpStandIn.useAvatars(d.Avatars);
			}
			return current;
		}

		static string FindFile()
		{
			string p = Path.Combine(AppContext.BaseDirectory, "Sfs2X", "Server", "gameData.json");
			if (File.Exists(p)) return p;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() }) {
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent) {
					p = Path.Combine(d.FullName, "stubs", "Sfs2X", "Server", "gameData.json");
					if (File.Exists(p)) return p;
				}
			}
			throw new FileNotFoundException("gameData.json");
		}

		public List<object> ListOf(string key)
		{
			return (List<object>)Data[key];
		}

		// A record: the defaults overlaid with the given values.
		public Dictionary<string, object> Fresh(Dictionary<string, object> values)
		{
			Dictionary<string, object> r = new Dictionary<string, object>((Dictionary<string, object>)Data["defaults"]);
			foreach (KeyValuePair<string, object> kv in values) r[kv.Key] = kv.Value;
			return r;
		}

		public Dictionary<string, object> FindUser(string key, object value)
		{
			return Users.FirstOrDefault(u => u.TryGetValue(key, out object v) && v != null && v.ToString() == value.ToString() && value.ToString() != "");
		}

		public Dictionary<string, object> NewUser(string name, string accountType)
		{
			Dictionary<string, object> r = Fresh(new Dictionary<string, object>());
			r["userId"] = Users.Count == 0 ? 1 : Users.Max(u => Convert.ToInt32(u["userId"])) + 1;
			r["username"] = name;
			r["displayName"] = name;
			r["accountType"] = accountType;
			Users.Add(r);
			return r;
		}

		// JSON → plain values: Dictionary<string, object>, List<object>, string, bool, int / long / double, null.
		public static object Plain(JsonElement e)
		{
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Plain(p.Value);
					return d;
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(Plain).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				default:
					return null;
			}
		}

		// A plain value as an SFS value: {"$class":…} → class object, other objects → SFSObject, lists → SFSArray.
		public static object ToSfs(object v)
		{
			if (v is Dictionary<string, object> d) {
				if (d.ContainsKey("$class")) return MakeClass((string)d["$class"], d);
				ISFSObject o = SFSObject.NewInstance();
				foreach (KeyValuePair<string, object> kv in d) Put(o, kv.Key, kv.Value);
				return o;
			}
			if (v is List<object> l) {
				ISFSArray a = SFSArray.NewInstance();
				foreach (object x in l) Add(a, x);
				return a;
			}
			return v;
		}

		public static void Put(ISFSObject o, string key, object v)
		{
			v = ToSfs(v);
			switch (v) {
				case null: break;
				case string s: o.PutUtfString(key, s); break;
				case bool b: o.PutBool(key, b); break;
				case int i: o.PutInt(key, i); break;
				case long l: o.PutLong(key, l); break;
				case float f: o.PutFloat(key, f); break;
				case double x: o.PutDouble(key, x); break;
				case ISFSObject so: o.PutSFSObject(key, so); break;
				case ISFSArray sa: o.PutSFSArray(key, sa); break;
				default: o.PutClass(key, v); break;
			}
		}

		public static void Add(ISFSArray a, object v)
		{
			v = ToSfs(v);
			switch (v) {
				case null: break;
				case string s: a.AddUtfString(s); break;
				case bool b: a.AddBool(b); break;
				case int i: a.AddInt(i); break;
				case long l: a.AddLong(l); break;
				case double x: a.AddDouble(x); break;
				case ISFSObject so: a.AddSFSObject(so); break;
				case ISFSArray sa: a.AddSFSArray(sa); break;
				default: a.AddClass(v); break;
			}
		}

		// A class of the game assembly by short name, its fields set by name from the values (converted to the field's type).
		public static object MakeClass(string name, IDictionary<string, object> values)
		{
			Assembly asm = SfsServer.Instance.GameAssembly ?? AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
			Type t = asm?.GetTypes().FirstOrDefault(x => x.Name == name);
			if (t == null) throw new ArgumentException("no class " + name + " in the game assembly");
			object o = Activator.CreateInstance(t);
			foreach (KeyValuePair<string, object> kv in values) {
				FieldInfo f = t.GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) f.SetValue(o, ConvertTo(kv.Value, f.FieldType));
			}
			return o;
		}

		static object ConvertTo(object v, Type t)
		{
			if (v is List<object> l && (t == typeof(ArrayList) || t == typeof(IList))) return new ArrayList(l.Select(ToSfs).ToList());
			v = ToSfs(v);
			if (v == null || t.IsInstanceOfType(v)) return v;
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}
}
