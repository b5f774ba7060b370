/*
 * Builds and sends three tournament extension requests: fetch the tournament list with an empty
 * payload, start a tournament, and check the buy-in requirement. Each one returns the bool from
 * sendMessage. The replies come back through TournamentSystemListener as getTournamentDataRs,
 * startTournamentRs and checkBuyInRequirementRs. Note that the list request is named
 * "getTournament" but its reply is named differently.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

using UnityEngine;

using com.dalneVex.valvaNix.client.utility;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.client.messageHandler;

namespace com.dalneVex.valvaNix.client.messageHandler.tournamentSystem
{
    public class TournamentSystemHandler : BaseSystemHandler {

		public TournamentSystemHandler () : base () {
			
		}

		
		// Use this for initialization
		void Start () {
			
		}
		
		public bool sendGetTournament() {
			ISFSObject requestObj = SFSObject.NewInstance ();
			if (isDebugMode())
				logMgr.logOutgoingInfo ("TournamentSystemHandler.sendGetTournament");
			return sendMessage (new ExtensionRequest ("getTournament", requestObj));
		}

		/// <summary>
		/// Sends tournamentId and payMethod as they are given, under the same keys that
		/// sendCheckBuyInRequirement uses.
		/// </summary>
		public bool sendStartTournament(int tournamentId, string payMethod) {
			ISFSObject requestObj = SFSObject.NewInstance ();
			requestObj.PutInt ("tournamentId", tournamentId);
			requestObj.PutUtfString("payMethod", payMethod);
			if (isDebugMode())
				logMgr.logOutgoingInfo ("TournamentSystemHandler.sendStartTournament");
			return sendMessage (new ExtensionRequest ("startTournament", requestObj));
			
		}

		/// <summary>
		/// Uses the same payload as sendStartTournament but a different command, so the buy-in can
		/// be checked before a start is asked for.
		/// </summary>
		public bool sendCheckBuyInRequirement(int tournamentId, string payMethod) {
			ISFSObject requestObj = SFSObject.NewInstance ();
			requestObj.PutInt ("tournamentId", tournamentId);
			requestObj.PutUtfString("payMethod", payMethod);
			if (isDebugMode())
				logMgr.logOutgoingInfo ("TournamentSystemHandler.sendCheckBuyInRequirement");
			return sendMessage (new ExtensionRequest ("checkBuyInRequirement", requestObj));
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}

	}
}
