/*
 * Sends log messages to the Unity console, each prefixed with the local time and a bar. A call
 * writes only when the logger's level, compared as an integer, is at or below that call's level,
 * so raising the level silences the calls with lower thresholds. Warnings and errors go to Unity's
 * warning and error channels.
 */
using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	public class ConsoleLogger : BaseLogger
	{
		// Constructor
		public ConsoleLogger() : base() {}

		// Logger method
		public override void logDebug(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_DEBUG) {
				Debug.Log(LogUtility.getCurrentDateTimeString() + "| " + message);
			}
		}

		public override void logInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				Debug.Log(LogUtility.getCurrentDateTimeString() + "| " + message);
			}
		}
		
		/// <summary>
		/// Incoming and outgoing messages share the info threshold and differ only by the arrow
		/// after the time.
		/// </summary>
		public override void logIncomingInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				Debug.Log(LogUtility.getCurrentDateTimeString() + "| <= " + message);
			}
		}

		public override void logOutgoingInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				Debug.Log(LogUtility.getCurrentDateTimeString() + "| => " + message);
			}
		}
		
		public override void logWarning(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_WARNING) {
				Debug.LogWarning(LogUtility.getCurrentDateTimeString() + "| " + message);
			}
		}

		public override void logError(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_ERROR) {
				Debug.LogError(LogUtility.getCurrentDateTimeString() + "| " + message);
			}
		}

	}
}
