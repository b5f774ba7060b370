// SmartFox client API replacement: the client object, its event queue and listeners, events and logging; it talks to the in-process server (Sfs2X.Server).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Server;
using Sfs2X.Util;

namespace Sfs2X.Logging
{
	public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public BaseEvent(string type, Hashtable args) { Type = type; Params = args ?? new Hashtable(); }
		public string Type { get; private set; }
		public Hashtable Params { get; private set; }
		public override string ToString() { return Type + " " + string.Join(", ", Params.Keys.Cast<object>().Select(k => k + "=" + Params[k])); }
	}

	public class LoggerEvent : BaseEvent
	{
		public LoggerEvent(LogLevel level, Hashtable args) : base(level.ToString(), args) { }
	}

	public class SFSEvent : BaseEvent
	{
		public SFSEvent(string type, Hashtable args) : base(type, args) { }
		public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", CONNECTION_RETRY = "connectionRetry",
			CONNECTION_RESUME = "connectionResume", CONNECTION_ATTEMPT_HTTP = "connectionAttemptHttp", CRYPTO_INIT = "cryptoInit",
			SOCKET_ERROR = "socketError", LOGIN = "login", LOGIN_ERROR = "loginError", LOGOUT = "logout",
			EXTENSION_RESPONSE = "extensionResponse", ROOM_ADD = "roomAdd", ROOM_REMOVE = "roomRemove",
			ROOM_CREATION_ERROR = "roomCreationError", ROOM_JOIN = "roomJoin", ROOM_JOIN_ERROR = "roomJoinError",
			ROOM_FIND_RESULT = "roomFindResult", ROOM_GROUP_SUBSCRIBE = "roomGroupSubscribe",
			ROOM_GROUP_SUBSCRIBE_ERROR = "roomGroupSubscribeError", ROOM_GROUP_UNSUBSCRIBE = "roomGroupUnsubscribe",
			ROOM_GROUP_UNSUBSCRIBE_ERROR = "roomGroupUnsubscribeError", USER_ENTER_ROOM = "userEnterRoom",
			USER_EXIT_ROOM = "userExitRoom", USER_COUNT_CHANGE = "userCountChange", USER_VARIABLES_UPDATE = "userVariablesUpdate",
			ROOM_VARIABLES_UPDATE = "roomVariablesUpdate", SPECTATOR_TO_PLAYER = "spectatorToPlayer",
			SPECTATOR_TO_PLAYER_ERROR = "spectatorToPlayerError", PLAYER_TO_SPECTATOR = "playerToSpectator",
			PLAYER_TO_SPECTATOR_ERROR = "playerToSpectatorError";
	}
}

namespace Sfs2X
{
	public class SmartFox
	{
		public static SmartFox LastCreated { get; private set; }

		private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		private readonly Dictionary<LogLevel, EventListenerDelegate> logListeners = new Dictionary<LogLevel, EventListenerDelegate>();
		private readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
		private readonly Dictionary<ServerRoom, Room> rooms = new Dictionary<ServerRoom, Room>();
		private readonly Dictionary<ServerUser, User> users = new Dictionary<ServerUser, User>();
		internal SfsServer server;
		internal ServerUser user, me; // me: the last user this client logged in as (kept after logout for queued events)
		
		public SmartFox() : this(false) { }
		public SmartFox(bool debug)
		{
			Debug = debug;
			ThreadSafeMode = true;
			UserManager = new UserManager(this);
			LastCreated = this;
		}

		public bool ThreadSafeMode { get; set; }
		public bool UseBlueBox { get; set; }
		public bool Debug { get; set; }
		public bool IsConnected { get; private set; }
		internal string SessionToken { get; private set; }
		public UserManager UserManager { get; private set; }
		/// <summary>
		/// Gives a fixed loopback address while connected, unlike the real client, which reports
		/// the address of the server it is actually connected to.
		/// </summary>
		public string CurrentIp { get { return IsConnected ? "127.0.0.1" : null; } }
		public string HttpUploadURI { get { return SessionToken == null ? null : HttpStandIn.Address + "BlueBox/SFS2XFileUpload?sessHashId=" + SessionToken; } }
		public string CurrentZone { get { return user?.Zone.Name; } }
		public Room LastJoinedRoom { get { return RoomFor(user?.LastJoinedRoom); } }
		// Rooms of the subscribed groups plus the joined rooms.
		public List<Room> RoomList
		{
			get { return user == null ? new List<Room>() : user.Zone.Rooms.Where(r => user.SubscribedGroups.Contains(r.GroupId) || user.JoinedRooms.Contains(r)).Select(RoomFor).ToList(); }
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate d;
			listeners.TryGetValue(eventType, out d);
			listeners[eventType] = d + listener;
		}
		public void AddLogListener(LogLevel level, EventListenerDelegate listener)
		{
			EventListenerDelegate d;
			logListeners.TryGetValue(level, out d);
			logListeners[level] = d + listener;
		}

