/*
 * Sends chat and ranking commands to the server extension. Each request is addressed to the room
 * returned by nwMgr.getLastJoinedRoom(), and each method returns sendMessage's bool.
 */
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using com.dalneVex.valvaNix.client.utility.logger;


namespace com.dalneVex.valvaNix.client.messageHandler.socialSystem
{
	/// <summary>
	/// Message handler for social system.
	/// </summary>
	public class SocialSystemHandler : BaseSystemHandler
	{
		public bool sendPublicChatMessage(string message)
		{
			ISFSObject dataObj = new SFSObject();
			dataObj.PutUtfString("message", message);

			if(isDebugMode()) logMgr.logOutgoingInfo("SocialSystemHandler.sendPublicChatMessage");
			return sendMessage(new ExtensionRequest("sendPublicChatMessage", dataObj, nwMgr.getLastJoinedRoom()));		
		}

		public bool getMyGlobalRank()
		{
			// The payload stays empty, so the command name alone tells the server what is asked.
			// getTopGlobalRank works the same way.
			ISFSObject dataObj = new SFSObject();

			if(isDebugMode()) logMgr.logOutgoingInfo("SocialSystemHandler.getMyGlobalRank");
			return sendMessage(new ExtensionRequest("getMyGlobalRank", dataObj, nwMgr.getLastJoinedRoom()));		
		}
			
		public bool getTopGlobalRank()
		{
			ISFSObject dataObj = new SFSObject();

			if(isDebugMode()) logMgr.logOutgoingInfo("SocialSystemHandler.getTopGlobalRank");
			return sendMessage(new ExtensionRequest("getTopGlobalRank", dataObj, nwMgr.getLastJoinedRoom()));		
		}
	}

}
