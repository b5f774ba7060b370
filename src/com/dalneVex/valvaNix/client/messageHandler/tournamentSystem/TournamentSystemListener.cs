/*
 * Receives tournament extension responses and routes the list, start and buy-in replies to
 * parsers. Each parser reads "params", sets success only when "result" equals "success", and calls
 * the callback stored through its setter. The shared field oldSubscribeGroup links this listener
 * to GameManager. When a start fails, the subscribe room group is reset to this value, so a caller
 * should store the previous group here before sending a start request.
 */
using System.Collections;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.gameCore.mainGame;
using com.dalneVex.valvaNix.client.utility.logger;


namespace com.dalneVex.valvaNix.client.messageHandler.tournamentSystem
{
    public class TournamentSystemListener : BaseSystemListener {

		public delegate void OnGetTournamentRs(bool result, string description,  ArrayList tournamentData);
		/// <summary>
		/// The callbacks are private and can be set only through the setters near the end of the
		/// class. Each setter replaces the earlier delegate.
		/// </summary>
		private OnGetTournamentRs onGetTournamentRs;
		public delegate void OnStartTournamentRs(bool result,  string roomGroup);
		private OnStartTournamentRs onStartTournamentRs;
		/// <summary>
		/// The payResult parameter is passed apart from result, so a reply can succeed while the
		/// payment check fails.
		/// </summary>
		public delegate void OncheckBuyInRequirementRs(bool result, string description , bool payResult);
		private OncheckBuyInRequirementRs oncheckBuyInRequirementRs;

		/// <summary>
		/// Written from outside and read only when a start fails. If it was never set, null is
		/// passed to setSubscribeRoomGroup.
		/// </summary>
		public string oldSubscribeGroup;


		public TournamentSystemListener () : base () {
			
		}

		// Use this for initialization
		void Start () {
			
		}

		override public void registerEventListener (SmartFox smartFox) {
			base.registerEventListener (smartFox);
			smartFox.AddEventListener (SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate (parseExtensionResponse));
		}
		
		/// <summary>
		/// Routes the list, start and buy-in requirement replies to their parsers.
		/// </summary>
		protected override void parseExtensionResponse (BaseEvent evt) {
			string cmd = (string)evt.Params ["cmd"];
			if (cmd == "getTournamentDataRs") {
				parseGetTournamentRs(evt);
			}
			if (cmd == "startTournamentRs") {
				parseStartTournamentRs(evt);
			}
			if (cmd == "checkBuyInRequirementRs") {
				parseCheckBuyInRequirementRs(evt);
			}
		}

		private void parseCheckBuyInRequirementRs(BaseEvent evt){
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			
			// This parser does not log even in debug mode, unlike the other two.
			bool result = receivedObj.GetUtfString("result") == "success";
			string description = receivedObj.GetUtfString("description");
			bool payResult = receivedObj.GetBool("payResult");
			if (oncheckBuyInRequirementRs != null) {
				oncheckBuyInRequirementRs(result, description, payResult);
			}
			
		}

		private void parseStartTournamentRs (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];

			bool result = receivedObj.GetUtfString("result") == "success";
			// The description is read but used only in the debug log. The start callback gets only
			// the flag and the room group.
			string description = receivedObj.GetUtfString("description");
			string roomGroup = receivedObj.GetUtfString("roomGroup");

			if (onStartTournamentRs != null) {
				// The callback runs before the failure handling below. On a failed start it
				// therefore sees GameManager still holding the new group, before it is reset.
				onStartTournamentRs(result, roomGroup);
			}

			if (isDebugMode()) {
				logMgr.logIncomingInfo("TournamentSystemListener.parseStartTournamentRs result="+result+", description="+description+", roomGroup=" + roomGroup);
			}
			if (result) {
			}
			else {
				logMgr.logDebug("cannot afford");
				// Puts back the group saved in oldSubscribeGroup, which undoes the group switch
				// made before the start request.
				GameManager.getSingleton().setSubscribeRoomGroup(oldSubscribeGroup);
				
			}
		}

		private void parseGetTournamentRs (BaseEvent evt) {
			ISFSObject receivedObj = (SFSObject)evt.Params["params"];
			bool result = receivedObj.GetUtfString("result") == "success";
			string description = receivedObj.GetUtfString("description");

			// Unlike the social rank parsers, this list is never null. It is empty on failure or
			// when the array has no items.
			ArrayList tournamentDataList = new ArrayList ();
			if (result) {
				// Each element goes through GetClass and is cast to Tournament. An element of any
				// other type throws InvalidCastException and stops the whole parse.
				for (int i = 0; i < receivedObj.GetSFSArray ("tournamentData").Size(); i++) {
					tournamentDataList.Add((Tournament)receivedObj.GetSFSArray ("tournamentData").GetClass(i));
				}
			}

			if (isDebugMode()) {
				logMgr.logIncomingInfo ("TournamentSystemListener.parseGetTournamentRs result=" + result

					+ ", description=" + description + ", tournamentData=" + LogUtility.arrayListToString (tournamentDataList)
					+ "thisRewardData= ");
			}

			if (onGetTournamentRs != null) {
				onGetTournamentRs (result, description, tournamentDataList);
			}

		}

		public void setOnGetTournamentRs(OnGetTournamentRs onGetTournamentRs) {
			this.onGetTournamentRs = onGetTournamentRs;
		}

		public void setStartTournamentRs(OnStartTournamentRs onStartTournamentRs) {
			this.onStartTournamentRs = onStartTournamentRs;
		}

		public void setOncheckBuyInRequirementRs(OncheckBuyInRequirementRs oncheckBuyInRequirementRs) {
			this.oncheckBuyInRequirementRs = oncheckBuyInRequirementRs;
		}

		// Update is called once per frame
		void Update () {
			
		}
	}
}
