/*
 * Parses server timestamps in "yyyy-MM-dd HH:mm:ss" format with the invariant culture. It measures
 * elapsed seconds against the local clock shifted by NetworkConstant.SERVER_TIME_DIFF and uses
 * that to decide whether a free spin is available.
 */
using System;
using System.Globalization;

namespace com.dalneVex.valvaNix.client.utility
{
    public class TimeUtility {
		public TimeUtility() {
		}

		public static DateTime convertStringToDateTime (string time) {
			return DateTime.ParseExact (time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static double elapseTimeInSecondSince (string time) {
			if (time == string.Empty) {
				// An empty string returns exactly LUCKY_SPIN_TIME, so isFreeSpinAvailable is true
				// when there is no earlier spin. A null string is not empty and makes ParseExact
				// throw.
				return GameConstant.LUCKY_SPIN_TIME;
			}
			DateTime thenTime = convertStringToDateTime (time);
			DateTime nowTime = DateTime.Now.AddSeconds(NetworkConstant.SERVER_TIME_DIFF);
			return (nowTime - thenTime).TotalSeconds;
		}

		public static string getTimeStringFromSecond(int seconds) {
			TimeSpan t = TimeSpan.FromSeconds (seconds);			
			// Whole days are dropped, so 90000 seconds gives "1:00:00".
			return string.Format ("{0:D1}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
		}

		public static bool isFreeSpinAvailable(string lastFreeSpinTime) {
			double elapseTimeInSecond = elapseTimeInSecondSince(lastFreeSpinTime);
			return elapseTimeInSecond >= GameConstant.LUCKY_SPIN_TIME;
		}
    }
}
