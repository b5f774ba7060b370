/*
 * Hides its own object once the show time read from TutorialManager on each enable runs out, or on
 * any frame that has a touch.
 */
namespace com.dalneVex.valvaNix.gameCore.gameUi {
	using UnityEngine;
	using com.dalneVex.valvaNix.client.tutorial;

	public class TutorialUi : MonoBehaviour {

		private float currentShowTimer;

		void Start () {

		}

		void Update () {
			// A show time of zero or less never starts the countdown, which leaves a touch as the
			// only way to hide.
			if (currentShowTimer > 0) {
				currentShowTimer -= Time.deltaTime;
				if (currentShowTimer <= 0f) {
					currentShowTimer = 0f;
					hideTutorial ();
				}
			}

			if (Input.touchCount > 0) {
				hideTutorial ();
			}

		}

		void OnEnable () {
			currentShowTimer = TutorialManager.getSingleton().getShowTutorialTime();
		}
	
		void hideTutorial(){
			NGUITools.SetActive(gameObject, false);
		}
	}
}
