/*
 * Aspect-ratio helpers built on a reference canvas. Screens wider than the 1.5555555555 threshold
 * keep a height of 1536 and grow in width. Narrower screens keep a width of 2390 and grow in
 * height. The camera distance comes from that same scaled height.
 */
using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility
{
	public class PlatformUtility
	{
		
		public const int IPHONE_X_NOTCH_WIDTH = 120; 
		public const int IPHONE_X_ROUND_CORNER = 80; 
		public const int IPHONE_X_HOME_BAR_HEIGHT = 40; 

		public static bool isIphoneX(){
			// Always returns false.
			return false;
		}



		public static bool isUltraWideScreen(){
			float aspec = (float) Screen.width/ Screen.height;
			if (aspec > 1.8f) {
				return true;
			}
			return false;
		}

		public static bool isFixHeight(){
			float aspec = (float) Screen.width/ Screen.height;
			// At an aspect of exactly 1.5555555555, both isFixHeight and isFixWidth return false.
			if (aspec > 1.5555555555f) {
				return true;
			}
			return false;
		}

		public static bool isFixWidth(){
			float aspec = (float) Screen.width/ Screen.height;
			if (aspec < 1.5555555555f) {
				return true;
			}
			return false;
		}

		public static int getScaledWidth(){
			float aspec = (float) Screen.width/ Screen.height;
		
			if (aspec < 1.5555555555f) {
				return 2390; // must check 2390/1536, change when resolution is changed
			}
			// Example: at 1920x1080 the aspect is about 1.778, so the width is 2730.
			return (int) (aspec*1536);
		}

		public static int getScaledHeight(){
			float aspec = (float) Screen.width/ Screen.height;
			if (aspec < 1.5555555555f) {
				// Example: at 1024x768 the aspect is about 1.333, which gives a height of about
				// 1792.
				return (int)(2390 / aspec); // must check 2390/1536, change when resolution is changed
			}
			return 1536;
		}

		public static  float getScaledCameraDistance() {
			float aspec = (float) Screen.width/ Screen.height;
			if (aspec < 1.5555555555f) {
				int width = (int) (2390 /aspec); // must check 2390/1536, change when resolution is changed
				// The local is named width but is the same value as getScaledHeight. Half of it
				// times √3 is the distance at which that half-height lies at tan 30°.
				return (width/2)*1.73205080757f;
			}
			// This equals 768 × √3, the same formula applied to the fixed height of 1536.
			return 1330.215f;
		}
	}
}
