/*
 * Receives SmartFox extension responses and routes four social commands, a public chat send reply,
 * a public chat broadcast, the player's own global rank and the top global rank, to matching
 * parsers. Each parser takes the "params" SFSObject, logs it in debug mode and then calls the
 * callback stored through its setter. If no callback is set, the reply is only logged and then
 * dropped. Nothing arrives until registerEventListener has been given the SmartFox instance.
 */
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.security;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.utility;

namespace com.dalneVex.valvaNix.client.messageHandler.socialSystem
{
    public class SocialSystemListener :  BaseSystemListener {
		
		public delegate void OnGetTopGlobalRankRs(bool result, string description, ArrayList displayCharacters);
		/// <summary>
		/// Public field that setOnGetTopGlobalRankRs also writes to. Each assignment replaces the
		/// earlier delegate rather than adding to it.
		/// </summary>
		public OnGetTopGlobalRankRs onGetTopGlobalRankRs;

		public delegate void OnGetMyGlobalRankRs(bool result, string description, ArrayList displayCharacters);
		/// <summary>
		/// Public field that setOnGetMyGlobalRankRs also writes to. Its casing differs from the
		/// delegate type, so search for this exact name.
		/// </summary>
		public OnGetMyGlobalRankRs onGetMyGlobalRankrs;

		public delegate void OnSendPublicChatMessageRs (bool result, string description);
		private OnSendPublicChatMessageRs onSendPublicChatMessageRs;

		public delegate void OnSendPublicChatMessageBc (string senderName, string message);
		private OnSendPublicChatMessageBc onSendPublicChatMessageBc;

		public SocialSystemListener () : base()
		{
			
		}

		override public void registerEventListener (SmartFox smartFox) {
			base.registerEventListener (smartFox);
			// The base registration runs first, and then this listener adds its own
			// EXTENSION_RESPONSE handler on the same client.
			smartFox.AddEventListener (SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate (parseExtensionResponse));
		}

		protected override void parseExtensionResponse (BaseEvent evt) {
			// The checks are separate ifs on exact strings. A command matching none of them, such
			// as a tournament reply, is ignored here.
			string cmd = (string)evt.Params ["cmd"];
			if (cmd == "sendPublicChatMessageRs") {
				parseSendPublicChatMessageRs(evt);
			}
			if (cmd == "sendPublicChatMessageBc") {
				parseSendPublicChatMessageBc (evt);
			}
			if (cmd == "getMyGlobalRankRs") {
				parseGetMyGlobalRankRs (evt);
			}
			if (cmd == "getTopGlobalRankRs") {
				parseGetTopGlobalRankRs (evt);
			}
		}

		public void setOnGetTopGlobalRankRs(OnGetTopGlobalRankRs onGetTopGlobalRankRs) {
			this.onGetTopGlobalRankRs = onGetTopGlobalRankRs;
		}
		private void parseGetTopGlobalRankRs (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			// Only the exact string "success" counts as success. Any other value leaves
			// displayCharacters null, so the callback must accept a null list on failure.
			bool result = receivedObj.GetUtfString("result") == "success";
			// The rank replies take their text from "message", while the chat reply reads
			// "description".
			string description = receivedObj.GetUtfString("message");
			ArrayList displayCharacters = null;

			if (result) {
				ISFSArray characterSFSArray = receivedObj.GetSFSArray ("displayCharacters");
				// The elements are raw SFS values taken through GetElementAt and are not converted
				// into typed objects.
				displayCharacters = ConverterUtility.sfsArrayToArrayList (characterSFSArray);
			}

			if (isDebugMode()) {
				logMgr.logIncomingInfo ("SocialSystemListener.parseGetTopGlobalRankRs params=" + LogUtility.sfsObjectToString (receivedObj));
			}

			if (onGetTopGlobalRankRs != null) {
				onGetTopGlobalRankRs (result, description, displayCharacters);
			}

		}

		public void setOnGetMyGlobalRankRs(OnGetMyGlobalRankRs onGetMyGlobalRankrs) {
			this.onGetMyGlobalRankrs = onGetMyGlobalRankrs;
		}
		private void parseGetMyGlobalRankRs (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			// Follows the same rule as the top-rank parser: the list is built only on "success"
			// and is otherwise null.
			bool result = receivedObj.GetUtfString("result") == "success";
			string description = receivedObj.GetUtfString("message");
			ArrayList displayCharacters = null;

			if (result) {
				ISFSArray characterSFSArray = receivedObj.GetSFSArray ("displayCharacters");
				displayCharacters = ConverterUtility.sfsArrayToArrayList (characterSFSArray);
			}

			if (isDebugMode()) {
				logMgr.logIncomingInfo ("SocialSystemListener.parseGetMyGlobalRankRs params=" + LogUtility.sfsObjectToString (receivedObj));
			}

			if (onGetMyGlobalRankrs != null) {
				onGetMyGlobalRankrs (result, description, displayCharacters);
			}
				
		}

		public void setOnSendPublicChatMessageRs(OnSendPublicChatMessageRs onSendPublicChatMessageRs) {
			this.onSendPublicChatMessageRs = onSendPublicChatMessageRs;
		}
		private void parseSendPublicChatMessageRs (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			string result = receivedObj.GetUtfString("result");
			string description = receivedObj.GetUtfString("description");

			if (isDebugMode()) {
				logMgr.logIncomingInfo ("SocialSystemListener.parseSendPublicChatMessageRs params=" + LogUtility.sfsObjectToString (receivedObj));
			}

			if (onSendPublicChatMessageRs != null) {
				// Success is worked out here and not earlier, so the debug log above still shows
				// the raw result string.
				onSendPublicChatMessageRs (result == "success", description);
			}
		}

		public void setOnSendPublicChatMessageBc(OnSendPublicChatMessageBc onSendPublicChatMessageBc) {
			this.onSendPublicChatMessageBc = onSendPublicChatMessageBc;
		}
		private void parseSendPublicChatMessageBc (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			// A broadcast has no result field, so the callback always gets the sender and text as
			// sent.
			string senderName = receivedObj.GetUtfString("senderName");
			string message = receivedObj.GetUtfString("message");
			
			if (isDebugMode()) {
				logMgr.logIncomingInfo ("SocialSystemListener.parseSendPublicChatMessageBc params=" + LogUtility.sfsObjectToString (receivedObj));
			}
			
			if (onSendPublicChatMessageBc != null) {
				onSendPublicChatMessageBc (senderName, message);
			}
		}

	}
}
