/*
 * Shows and edits user profiles over a network session that another scene has already logged in.
 * Start runs initialize, which takes the log and network singletons and, only when a session is
 * logged in, fetches the common and profile handlers and the profile listener and registers the
 * two response callbacks. Update drives the network manager every frame once it is set. The
 * buttons send get and edit requests through the profile handler, and a successful get response
 * writes the returned display name into the same label the edit button reads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.dalneVex.valvaNix.client;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common.networkObject;

public class ProfileTester : MonoBehaviour
{
    /// <summary>
    /// Serves as both the input for an edit request and the output of a successful get response.
    /// </summary>
    public UILabel displayNameLabel;
    /// <summary>
    /// Its text is parsed as an int user id when the get button is pressed.
    /// </summary>
    public UILabel userIdLabel;

    private NetworkManager nwMgr;
    private LogManager logMgr;
    private CommonSystemHandler commonHdl;
    private ProfileSystemHandler profileHdl;
    private ProfileSystemListener profileLtn;
    
    /// <summary>
    /// nwMgr is assigned before the login check, so Update drives the network manager even when the
    /// check fails and the handler fields stay null.
    /// </summary>
    private void initialize()
    {
        // setup log
        logMgr = LogManager.getSingleton();
        
        // setup network
        nwMgr = NetworkManager.getSingleton();
        // Without a logged-in session, the loggers are added here only to show the error. Handlers
        // are then never fetched, so the profile buttons and the quit handler do nothing.
        if (!nwMgr.isLoggedIn())
        {
            logMgr.addLogger(LoggerType.CONSOLE_LOGGER);
            logMgr.addLogger(LoggerType.SCREEN_LOGGER);
            logMgr.setLogerLevel(LoggerLevel.LOGGER_LEVEL_DEBUG);
            logMgr.logError("Please run from accountTester scene !!!");
            return;
        }
        
        // The casts assume the manager returns these exact types for these keys; any other type
        // makes the cast throw.
        commonHdl = (CommonSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
        profileHdl = (ProfileSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.PROFILE_SYSTEM_HANDLER);
        profileLtn = (ProfileSystemListener) nwMgr.getSystemListener(SystemListenerType.PROFILE_SYSTEM_LISTENER);

        // subscribe callbacks
        profileLtn.setOnGetUserDataRs(onGetUserDataRs);
        profileLtn.setOnEditUserDataRs(onEditUserDataRs);
    }

    private void Start()
    {
        this.initialize();
    }

    private void Update()
    {
        // nwMgr is null only before Start has run initialize.
        if (nwMgr != null)
        {
            nwMgr.update();
        }
    }

    #region ****************** View ******************
    public void onBackButtonClicked()
    {
        // Loads by scene name, so a scene with this exact name must be in the build.
        SceneManager.LoadScene("accountTester");
    }

    public void onGetUserProfileButtonClicked()
    {
        if (profileHdl == null) return;
        int userId = 0;
        // TryParse fails on empty or non-numeric text and on values outside the int range, such as
        // "12a" or "3000000000"; then an error is logged and no request is sent.
        if (!int.TryParse(userIdLabel.text, out userId))
        {
            logMgr.logError("onGetUserProfileButtonClicked fail to parse userId");
            return;
        }
        profileHdl.sendGetUserData(userId);
    }

    public void onEditUserProfileButtonClicked()
    {
        if (profileHdl == null) return;
        // The edit request always edits the logged-in user, so its own fields go with the new name.
        UserData userData = UserProfileManager.getSingleton().getLocalUserData();
        profileHdl.sendEditUserData(displayNameLabel.text, userData.getSex(), userData.getBirthDate(), userData.getCountry(), false);
    }
    #endregion  // View

    #region **************************** profile system callback ****************************
    private void onGetUserDataRs(bool result, string description, UserData userData)
    {
        Debug.Log("onGetUserDataRs result=" + result + ", description=" + description + ", userData=" + userData);
        // On failure the label keeps its old text and userData is not read.
        if (result)
        {
            displayNameLabel.text = userData.getDisplayName();
        }
    }
    
    private void onEditUserDataRs(bool result, string description)
    {
        // Only logs the outcome; the label is not refreshed, so a get request is needed to see the
        // stored name.
        Debug.Log("onEditUserDataRs result=" + result + ", description=" + description);
    }
    
    #endregion  // profile system callback
    
    private void OnApplicationQuit()
    {
        // commonHdl stays null when initialize returned early, with no session to disconnect.
        if (commonHdl != null) commonHdl.disconnect();
    }
}
