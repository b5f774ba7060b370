/*
 * Lazily created singleton holding the local player's data, which stays null until
 * setLocalUserData is called, so callers of getLocalUserData must handle null.
 */
using com.dalneVex.valvaNix.common.networkObject;

namespace com.dalneVex.valvaNix.client
{
    public class UserProfileManager
    {
        private static UserProfileManager userProfileMgr;

        private UserData localUserData;

        #region Constructor

        private UserProfileManager()
        {
            localUserData = null;
        }

        #endregion

        #region Method

        /// <summary>
        /// Every call after the first returns the same instance; setLocalUserData stores the
        /// reference it is given.
        /// </summary>
        public static UserProfileManager getSingleton()
        {
            if (UserProfileManager.userProfileMgr == null)
            {
                UserProfileManager.userProfileMgr = new UserProfileManager();
            }

            return UserProfileManager.userProfileMgr;
        }

        public void setLocalUserData(UserData userData)
        {
            this.localUserData = userData;
        }

        public UserData getLocalUserData()
        {
            return localUserData;
        }
        #endregion
    }
}
