/*
 * Steps of an automatic login after registration: none, registered, logged out.
 */
namespace com.dalneVex.valvaNix.client.gameUiController.loginUi {
    public enum AutoLoginAfterRegisterStep {
        ALARS_NONE = 0,
        ALARS_REGISTERD = 1,
        ALARS_LOGGEDOUT = 2,
    };
}
