/*
 * Fixed zone, extension, version and reconnect values for the SmartFox connection, plus a few
 * mutable statics that the connect path reads and writes. getNetworkConfigData builds the
 * connection settings and, as a side effect, turns encryption on and switches the public key file,
 * so useEncryption reflects the live setting only after it has run.
 */
using Sfs2X.Util;
using UnityEngine;

namespace com.dalneVex.valvaNix.client
{
    public class NetworkConstant
    {
        #region ConstantOnlineData

        public const string PRE_ONLINE_POKER_GAME_ZONE = "PreOnlinePokerGame";
        public const string ONLINE_POKER_GAME_ZONE = "OnlinePokerGame";
        public const string NO_ZONE = "none";

        /// <summary>
        /// Counted down by NetworkManager.update with unscaled frame time while logged in; when it
        /// reaches zero a keep-alive is sent.
        /// </summary>
        public const float KEEP_ALIVE_INTERVAL = 30 * 1;

        public const int GAME_CLIENT_VERSION = 130;

        public const string ROOM_EXTENSION_FOLDER = "OnlinePokerGameRoom";
        public const string ROOM_EXTENSION_CLASS_NAME = "com.dalneVex.valvaNix.serverRoom.OnlinePokerGameRoomExtension";

        public const string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";

        public const string HELP_URL = "http://poker-server.example/help/helpEN.html";
        public const string AVATAR_PATH = "http://127.0.0.1:8087/poker/playerAvatar/";

        public const int MAX_RECONNECT_COUNT = 3;
        public const int RECONNECT_WAIT_TIME = 3;

        public static bool useEncryption;
        public static string serverMode = "DEV_LOCAL_SERVER";
        public static string publicKeyFile = "publicKeyDev";
        public static double SERVER_TIME_DIFF = 0;

        public static ConfigData getNetworkConfigData()
        {
            ConfigData cd = new ConfigData();
            useEncryption = true;
            publicKeyFile = "publicKeyPro";
            cd.Host = "poker-server.example";
            cd.Port = 9933;
            cd.UseBlueBox = false;
            cd.HttpPort = 8080;                        
            cd.HttpsPort = 8443;

            cd.Zone = PRE_ONLINE_POKER_GAME_ZONE;
            cd.Debug = false;

            // PlayerPrefs.GetString returns an empty string for a missing key, so each stored
            // override replaces the built-in default only when present; the host override also
            // sets the UDP host.
            if (PlayerPrefs.GetString("cfgHost") != string.Empty)
            {
                cd.Host = PlayerPrefs.GetString("cfgHost");
                cd.UdpHost = PlayerPrefs.GetString("cfgHost");
            }

            if (PlayerPrefs.GetString("cfgPort") != string.Empty)
            {
                // int.Parse throws a FormatException if the stored port text is not a number, e.g.
                // "99a"; the same applies to the HTTP port below.
                cd.Port = int.Parse(PlayerPrefs.GetString("cfgPort"));
                cd.UdpPort = int.Parse(PlayerPrefs.GetString("cfgPort"));
            }

            if (PlayerPrefs.GetString("cfgHttpPort") != string.Empty)
            {
                cd.HttpPort = int.Parse(PlayerPrefs.GetString("cfgHttpPort"));
            }

            return cd;
        }

        public static bool isSelectableServer()
        {
            return false;
        }

        public static void setServerTimeDiff(double diffTime)
        {
            SERVER_TIME_DIFF = diffTime;
        }

        #endregion
    }
}
