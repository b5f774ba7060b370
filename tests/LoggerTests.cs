/*
 * Checks the client logging layer: the LogManager singleton's level filter and logger
 * registration, and the LogUtility helpers that turn SmartFox objects, arrays and room or user
 * variables into bracketed text. Both tests read the inherited log text. The second test also logs
 * a client in on SfsServer.Instance and gives it a room and user with variables, so the variable
 * dumps read what the client itself received.
 */
using System.Collections;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.utility.logger;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Server;
using Sfs2X.Util;
using Xunit;

public class LoggerTests : SceneTest
{
	[Fact]
	public void levelFiltersEveryLogger()
	{
		LogManager m = LogManager.getSingleton();
		// WARNING is set before any message, so the debug, info, incoming and outgoing lines sent
		// before the level drops to DEBUG must be filtered out.
		m.setLogerLevel(LoggerLevel.LOGGER_LEVEL_WARNING);
		m.addLogger(LoggerType.CONSOLE_LOGGER);
		m.logDebug("d1");
		m.logInfo("i1");
		m.logIncomingInfo("in1");
		m.logOutgoingInfo("out1");
		m.logWarning("w1");
		m.logError("e1");
		m.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);
		m.logDebug("d2");
		m.logIncomingInfo("in2");
		m.logOutgoingInfo("out2");
		m.addLogger(LoggerType.CONSOLE_LOGGER);
		// The "| " prefix is the separator written after the timestamp, so only a logged message
		// body counts, not the same text found elsewhere in the log.
		foreach (string s in new[] { "d1", "i1", "in1", "out1" }) Assert.DoesNotContain("| " + s, log);
		// Each line is the level tag, a date made of digits and dashes, a time made of digits and
		// colons, then the message.
		Assert.Matches(@"\[Warning\] [\d-]+ [\d:]+\| w1", log);
		Assert.Matches(@"\[Error\] [\d-]+ [\d:]+\| e1", log);
		// At DEBUG level, debug messages carry the tag [Log], not [Debug].
		Assert.Matches(@"\[Log\] [\d-]+ [\d:]+\| d2", log);
		Assert.Contains("| <= in2", log);
		Assert.Contains("| => out2", log);
		Assert.Contains("[Warning] LogManager.addLogger already added CONSOLE_LOGGER", log);
	}

	[Fact]
	public void dumpsObjectsArraysRoomAndUserVariables()
	{
		ISFSObject inner = SFSObject.NewInstance();
		inner.PutLong("f", 5);
		ISFSArray arr = SFSArray.NewInstance();
		arr.AddUtfString("y");
		arr.AddSFSObject(inner);
		ISFSObject o = SFSObject.NewInstance();
		o.PutInt("a", 1);
		o.PutBool("c", true);
		o.PutByteArray("h", new ByteArray(new byte[] { 7, 8 }));
		o.PutSFSArray("g", arr);
		// Pairs keep insertion order, booleans print as True, byte arrays print as their numbers,
		// and nested arrays and objects are bracketed in turn; for example the inner object inside
		// g prints as [f=5].
		Assert.Equal("[a=1, c=True, h=[7, 8], g=[y, [f=5]]]", LogUtility.sfsObjectToString(o));
		Assert.Equal("[NULL]", LogUtility.sfsObjectToString(null));
		Assert.Equal("[NULL]", LogUtility.sfsArrayToString(null));

		SmartFox sfs = new SmartFox();
		sfs.Connect(new ConfigData());
		sfs.Send(new LoginRequest("dave", "", "OnlinePokerGame"));
		SfsServer server = SfsServer.Instance;
		ServerUser u = server.UserOf(sfs);
		// The room holds a plain number and a nested object, so the room dump has to render an
		// object inside a variable.
		ServerRoom r = server.CreateRoom(u.Zone, null, "t1", "default", null, 9, 0, true,
			new List<RoomVariable> { new SFSRoomVariable("stake", 100), new SFSRoomVariable("o", inner) });
		server.JoinRoom(u, r, null, false);
		server.SetUserVariables(u, new List<UserVariable> { new SFSUserVariable("on", true), new SFSUserVariable("cards", arr) });
		// A requested name with no variable, such as "gone", is printed as NULL rather than left
		// out.
		Assert.Equal("[stake=100, o=[f=5], gone=NULL]", LogUtility.changedRoomVariablesToString(sfs.LastJoinedRoom, new ArrayList { "stake", "o", "gone" }));
		Assert.Equal("[on=True, cards=[y, [f=5]]]", LogUtility.changedUserVariablesToString(sfs.LastJoinedRoom.UserList[0], new ArrayList { "on", "cards" }));
	}
}
