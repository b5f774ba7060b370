// SmartFox client API replacement: Room/User (each client's own objects, reading the in-process server's state live, so a
// change shows before its queued event is delivered), variables, match expressions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Match;
using Sfs2X.Entities.Variables;
using Sfs2X.Server;

namespace Sfs2X.Entities
{
	public class Room
	{
		internal readonly ServerRoom sr;
		private readonly SmartFox sfs;
		internal Room(ServerRoom sr, SmartFox sfs) { this.sr = sr; this.sfs = sfs; }

		public string Name { get { return sr.Name; } }
		public string GroupId { get { return sr.GroupId; } }
		public bool IsPasswordProtected { get { return !string.IsNullOrEmpty(sr.Password); } }
		public int MaxUsers { get { return sr.MaxUsers; } }
		public int UserCount { get { return sr.IsGame ? sr.Players.Count : sr.Users.Count; } }
		public List<User> UserList { get { return sr.Users.Select(sfs.UserFor).ToList(); } }
		public List<User> PlayerList { get { return sr.Players.Select(sfs.UserFor).ToList(); } }
		public List<User> SpectatorList { get { return sr.Spectators.Select(sfs.UserFor).ToList(); } }
		public RoomVariable GetVariable(string name) { RoomVariable v; return sr.Variables.TryGetValue(name, out v) ? v : null; }
		public bool ContainsVariable(string name) { return sr.Variables.ContainsKey(name); }
		public override string ToString() { return "[Room: " + Name + ", Id: " + sr.Id + ", GroupId: " + GroupId + "]"; }
	}

	public class User
	{
		internal readonly ServerUser su;
		private readonly SmartFox sfs;
		internal User(ServerUser su, SmartFox sfs) { this.su = su; this.sfs = sfs; }

		public string Name { get { return su.Name; } }
		public bool IsItMe { get { return sfs.me == su; } }
		public UserManager UserManager { get { return sfs.UserManager; } }
		// Player/spectator state in the client's last joined room.
		public bool IsPlayer { get { return su.IsPlayerIn(sfs.LastJoinedRoom?.sr); } }
		public bool IsSpectator { get { Room r = sfs.LastJoinedRoom; return r != null && r.sr.IsGame && IsJoinedInRoom(r) && !IsPlayer; } }
		public bool IsJoinedInRoom(Room room) { return room != null && room.sr.Users.Contains(su); }
		public UserVariable GetVariable(string name) { UserVariable v; return su.Variables.TryGetValue(name, out v) ? v : null; }
		public bool ContainsVariable(string name) { return su.Variables.ContainsKey(name); }
		public override string ToString() { return "[User: " + Name + ", Id: " + su.Id + ", isMe: " + IsItMe + "]"; }
	}

	public class UserManager
	{
		/// <summary>
		/// In this stub UserManager only gives back the client, while SmartFox's UserManager also
		/// looks users up, for example with GetUserByName.
		/// </summary>
		internal UserManager(SmartFox sfs) { SmartFoxClient = sfs; }
		public SmartFox SmartFoxClient { get; private set; }
	}
}

namespace Sfs2X.Entities.Variables
{
	public enum VariableType { NULL, BOOL, INT, DOUBLE, STRING, OBJECT, ARRAY }

	public interface Variable
	{
		string Name { get; }
		VariableType Type { get; }
		object Value { get; }
		bool IsNull();
		bool GetBoolValue();
		int GetIntValue();
		double GetDoubleValue();
		string GetStringValue();
		ISFSObject GetSFSObjectValue();
		ISFSArray GetSFSArrayValue();
	}
	public interface RoomVariable : Variable { }
	public interface UserVariable : Variable { }

	public class BaseVariable : Variable
	{
		public BaseVariable(string name, object val)
		{
			Name = name;
			Value = val;
			Type = val == null ? VariableType.NULL : val is bool ? VariableType.BOOL
				: val is int || val is short || val is byte || val is long ? VariableType.INT : val is double || val is float ? VariableType.DOUBLE
				: val is string ? VariableType.STRING : val is ISFSObject ? VariableType.OBJECT : val is ISFSArray ? VariableType.ARRAY
				: throw new ArgumentException("Unsupported variable value type: " + val.GetType().Name);
		}
		public string Name { get; private set; }
		public VariableType Type { get; private set; }
		public object Value { get; private set; }
		public bool IsNull() { return Type == VariableType.NULL; }
		public bool GetBoolValue() { return Value != null && Convert.ToBoolean(Value, CultureInfo.InvariantCulture); }
		public int GetIntValue() { return Value == null ? 0 : Convert.ToInt32(Value, CultureInfo.InvariantCulture); }
		public double GetDoubleValue() { return Value == null ? 0 : Convert.ToDouble(Value, CultureInfo.InvariantCulture); }
		public string GetStringValue() { return Value == null ? null : Value as string ?? Convert.ToString(Value, CultureInfo.InvariantCulture); }
		public ISFSObject GetSFSObjectValue() { return Value as ISFSObject; }
		public ISFSArray GetSFSArrayValue() { return Value as ISFSArray; }
		public override string ToString() { return "[Var: " + Name + ", Type: " + Type + ", Value: " + Value + "]"; }
	}

