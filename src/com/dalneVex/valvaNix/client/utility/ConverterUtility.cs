/*
 * Static helpers that turn SFS arrays into ArrayLists, format money as dollar strings and round
 * stake values for a slider. The money path is as follows: centi-credit values are multiplied by
 * 0.01, then getChipShortString may scale by 1,000 or 1,000,000 and add a K or M suffix, and
 * getFullChipString does the final number formatting. Zero gives "$0" before any formatting.
 */
using UnityEngine;
using System.Collections;



using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;


namespace com.dalneVex.valvaNix.client.utility
{
    public class ConverterUtility {

		public ConverterUtility() {
		}

		public static ArrayList sfsArrayToArrayList (ISFSArray array) {
			ArrayList arrayList = new ArrayList ();
			// A null array throws NullReferenceException on Size(). An empty one gives an empty
			// list.
			for (int i = 0; i < array.Size (); i++) {
				arrayList.Add (array.GetElementAt (i));
			}
			return arrayList;
		}

		/// <summary>
		/// Example: 250000 becomes 2500, then 2.5 with a K suffix, then "2.50", then "2.5", giving
		/// "$2.5K".
		/// </summary>
		public static string centiCreditToCreditShortString (float centiCredit) {
			if (centiCredit == 0) {
				return "$0";
			}
			return getChipShortString(centiCredit*0.01f);
		}

		public static string getChipShortString(float chipValue) {
			if (chipValue == 0) {
				return "$0";
			}
			// The M check must come before the K check. Otherwise 2,000,000 would become
			// "$2,000K".
			if (chipValue >= 1000000) {
				return getFullChipString (chipValue/1000000f) + "M";
			}
			if (chipValue >= 1000) {
				return getFullChipString (chipValue/1000) + "K";

			}
			return getFullChipString (chipValue);
		}

		public static string centiCreditToCreditString (float centiCredit) {
			if (centiCredit == 0) {
				return "$0";
			}
			return getFullChipString(centiCredit*0.01f);
		}

		public static string getFullChipString(float chipValue) {
			// The "N" format uses the current culture, with two decimals and group separators, so
			// 1234.5 becomes "1,234.50" in an English culture.
			string valueString = chipValue.ToString ("N");

			// Whole values lose their ".00", so 1000 becomes "1,000". Then a single trailing zero
			// after a decimal point is cut, so "1,234.50" becomes "1,234.5".
			valueString = valueString.Replace(".00", string.Empty);
			if (valueString.IndexOf(".") > 0) {
				if (valueString.Substring(valueString.Length - 1) == "0") {
					valueString = valueString.Substring(0, valueString.Length - 1);
				}
			}

			return "$" + valueString;
		}

		/// <summary>
		/// Integer division runs before the float cast, so RoundToInt gets a whole number and the
		/// stake is truncated downward. Below 100 it is kept as is. Otherwise it is cut to its two
		/// leading digits, so 1599 gives 15 and then 1500, and 45678 gives 45000.
		/// </summary>
		public static int getSlideStakeIntValue(string roomGroup , int stake) {

			if (roomGroup == "club") {
				if (stake <= 100) {
					int retVal = Mathf.RoundToInt ((float)stake);
					return retVal;
				} else if (stake <= 1000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 10));
					return retVal * 10;
				} else if (stake <= 10000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 100));
					return retVal * 100;
				} else if (stake <= 100000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 1000));
					return retVal * 1000;
				} else if (stake <= 1000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 10000));
					return retVal * 10000;
				} else if (stake <= 10000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 100000));
					return retVal * 100000;
				} else if (stake <= 100000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 1000000));
					return retVal * 1000000;
				} else if (stake <= 1000000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 10000000));
					return retVal * 10000000;
				} else if (stake <= 10000000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 100000000));
					return retVal * 100000000;
				}
				return stake;
			} else {
				// This path handles every room group other than "club". It has the same steps but
				// stops at 100,000,000.
				if (stake <= 100) {
					int retVal = Mathf.RoundToInt ((float)stake);
					return retVal;
				} else if (stake <= 1000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 10));
					return retVal * 10;
				} else if (stake <= 10000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 100));
					return retVal * 100;
				} else if (stake <= 100000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 1000));
					return retVal * 1000;
				} else if (stake <= 1000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 10000));
					return retVal * 10000;
				} else if (stake <= 10000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 100000));
					return retVal * 100000;
				} else if (stake <= 100000000) {
					int retVal = Mathf.RoundToInt ((float)(stake / 1000000));
					return retVal * 1000000;
				}
				// Stakes above 100,000,000 are returned unchanged here, while "club" would still
				// truncate them. For example, club turns 123,456,789 into 120,000,000.
				return stake;
			}
		}
	}
}
