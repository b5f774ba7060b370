/*
 * Asks the server for one user's profile data and prints part of the reply. Start calls
 * initialize, which takes the profile handler and listener from the network manager singleton,
 * registers onGetUserDataRs as the listener's reply callback, and seeds profileNum with the local
 * user's id. RequestProfileData sends a request for the id it is given. The answer comes back
 * later through the callback, which prints the result flag and the returned username.
 */
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.common.networkObject;
using UnityEngine;
using Sfs2X.Util;
using Sfs2X.Requests;

namespace com.dalneVex.valvaNix.client.GetProfile
{
    public class GetProfileController : MonoBehaviour
    {

        /// <summary>
        /// initialize overwrites any Inspector value with the local user's id, but
        /// RequestProfileData uses its own argument rather than this field.
        /// </summary>
        public int profileNum;

        private ProfileSystemHandler profileHdl;
        private ProfileSystemListener profileLtn;
        private NetworkManager nwMgr;
        private CommonSystemHandler commonHdl;
        private UserProfileManager userProfileMgr;

        private void Start()
        {
            initialize();
        }

        private void initialize()
        {
            nwMgr = NetworkManager.getSingleton();
            commonHdl = (CommonSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
            profileHdl = (ProfileSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.PROFILE_SYSTEM_HANDLER);
            profileLtn = (ProfileSystemListener)nwMgr.getSystemListener(SystemListenerType.PROFILE_SYSTEM_LISTENER);

            profileLtn.setOnGetUserDataRs(onGetUserDataRs);

            userProfileMgr = UserProfileManager.getSingleton();
            UserData userData = userProfileMgr.getLocalUserData();
            profileNum = userData.getUserId();
        }

        //LINKED
        private void onGetUserDataRs(bool result, string description, UserData userData)
        {
           

            print("46 : "+result + " :  " + userData.getUsername());
        }



        public void RequestProfileData(int profileNum) 
        {
            // A false return from sendGetUserData only prints a message; the request is not
            // retried.
            bool result = profileHdl.sendGetUserData(profileNum);
            if (!result)
            {
                print("CANNOT CONNECT TO SERVER");
            }
        }
        

        private void Update()
        {

        }
    }
}
