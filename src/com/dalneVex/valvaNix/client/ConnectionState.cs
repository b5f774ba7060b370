/*
 * Client connection stages in ascending order, from uninitialized through connecting and
 * encrypting to logged in.
 */
namespace com.dalneVex.valvaNix.client
{
    public enum ConnectionState {
        UN_INITIALIZE = 0,
        DISCONNECTED = 1,
        CONNECTING = 2,
        CONNECTED = 3,
        ENCRYPTING = 4,
        ENCRYPTED = 5,    
        LOGGING_IN = 6,
        LOGGED_IN = 7,   
    };
}
