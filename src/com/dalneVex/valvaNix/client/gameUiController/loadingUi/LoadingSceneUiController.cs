using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.dalneVex.valvaNix.client.gameUiController.loadingUi {
	/// <summary>
	/// Root of the "loading" scene: it loads the scene named by setNextScene (the login scene by
	/// default).
	/// </summary>
	public class LoadingSceneUiController : MonoBehaviour {

		private static string nextScene = "login";

		public static void setNextScene(string sceneName) {
			nextScene = sceneName;
		}

		void Start () {
			SceneManager.LoadScene(nextScene);
		}
	}
}
