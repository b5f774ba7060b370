/*
 * Turns the profile-related extension replies from the SmartFox server into typed callbacks.
 * registerEventListener subscribes parseExtensionResponse to EXTENSION_RESPONSE, and that method
 * routes each reply by its "cmd" string to one parser. Each data parser reads the "params"
 * SFSObject, turns the "result" string into a success flag and passes the values to a delegate
 * installed beforehand through its setter. Each callback sits in a single field, so a later setter
 * call replaces the earlier callback, and a reply that arrives while its field is null is only
 * logged in debug mode. The download reply is handled differently: its image goes straight to
 * EditProfileController.current.
 */
using System.Collections;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.EditProfile;
using com.dalneVex.valvaNix.client.utility.logger;


namespace com.dalneVex.valvaNix.client.messageHandler.profileSystem
{
	/// <summary>
	/// Message handler for profile system.
	/// </summary>
	public class ProfileSystemListener : BaseSystemListener
	{
		private OnGetUserDataRs onGetUserDataRs = null;
		private OnGetUserStatisticsDataRs onGetUserStatisticsDataRs = null;
		private OnUserVariablesUpdate onUserVariablesUpdate = null;
		private OnEditUserDataRs onEditUserDataRs = null;

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener (SFSEvent.EXTENSION_RESPONSE, parseExtensionResponse);
		}

		/// <summary>
		/// Event handler for extension responses.
		/// </summary>
		/// <param name="evt">Event.</param>
		protected override void parseExtensionResponse(BaseEvent evt)
		{
			// Each check compares against a different command string, so at most one parser runs
			// per event. Commands not listed here are ignored by this listener.
			string cmd = (string) evt.Params["cmd"];
			if (cmd == "getUserDataRs")
				parseGetUserDataRs(evt);

			if (cmd == "editUserDataRs")
				parseEditUserDataRs(evt);

			if(cmd == "getUserStatisticsDataRs")
				parseGetUserStatisticsDataRs(evt);

			if(cmd == "getDownloadRs")
				parseGetDownloadRs(evt);
		}

		public delegate void OnGetUserStatisticsDataRs(bool result, string description, UserStatisticsData userStatisticsData);
		public void setOnGetUserStatisticsDataRs(OnGetUserStatisticsDataRs onGetUserStatisticsDataRs) {
			this.onGetUserStatisticsDataRs = onGetUserStatisticsDataRs;
		}

		public delegate void OnGetUserDataRs(bool result, string description, UserData userData);
		public void setOnGetUserDataRs(OnGetUserDataRs onGetUserDataRs) {
			this.onGetUserDataRs = onGetUserDataRs;
		}

		/// <summary>
		/// A profileImage reply is handed to EditProfileController.current, so that controller must
		/// exist when it arrives; other dataType values are dropped without decoding.
		/// </summary>
		public void parseGetDownloadRs(BaseEvent evt)
		{
			ISFSObject dataObj = (ISFSObject)evt.Params["params"];
			ByteArray imageData = dataObj.GetByteArray("imageData");
			string dataType = dataObj.GetUtfString("dataType");
			if(dataType == "profileImage") {
				// The 2x2 size is only a starting value, because LoadImage replaces the texture's
				// size and format with those of the decoded image bytes.
				Texture2D tempImg = new Texture2D(2, 2, TextureFormat.RGB24, false);
				tempImg.LoadImage(imageData.Bytes);
				EditProfileController.current.alignDefaultPic(tempImg);
			}
		}

		private void parseGetUserDataRs(BaseEvent evt)
		{
			ISFSObject dataObj = (SFSObject)evt.Params["params"];
			bool result = dataObj.GetUtfString("result") == "success";
			string description = dataObj.GetUtfString("description");
			// On failure the callback still receives this fresh, empty UserData rather than null.
			// The server's userData is read only when the result is "success"; any other result
			// string counts as failure.
			UserData userData = new UserData();
			if (result)
				userData = (UserData)dataObj.GetClass("userData");

			if (isDebugMode())
				logMgr.logIncomingInfo("ProfileSystemListener.parseGetUserDataRs result=" + result + ", description=" + description + ", characterId=" + userData);

			if(onGetUserDataRs != null)
				onGetUserDataRs(result, description, userData);
		}


		private void parseGetUserStatisticsDataRs(BaseEvent evt)
		{
			ISFSObject dataObj = (SFSObject)evt.Params["params"];
			bool result = dataObj.GetUtfString("result") == "success";
			string description = dataObj.GetUtfString("description");
			// As in parseGetUserDataRs, a failed reply passes an empty UserStatisticsData instead
			// of null, and the payload is read only on "success".
			UserStatisticsData userStatisticsData = new UserStatisticsData();
			if (result)
				userStatisticsData = (UserStatisticsData)dataObj.GetClass("userStatisticsData");

			if (isDebugMode())
				logMgr.logIncomingInfo("ProfileSystemListener.parseGetUserDataRs result=" + result + ", description=" + description + ", characterId=" + userStatisticsData);

			if(onGetUserStatisticsDataRs != null)
				onGetUserStatisticsDataRs(result, description, userStatisticsData);
		}

		public delegate void OnEditUserDataRs(bool result, string description);

		public void setOnEditUserDataRs(OnEditUserDataRs onEditUserDataRs) {
			this.onEditUserDataRs = onEditUserDataRs;
		}

		private void parseEditUserDataRs(BaseEvent evt)
		{
			// The edit reply carries no object, only a result and a description. The whole params
			// object is logged because both values are read only inside the callback call.
			ISFSObject dataObj = (ISFSObject)evt.Params["params"];
			if (isDebugMode())
				logMgr.logIncomingInfo("ProfileSystemListener.parseEditUserDataRs params=" + LogUtility.sfsObjectToString(dataObj));


			if(onEditUserDataRs != null)
				onEditUserDataRs(dataObj.GetUtfString("result") == "success", dataObj.GetUtfString("description"));
		}



		public delegate void OnUserVariablesUpdate(User user, ArrayList changedVars);
	}
}