	public class SFSRoomVariable : BaseVariable, RoomVariable
	{
		public SFSRoomVariable(string name, object val) : base(name, val) { }
	}

	public class SFSUserVariable : BaseVariable, UserVariable
	{
		public SFSUserVariable(string name, object val) : base(name, val) { }
	}
}

namespace Sfs2X.Entities.Match
{
	public interface IMatcher
	{
		string Symbol { get; }
		int Type { get; }
	}

	public class BoolMatch : IMatcher
	{
		public static readonly BoolMatch EQUALS = new BoolMatch("=="), NOT_EQUALS = new BoolMatch("!=");
		private BoolMatch(string s) { Symbol = s; }
		public string Symbol { get; private set; }
		public int Type { get { return 0; } }
	}

	public class NumberMatch : IMatcher
	{
		/// <summary>
		/// In this stub there are only these three operators, while SmartFox's NumberMatch also has
		/// NOT_EQUALS, GREATER_THAN and LESS_THAN.
		/// </summary>
		public static readonly NumberMatch EQUALS = new NumberMatch("=="), GREATER_OR_EQUAL_THAN = new NumberMatch(">="), LESS_OR_EQUAL_THAN = new NumberMatch("<=");
		private NumberMatch(string s) { Symbol = s; }
		public string Symbol { get; private set; }
		public int Type { get { return 1; } }
	}

	public class StringMatch : IMatcher
	{
		/// <summary>
		/// In this stub there is only equality, while SmartFox's StringMatch also has NOT_EQUALS,
		/// CONTAINS, STARTS_WITH and ENDS_WITH.
		/// </summary>
		public static readonly StringMatch EQUALS = new StringMatch("==");
		private StringMatch(string s) { Symbol = s; }
		public string Symbol { get; private set; }
		public int Type { get { return 2; } }
	}

	// Names starting with "${" are room properties; any other name is a room variable.
	public class RoomProperties
	{
		/// <summary>
		/// In this stub there are only four properties, while SmartFox's RoomProperties also names
		/// others, such as NAME, IS_GAME and USER_COUNT.
		/// </summary>
		public const string GROUP_ID = "${groupId}", MAX_USERS = "${maxUsers}", IS_PRIVATE = "${isPrivate}",
			HAS_FREE_PLAYER_SLOTS = "${hasFreePlayerSlots}";
	}

	public class MatchExpression
	{
		private class Term { public string Logic, VarName; public IMatcher Condition; public object Value; }
		private readonly List<Term> terms = new List<Term>();

		public MatchExpression(string varName, IMatcher condition, object value)
		{
			terms.Add(new Term { VarName = varName, Condition = condition, Value = value });
		}
		private MatchExpression(MatchExpression prev, string logic, string varName, IMatcher condition, object value)
		{
			terms.AddRange(prev.terms);
			terms.Add(new Term { Logic = logic, VarName = varName, Condition = condition, Value = value });
		}
		/// <summary>
		/// In this stub terms can only be joined with And, while SmartFox's MatchExpression also
		/// has Or.
		/// </summary>
		public MatchExpression And(string varName, IMatcher condition, object value) { return new MatchExpression(this, "AND", varName, condition, value); }

		public override string ToString()
		{
			return string.Join(" ", terms.Select(t => (t.Logic == null ? "" : t.Logic + " ") + "(" + t.VarName + " " + t.Condition.Symbol + " "
				+ (t.Value is string ? "'" + t.Value + "'" : Convert.ToString(t.Value, CultureInfo.InvariantCulture)) + ")"));
		}

		// All terms must hold; `lookup` gives a property or variable value (null when missing).
		internal bool Matches(Func<string, object> lookup)
		{
			return terms.All(t => Test(t, lookup(t.VarName)));
		}

		private static bool Test(Term t, object actual)
		{
			if (actual == null) return false;
			string s = t.Condition.Symbol;
			if (t.Condition.Type == 0)
			{
				bool eq = Convert.ToBoolean(actual, CultureInfo.InvariantCulture) == Convert.ToBoolean(t.Value, CultureInfo.InvariantCulture);
				return s == "==" ? eq : !eq;
			}
			if (t.Condition.Type == 1)
			{
				int c = Convert.ToDouble(actual, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(t.Value, CultureInfo.InvariantCulture));
				return s == "==" ? c == 0 : s == ">=" ? c >= 0 : c <= 0;
			}
			return Convert.ToString(actual, CultureInfo.InvariantCulture) == t.Value as string;
		}
	}
}
