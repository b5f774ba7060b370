/*
 * Owns the single SmartFox client and the fixed set of system handlers and listeners built on it,
 * and tracks the client's connection state. initialize creates the client, builds one handler and
 * one listener per system type, initializes the handlers, registers the listeners for events, and
 * links the common listener to the common handler. update must be called every frame: it runs at
 * most once per frame, sends a keep-alive on a timer while logged in, dispatches queued SmartFox
 * events and reports a lost connection. The connection state set here gates both the keep-alive
 * timer and which state counts as ready for login.
 */
using System;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.utility.logger;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Protocol.Serialization;
using UnityEngine;
using Sfs2X.Util;

namespace com.dalneVex.valvaNix.client
{
    public class NetworkManager
    {
        #region Attribute

        /// <summary>
        /// Null until initialize runs; accessors that read it directly, such as getLastJoinedRoom
        /// and getRoomList, throw NullReferenceException before that.
        /// </summary>
        private SmartFox smartFox;
        private static NetworkManager networkManager;

        /// <summary>
        /// Keyed by type with at most one entry each, since Dictionary.Add rejects repeats; filled
        /// by addSystemHandler and addSystemListener.
        /// </summary>
        private Dictionary<SystemHandlerType, SystemHandler> systemHandlerList;
        private Dictionary<SystemListenerType, SystemListener> systemListenerList;

        private bool debugMode;
        private string currentZone;

        private ConnectionState connectionState;

        /// <summary>
        /// Seconds left before the next keep-alive; reset to KEEP_ALIVE_INTERVAL on entering
        /// LOGGED_IN and after each send.
        /// </summary>
        private float currentKeepAliveTime;

        private CommonSystemHandler commonSystemHandler;
        private CommonSystemListener commonSystemListener;

        /// <summary>
        /// Set once update has done its work in the current frame; cleared when Time.frameCount
        /// moves on, which is tracked in frameCount.
        /// </summary>
        private bool updated;

        #endregion

        #region Constructor

        private int frameCount;

        public NetworkManager()
        {
            debugMode = true;
            // Because debugMode is set first, this first transition is logged; its "from" value is
            // the enum's default, since connectionState has not been assigned yet.
            setConnectionState(ConnectionState.UN_INITIALIZE);
            preInitialize();
        }

        #endregion

        #region Method

        /// <summary>
        /// Lazily creates the shared instance on first call; later calls return the same object.
        /// </summary>
        public static NetworkManager getSingleton()
        {
            if (NetworkManager.networkManager == null)
            {
                networkManager = new NetworkManager();
            }

            return NetworkManager.networkManager;
        }

        /// <summary>
        /// Resets everything to the pre-connect state without touching connectionState; smartFox is
        /// dropped here, not disconnected, so a caller holding a live client must disconnect it
        /// first, as the restart path does.
        /// </summary>
        private void preInitialize()
        {
            smartFox = null;
            systemHandlerList = new Dictionary<SystemHandlerType, SystemHandler>();
            systemListenerList = new Dictionary<SystemListenerType, SystemListener>();
            currentZone = string.Empty;
            resetKeepAliveTime();
            updated = false;
        }

        public void initialize()
        {
            initialize(false);
        }

        public void initialize(bool forceRestart)
        {
            // Points SmartFox deserialization at this assembly so server objects can be mapped to
            // client classes defined here.
            DefaultSFSDataSerializer.RunningAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            if (forceRestart)
            {
                // Clearing the dictionaries first matters: addSystemHandler uses Dictionary.Add,
                // which throws on a duplicate key if the old entries were still present. The old
                // client is disconnected first, so its connection does not stay open.
                if (smartFox != null) smartFox.Disconnect();
                preInitialize();
            }

            // Makes repeated calls without forceRestart do nothing once a client exists.
            if (smartFox == null)
            {
                smartFox = new SmartFox(debugMode);
                smartFox.UseBlueBox = false;

                // Both dictionaries must be filled before the loops below and before the common
                // handler and listener are looked up, since those lookups return null for absent
                // types.
                addSystemHandler();
                addSystemListener();

                // Initialize all SystemHandler.
                foreach (SystemHandlerType systemHandlerType in systemHandlerList.Keys)
                {
                    systemHandlerList[systemHandlerType].initialize(smartFox);
                }

                // Initialize all SystemListener.	
                foreach (SystemListenerType systemListenerType in systemListenerList.Keys)
                {
                    systemListenerList[systemListenerType].registerEventListener(smartFox);


                }

                // The casts assume the factories return these concrete types for the common
                // entries; the listener then forwards events to the handler, and update relies on
                // both for keep-alive and lost-connection reporting.
                commonSystemHandler = (CommonSystemHandler)getSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER);
                commonSystemListener = (CommonSystemListener)getSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER);
                commonSystemListener.setCommonSystemHandler(commonSystemHandler);

