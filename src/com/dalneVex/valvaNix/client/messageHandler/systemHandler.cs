/*
 * Contract for handler objects, which take a network manager, a debug flag and a SmartFox client
 * to initialize with, plus an enum naming nine handler kinds by area.
 */
using Sfs2X;

namespace com.dalneVex.valvaNix.client.messageHandler {
    public interface SystemHandler  {
        void setNetworkManager(NetworkManager nwMgr);
        void setDebugMode(bool debugMode);
        void initialize(SmartFox smartFox);
    }
    public enum SystemHandlerType {
        COMMON_SYSTEM_HANDLER = 0,
        ACCOUNT_SYSTEM_HANDLER = 1,
        PROFILE_SYSTEM_HANDLER = 2,
        ROOM_SYSTEM_HANDLER = 3,
        GAME_SYSTEM_HANDLER = 4,
        FINANCIAL_SYSTEM_HANDLER = 5,
        SOCIAL_SYSTEM_HANDLER = 6,
        TOURNAMENT_SYSTEM_HANDLER = 7,
        ADMIN_TOOL_SYSTEM_HANDLER = 8,
    };
}
