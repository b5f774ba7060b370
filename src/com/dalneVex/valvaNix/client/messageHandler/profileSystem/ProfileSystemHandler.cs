/*
 * Builds and sends profile requests to the server extension: each public method packs its
 * arguments into a new SFSObject, logs them when isDebugMode is on, and hands an ExtensionRequest
 * named after the command to sendMessage, returning its bool. No state is kept here, so the calls
 * can be made in any order.
 */
using com.dalneVex.valvaNix.client.utility;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace com.dalneVex.valvaNix.client.messageHandler.profileSystem
{
    public class ProfileSystemHandler : BaseSystemHandler
    {
        public ProfileSystemHandler() : base() {}

        /// <summary>
        /// The user-data and statistics requests carry the same single "userId" int and differ only
        /// in command name.
        /// </summary>
        public bool sendGetUserData(int userId)
        {
            SFSObject fsDataServer = SFSObject.NewInstance();
            fsDataServer.PutInt("userId", userId);
            if (isDebugMode())
            {
                logMgr.logOutgoingInfo("ProfileSystemHandler.sendGetUserData userId=" + userId);
            }
            return sendMessage(new ExtensionRequest("getUserData", fsDataServer));
        }

        public bool sendGetUserStatisticsData(int userId)
        {
            SFSObject fsDataServer = SFSObject.NewInstance();
            fsDataServer.PutInt("userId", userId);
            if (isDebugMode())
            {
                logMgr.logOutgoingInfo("ProfileSystemHandler.sendGetUserStatisticsData userId=" + userId);
            }
            return sendMessage(new ExtensionRequest("getUserStatisticsData", fsDataServer));
        }

        /// <summary>
        /// All five fields are sent on every call; sex, birthDate and country go out as raw strings
        /// with no checks here, so their format is whatever the caller passes.
        /// </summary>
        public bool sendEditUserData( string displayName, string sex, string birthDate, string country, bool hasChangePic )
        {
            SFSObject fsDataServer = SFSObject.NewInstance();
            fsDataServer.PutUtfString("displayName", displayName);
            fsDataServer.PutUtfString("sex", sex);
            fsDataServer.PutUtfString("birthDate", birthDate);
            fsDataServer.PutUtfString("country", country);
            fsDataServer.PutBool("hasChangePic", hasChangePic);
            if ( isDebugMode() )
            {
                logMgr.logOutgoingInfo("ProfileSystemHandler.sendEditUserData displayName=" + displayName + 
                    " / sex=" + sex + " / birthdate=" + birthDate +
                    "/ country=" + country + "/ hasChangePic=" + hasChangePic.ToString());
            }
            return sendMessage(new ExtensionRequest("editUserData", fsDataServer));
        }
    }
}
