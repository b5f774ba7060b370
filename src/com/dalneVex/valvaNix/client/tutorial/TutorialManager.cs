/*
 * Keeps tutorial progress in PlayerPrefs. A global "tutorial" flag decides whether the tutorial is
 * enabled, and six per-step keys, "tutorial_0" to "tutorial_5", match the enum values. Access goes
 * through a lazily created singleton, and showTutorialTime is a fixed 60 seconds. Marking any step
 * as passed also turns the global flag off.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace com.dalneVex.valvaNix.client.tutorial
{
	public class TutorialManager
	{
		/// <summary>
		/// Each value's number is the suffix of its PlayerPrefs key. A new step needs cases in both
		/// switches and a line in resetTutorial.
		/// </summary>
		public enum TUTORIALSTEP {

			LUCKY_SPIN = 0,
			LOBBY = 1,
			CREATE_ROOM = 2,
			SIT_DIALOG = 3,
			MAIN_GAME = 4,
			MAIN_GAME_RAISE_WIDGET = 5
		}

		private static TutorialManager tutorialManager = null;

		/// <summary>
		/// Nothing in this class changes it, so getShowTutorialTime always returns 60.
		/// </summary>
		private float showTutorialTime = 60.0f;


		#region constructor
		public TutorialManager ()
		{
		}
		#endregion
		#region public methods
		/// <summary>
		/// The constructor is public, so other instances can still be made, but they share the same
		/// PlayerPrefs keys.
		/// </summary>
		public static TutorialManager getSingleton() {
			if (tutorialManager == null) {
				tutorialManager = new TutorialManager ();
			}
			return tutorialManager;
		}

		public float getShowTutorialTime() {
			return this.showTutorialTime;
		}

		public void setEnableTutorialStep(bool enable) {
			if (enable == true) {
				PlayerPrefs.SetInt ("tutorial", 1);
			} else {
				PlayerPrefs.SetInt ("tutorial", 0);
			}
			PlayerPrefs.Save ();
		}

		public bool getEnableTutorialStep() {
			if (!PlayerPrefs.HasKey ("tutorial")) {
				// If the key has never been written, as on a first run, the tutorial counts as
				// enabled.
				return true;
			}
			return PlayerPrefs.GetInt ("tutorial") == 1;
		}

		public bool isPassTutorialStep (TUTORIALSTEP tutorialStep) {
			switch (tutorialStep) {
				case TUTORIALSTEP.LUCKY_SPIN:
					// GetInt returns 0 for a missing key, so a step that was never marked counts
					// as not passed.
					return PlayerPrefs.GetInt ("tutorial_0") == 1;
				case TUTORIALSTEP.LOBBY:
					return PlayerPrefs.GetInt ("tutorial_1") == 1;
				case TUTORIALSTEP.CREATE_ROOM:
					return PlayerPrefs.GetInt ("tutorial_2") == 1;
				case TUTORIALSTEP.SIT_DIALOG:
					return PlayerPrefs.GetInt ("tutorial_3") == 1;
				case TUTORIALSTEP.MAIN_GAME:
					return PlayerPrefs.GetInt ("tutorial_4") == 1;
				case TUTORIALSTEP.MAIN_GAME_RAISE_WIDGET:
					return PlayerPrefs.GetInt ("tutorial_5") == 1;
			}
			// Reached only by enum values outside the six cases, such as a cast from 6. These
			// count as passed.
			return true;
		}

		public void setPassTutorialStep(TUTORIALSTEP tutorialStep) {


			switch (tutorialStep) {
			case TUTORIALSTEP.LUCKY_SPIN:
				PlayerPrefs.SetInt ("tutorial_0", 1);
				break;
			case TUTORIALSTEP.LOBBY:
				PlayerPrefs.SetInt ("tutorial_1", 1);
				break;
			case TUTORIALSTEP.CREATE_ROOM:
				PlayerPrefs.SetInt ("tutorial_2", 1);
				break;
			case TUTORIALSTEP.SIT_DIALOG:
				PlayerPrefs.SetInt ("tutorial_3", 1);
				break;

			case TUTORIALSTEP.MAIN_GAME:
				PlayerPrefs.SetInt ("tutorial_4", 1);
				break;

			case TUTORIALSTEP.MAIN_GAME_RAISE_WIDGET:
				PlayerPrefs.SetInt ("tutorial_5", 1);
				break;
			}
		
			// Any passed step turns off the global flag, so a later getEnableTutorialStep returns
			// false until it is enabled again.
			PlayerPrefs.SetInt ("tutorial", 0);
			PlayerPrefs.Save ();
		}

		/// <summary>
		/// Only the step keys are deleted. The "tutorial" flag stays as it was last stored, and
		/// this method does not call Save.
		/// </summary>
		public void resetTutorial () {
			PlayerPrefs.DeleteKey ("tutorial_0");
			PlayerPrefs.DeleteKey ("tutorial_1");
			PlayerPrefs.DeleteKey ("tutorial_2");
			PlayerPrefs.DeleteKey ("tutorial_3");
			PlayerPrefs.DeleteKey ("tutorial_4");
			PlayerPrefs.DeleteKey ("tutorial_5");
		}
		#endregion
	}
}
