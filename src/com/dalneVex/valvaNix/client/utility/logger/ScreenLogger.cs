/*
 * Writes log lines into an NGUI text list in the scene, wrapping each in a color tag chosen by
 * kind and closing it with [-]. The same level test as ConsoleLogger decides which calls write.
 * The list is searched for on first use and cached. While it cannot be found, messages are dropped
 * and the search repeats on the next call.
 */
using System;
using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	public class ScreenLogger : BaseLogger
	{
		/// <summary>
		/// Unity's null test also reports a destroyed component as null, which sends getLogWindow
		/// back to searching.
		/// </summary>
		private UITextList logWindow;
		
		public ScreenLogger () : base() {}

		private UITextList getLogWindow() {
			if(logWindow == null) {
				// Tries a short path first, then the same path under a root named UI Root (3D);
				// GameObject.Find only returns active objects.
				GameObject screenLoggerObject = GameObject.Find("ScreenLogger/logArea");
				if(screenLoggerObject == null) {
					screenLoggerObject = GameObject.Find("UI Root (3D)/ScreenLogger/logArea");
				}
				if(screenLoggerObject != null) {
					logWindow = screenLoggerObject.GetComponent<UITextList>();
				}
			}
			return logWindow;
		}

		public override void logDebug(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_DEBUG) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					logWindow.Add("[777777]" + LogUtility.getCurrentDateTimeString() + "| " + message + "[-]");
				}
			}
		}
		
		public override void logInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					logWindow.Add("[007777]" + LogUtility.getCurrentDateTimeString() + "| " + message + "[-]");
				}
			}
		}
		
		public override void logIncomingInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					// Each result=fail inside an incoming message gets its own color, and its [-]
					// returns the rest of the line to the incoming color.
					message = message.Replace("result=fail", "[770000]result=fail[-]");
					logWindow.Add("[007700]" + LogUtility.getCurrentDateTimeString() + "| <= " + message +  "[-]");
				}
			}
		}
		
		public override void logOutgoingInfo(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_INFO) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					logWindow.Add("[000077]" + LogUtility.getCurrentDateTimeString() + "| => " + message +  "[-]");
				}
			}
		}
		
		public override void logWarning(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_WARNING) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					logWindow.Add("[777700]" + LogUtility.getCurrentDateTimeString() + "| " + message +  "[-]");
				}
			}
		}
		
		public override void logError(string message)
		{
			if ((int)this.loggerLevel <= (int)LoggerLevel.LOGGER_LEVEL_ERROR) {
				UITextList logWindow = getLogWindow();
				if(logWindow != null) {
					logWindow.Add("[770000]" + LogUtility.getCurrentDateTimeString() + "| " + message +  "[-]");
				}
			}
		}
	}
}
