/*
 * A persistent MonoBehaviour singleton that changes screen orientation. The public method starts a
 * coroutine that locks to Portrait or LandscapeLeft and waits until the reported orientation
 * changes. It then, if asked, allows auto-rotation only between the two landscape or the two
 * portrait variants. getSingleton returns null until the first instance has run Awake.
 */
using UnityEngine;
using System.Collections;

namespace com.dalneVex.valvaNix.client.utility
{
	public class ScreenUtility : MonoBehaviour
	{

		static ScreenUtility screenUtility = null;

		#region singleton
		public static ScreenUtility getSingleton ()
		{
			// Returns null before any instance has run Awake.
			return screenUtility;
		}
		#endregion
		
		#region Mono behaviour methods
		void Awake ()
		{
			// Later instances are not registered, but they are not destroyed either, so they stay
			// in the scene.
			if (screenUtility == null)
			{
				screenUtility = this;
				DontDestroyOnLoad (gameObject);
			}
		}

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		#endregion

		#region public methods
		public void changeScreenOrientation (bool portrait, bool allowRotation) {
			StartCoroutine(changeOrientationCoroutine((portrait)?ScreenOrientation.Portrait:ScreenOrientation.LandscapeLeft, allowRotation));
		}


		IEnumerator changeOrientationCoroutine(ScreenOrientation orientation, bool allowRotation) {
			ScreenOrientation prevOrientation = Screen.orientation;
			// If the orientation already matches, the method exits before any autorotate flags
			// change, even when allowRotation differs from the last call.
			if (orientation == prevOrientation) {
				yield break;
			}
			Screen.orientation = orientation;
			// The check runs once per frame. If the platform never reports a different
			// orientation, the coroutine never resumes.
			yield return new WaitWhile (() => Screen.orientation == prevOrientation);
			// When rotation is not allowed, the orientation stays locked to the value set above.
			if (allowRotation) {
				if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) {
					Screen.autorotateToLandscapeLeft = true;
					Screen.autorotateToLandscapeRight = allowRotation?true:false;			
					Screen.autorotateToPortrait = false;
					Screen.autorotateToPortraitUpsideDown = false;		
				} else if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;			
					Screen.autorotateToPortrait = true;
					Screen.autorotateToPortraitUpsideDown = allowRotation?true:false;
				}
				// Switching to AutoRotation after the flags are set lets the device rotate only
				// among the orientations that are enabled.
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}


		/// <summary>
		/// Sets the same flags as the coroutine, but without first locking the orientation or
		/// waiting. With allowRotation false it changes nothing.
		/// </summary>
		private void changeOrientation(ScreenOrientation orientation, bool allowRotation) {
			ScreenOrientation prevOrientation = Screen.orientation;
			if (orientation == prevOrientation) {
				return;
			}
			if (allowRotation) {
				if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) {
					Screen.autorotateToLandscapeLeft = true;
					Screen.autorotateToLandscapeRight = allowRotation?true:false;			
					Screen.autorotateToPortrait = false;
					Screen.autorotateToPortraitUpsideDown = false;		
				} else if (orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown) {
					Screen.autorotateToLandscapeLeft = false;
					Screen.autorotateToLandscapeRight = false;			
					Screen.autorotateToPortrait = true;
					Screen.autorotateToPortraitUpsideDown = allowRotation?true:false;
				}
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}
		#endregion
	}
}
