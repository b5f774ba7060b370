using UnityEngine;

namespace com.dalneVex.valvaNix.client.gameSettings
{
	/// <summary>
	/// Vibrates the handset for feedback unless vibration is switched off; the switch is kept in
	/// PlayerPrefs.
	/// </summary>
	public class VibrationManager
	{
		private static VibrationManager vibrationMgr;

		private bool vibrationEnable = true;

		public static VibrationManager getSingleton()
		{
			if (vibrationMgr == null)
			{
				vibrationMgr = new VibrationManager();
			}
			return vibrationMgr;
		}

		public void loadVibrationSettings()
		{
			vibrationEnable = PlayerPrefs.GetString("vibrationEnable") != "False";
		}

		public void saveVibrationSettings()
		{
			PlayerPrefs.SetString("vibrationEnable", vibrationEnable.ToString());
		}

		public void setEnableVibration(bool enable)
		{
			vibrationEnable = enable;
		}

		public bool isVibrationEnable()
		{
			return vibrationEnable;
		}

		/// <summary>
		/// The handset has one fixed pulse, so the duration only says that a pulse is wanted.
		/// </summary>
		public void vibrate(float duration)
		{
			if (vibrationEnable && duration > 0)
			{
				Handheld.Vibrate();
			}
		}

		/// <summary>
		/// A pattern: one pulse for every interval that the duration starts.
		/// </summary>
		public void vibrate(float duration, float interval)
		{
			int pulses = interval > 0 ? Mathf.CeilToInt(duration / interval) : 1;
			for (int i = 0; i < pulses; i++)
			{
				vibrate(duration);
			}
		}
	}
}
