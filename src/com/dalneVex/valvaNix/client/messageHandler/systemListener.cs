/*
 * Contract for listener objects, which take a network manager and a debug flag and register their
 * event listeners on a SmartFox client, plus an enum naming nine listener kinds.
 */
using Sfs2X;

namespace com.dalneVex.valvaNix.client.messageHandler {
    public interface SystemListener  {
        void setNetworkManager(NetworkManager nwMgr);
        void setDebugMode(bool debugMode);
        void registerEventListener(SmartFox smartFox);
    }
    public enum SystemListenerType {
        COMMON_SYSTEM_LISTENER = 0,
        ACCOUNT_SYSTEM_LISTENER = 1,
        PROFILE_SYSTEM_LISTENER = 2,
        ROOM_SYSTEM_LISTENER = 3,
        GAME_SYSTEM_LISTENER = 4,
        FINANCIAL_SYSTEM_LISTENER = 5,
        SOCIAL_SYSTEM_LISTENER = 6,
        TOURNAMENT_SYSTEM_LISTENER = 7,
        ADMIN_TOOL_SYSTEM_LISTENER = 8,
    };
}