                setConnectionState(ConnectionState.DISCONNECTED);
            }
        }

        /// <summary>
        /// Replaces the handler that update uses for keep-alives, but not the one the common
        /// listener received in initialize; a later initialize that builds a new client overwrites
        /// it again.
        /// </summary>
        public void setCommonSystemHandler(CommonSystemHandler commonSystemHandler)
        {
            this.commonSystemHandler = commonSystemHandler;
        }

        private void addSystemHandler()
        {
            // Dictionary.Add throws ArgumentException on a key already present, so this must run
            // on emptied dictionaries: the first initialize, or after preInitialize on restart.
            systemHandlerList.Add(SystemHandlerType.COMMON_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.COMMON_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ACCOUNT_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.PROFILE_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.PROFILE_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.ROOM_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ROOM_SYSTEM_HANDLER));
            systemHandlerList.Add(SystemHandlerType.GAME_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.GAME_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.FINANCIAL_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.FINANCIAL_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.SOCIAL_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.SOCIAL_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER));

            systemHandlerList.Add(SystemHandlerType.ADMIN_TOOL_SYSTEM_HANDLER, SystemHandlerFactory.createSystemHandler(SystemHandlerType.ADMIN_TOOL_SYSTEM_HANDLER));
        }

        private void addSystemListener()
        {
            systemListenerList.Add(SystemListenerType.COMMON_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.COMMON_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.ACCOUNT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ACCOUNT_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.PROFILE_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.PROFILE_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.ROOM_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ROOM_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.GAME_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.GAME_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.FINANCIAL_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.FINANCIAL_SYSTEM_LISTENER));
            systemListenerList.Add(SystemListenerType.SOCIAL_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.SOCIAL_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.TOURNAMENT_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.TOURNAMENT_SYSTEM_LISTENER));

            systemListenerList.Add(SystemListenerType.ADMIN_TOOL_SYSTEM_LISTENER, SystemListenerFactory.createSystemListener(SystemListenerType.ADMIN_TOOL_SYSTEM_LISTENER));
        }

        public void update()
        {
            // Lets update be called from several places per frame while doing the work once: two
            // calls in frame 120 both see frameCount 120, and the second finds updated already
            // true.
            if (frameCount != Time.frameCount)
            {
                updated = false;
                frameCount = Time.frameCount;
            }

            if (!updated && smartFox != null)
            {
                updated = true;
                if (isLoggedIn())
                {
                    // Example: with the 30-second interval at 60 frames per second, about 1800
                    // frames each subtract roughly 0.0167 before the timer reaches zero and a
                    // keep-alive goes out. Unscaled time keeps the timer running when
                    // Time.timeScale is 0.
                    if (currentKeepAliveTime <= 0)
                    {
                        commonSystemHandler.keepAlive();
                        resetKeepAliveTime();
                    }
                    else
                    {
                        currentKeepAliveTime -= Time.unscaledDeltaTime;
                    }
                }


                // Dispatches queued SmartFox events to the registered listeners on this thread,
                // which can change connectionState before the check below.
                smartFox.ProcessEvents();

                //Force set connection lost incase cannot found channel.
                if (isLoggedIn() && !smartFox.IsConnected)
                {
                    // Raised again on every update while the mismatch lasts, until something moves
                    // the state away from LOGGED_IN.
                    commonSystemListener.fireManualConnectionLost();
                }
            }
        }

        public void resetKeepAliveTime()
        {
            currentKeepAliveTime = NetworkConstant.KEEP_ALIVE_INTERVAL;
        }

        public SystemHandler getSystemHandler(SystemHandlerType systemHandlerType)
        {
            // Returns null for a type that was never added, including any call before initialize.
            if (systemHandlerList.ContainsKey(systemHandlerType))
            {
                return systemHandlerList[systemHandlerType];
            }
            else
            {
                return null;
            }
        }

        public SystemListener getSystemListener(SystemListenerType systemListenerType)
        {
            if (systemListenerList.ContainsKey(systemListenerType))
            {
                return systemListenerList[systemListenerType];
            }
            else
            {
                return null;
            }
        }

        public bool isDebugMode()
        {
            return debugMode;
        }

        /// <summary>
        /// Propagates the flag to handlers and listeners already in the dictionaries; the SmartFox
        /// client receives it through its constructor in initialize.
        /// </summary>
        public void setDebugMode(bool debugMode)
        {
            this.debugMode = debugMode;
            setAllSystemListenerDebugMode();
            setAllSystemHandlerDebugMode();
        }

        private void setAllSystemListenerDebugMode()
        {
            foreach (SystemListenerType systemListenerType in systemListenerList.Keys)
            {
                systemListenerList[systemListenerType].setDebugMode(debugMode);
            }
        }

        private void setAllSystemHandlerDebugMode()
        {
            foreach (SystemHandlerType systemHandlerType in systemHandlerList.Keys)
            {
                systemHandlerList[systemHandlerType].setDebugMode(debugMode);
            }
        }

        internal void setCurrentZone(string zone)
        {
            currentZone = zone;
        }

        internal string getCurrentZone()
        {
            return currentZone;
        }

        /// <summary>
        /// Returns to the state a connected but not logged-in client holds: ENCRYPTED when
        /// encryption is on, otherwise CONNECTED, matching what isValidLoginState accepts.
        /// </summary>
        internal void setLogoutConnectionState()
        {
            if (NetworkConstant.useEncryption)
            {
                setConnectionState(ConnectionState.ENCRYPTED);
            }
            else
            {
                setConnectionState(ConnectionState.CONNECTED);
            }
        }

        internal void setConnectionState(ConnectionState state)
        {
            if (isDebugMode())
            {
                Debug.Log(LogUtility.getCurrentDateTimeString() + ":NetworkManager.setConnectionState from " + connectionState + " to " + state);
            }
            // Any change into LOGGED_IN, including setting it again while already logged in,
            // restarts the keep-alive countdown.
            connectionState = state;

            if (isLoggedIn())
            {
                resetKeepAliveTime();
            }
        }

        public ConnectionState getConnectionState()
        {
            return connectionState;
        }

        public bool isLoggedIn()
        {
            return connectionState == ConnectionState.LOGGED_IN;
        }

        public bool isLoggingIn()
        {
            return connectionState == ConnectionState.LOGGING_IN;
        }

        public bool isConnected()
        {
            return connectionState == ConnectionState.CONNECTED;
        }

        public bool isConnecting()
        {
            return connectionState == ConnectionState.CONNECTING;
        }

        public bool isEncrypted()
        {
            return connectionState == ConnectionState.ENCRYPTED;
        }

        public bool isEncrypting()
        {
            return connectionState == ConnectionState.ENCRYPTING;
        }

        public bool isDisconnected()
        {
            return connectionState == ConnectionState.DISCONNECTED;
        }

        public void LogMsgInTextbox(string logMsg)
        {
            Debug.Log(logMsg);
        }

        public void LogErrorInTextbox(string errorMsg)
        {
            Debug.LogError(errorMsg);
        }

        public void LogWarningInTextbox(string warningMsg)
        {
            Debug.LogWarning(warningMsg);
        }

        public Room getLastJoinedRoom()
        {
            return smartFox.LastJoinedRoom;
        }

        /// <summary>
        /// Ready for a login request only in the pre-login state that matches the encryption
        /// setting; CONNECTED alone is rejected when encryption is on.
        /// </summary>
        public bool isValidLoginState()
        {
            if (NetworkConstant.useEncryption)
            {
                return isEncrypted();
            }
            else
            {
                return isConnected();
            }
        }

        public List<Room> getRoomList()
        {
            return smartFox.RoomList;
        }

        public bool isSmartFoxConnect()
        {
            return smartFox.IsConnected;
        }

        public string getUploadURL()
        {
            return smartFox.HttpUploadURI;
        }

        public string getCurrentIp()
        {
            // Appends the literal port 8080 to the client's current IP.
            return smartFox.CurrentIp + ":8080";
        }
        #endregion
    }
}