		// Log messages go straight to the log listeners; DEBUG ones only when Debug is on.
		internal void Log(LogLevel level, string message)
		{
			EventListenerDelegate d;
			if ((level != LogLevel.DEBUG || Debug) && logListeners.TryGetValue(level, out d) && d != null)
				d(new LoggerEvent(level, new Hashtable { { "message", message } }));
		}

		public void Connect(ConfigData cfg)
		{
			if (IsConnected) { Log(LogLevel.WARN, "Already connected"); return; }
			Debug = cfg.Debug || Debug;
			UseBlueBox = cfg.UseBlueBox;
			// The host and port of cfg only reach this log line. No socket is opened: the client
			// is bound to the shared in-process server, and CONNECTION success is queued at once.
			// The real client connects over the network and reports the outcome later.
			Log(LogLevel.DEBUG, "Connecting to " + cfg.Host + ":" + cfg.Port + " (in-process server)");
			server = SfsServer.Instance;
			rooms.Clear();
			users.Clear();
			SessionToken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			IsConnected = true;
			LastCreated = this;
			server.Connect(this);
			Enqueue(SFSEvent.CONNECTION, "success", true);
		}

		// Key exchange with the server: both sides derive the same AES key from an EC Diffie-Hellman exchange.
		public void InitCrypto()
		{
			if (!IsConnected) { Enqueue(SFSEvent.CRYPTO_INIT, "success", false, "errorMessage", "Not connected"); return; }
			byte[] cryptoKey;
			// No HTTPS request is made here, unlike the real client, which fetches its key from
			// the server over HTTPS. Both sides derive the key in process, so CRYPTO_INIT is
			// queued before this method returns.
			using (ECDiffieHellman ecdh = ECDiffieHellman.Create())
			using (ECDiffieHellman peer = ECDiffieHellman.Create())
			{
				peer.ImportSubjectPublicKeyInfo(server.ExchangeKeys(this, ecdh.PublicKey.ExportSubjectPublicKeyInfo()), out _);
				cryptoKey = ecdh.DeriveKeyFromHash(peer.PublicKey, HashAlgorithmName.SHA256);
			}
			bool ok = server.CheckKey(this, cryptoKey);
			Log(LogLevel.DEBUG, "Crypto key exchange " + (ok ? "done" : "failed"));
			Enqueue(SFSEvent.CRYPTO_INIT, "success", ok, "errorMessage", ok ? null : "Key mismatch");
		}

		public void Disconnect() { if (IsConnected) server.Drop(this, "manual"); }
		public void KillConnection() { if (IsConnected) server.Drop(this, "unknown"); }

		// Called by the server when the connection ends.
		internal void Closed(string reason)
		{
			IsConnected = false;
			user = null;
			SessionToken = null;
			Enqueue(SFSEvent.CONNECTION_LOST, "reason", reason);
		}

		public void Send(IRequest request)
		{
			BaseRequest req = (BaseRequest)request;
			if (!IsConnected) { Log(LogLevel.WARN, "Not connected: " + req.GetType().Name + " dropped"); return; }
			if (user == null && !(req is LoginRequest)) { Log(LogLevel.WARN, "Not logged in: " + req.GetType().Name + " dropped"); return; }
			Log(LogLevel.DEBUG, "Sending " + req);
			req.Execute(server, this, user);
		}

		public void ProcessEvents()
		{
			for (int n = queue.Count; n > 0 && queue.Count > 0; n--) Dispatch(queue.Dequeue());
		}

		private void Dispatch(BaseEvent evt)
		{
			EventListenerDelegate d;
			if (listeners.TryGetValue(evt.Type, out d) && d != null) d(evt);
		}

		// Builds the event for this client (server rooms/users become this client's Room/User objects) and queues or delivers it.
		internal void Enqueue(string type, params object[] kv)
		{
			Hashtable args = new Hashtable();
			for (int i = 0; i < kv.Length; i += 2)
			{
				object v = kv[i + 1];
				if (v is ServerRoom sr) v = RoomFor(sr);
				else if (v is ServerUser su) v = UserFor(su);
				else if (v is List<ServerRoom> list) v = list.Select(RoomFor).ToList();
				args[kv[i]] = v;
			}
			SFSEvent evt = new SFSEvent(type, args);
			if (ThreadSafeMode) queue.Enqueue(evt);
			else Dispatch(evt);
		}

		internal Room RoomFor(ServerRoom sr)
		{
			if (sr == null) return null;
			Room r;
			if (!rooms.TryGetValue(sr, out r)) rooms[sr] = r = new Room(sr, this);
			return r;
		}
		internal User UserFor(ServerUser su)
		{
			if (su == null) return null;
			User u;
			if (!users.TryGetValue(su, out u)) users[su] = u = new User(su, this);
			return u;
		}
	}
}
