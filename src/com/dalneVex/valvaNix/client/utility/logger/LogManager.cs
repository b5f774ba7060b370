// Date: 05/08/2013
// Des:  Singleton class that use to manage the log

using System.Collections.Generic;
using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	/// <summary>
	/// Lazily created single instance that passes every log call to each registered logger, at most
	/// one per LoggerType. Each logger then applies its own level filter, and with none registered
	/// the calls do nothing.
	/// </summary>
	public class LogManager
	{
		// Static member
		private static LogManager logMgr;

		private Dictionary<LoggerType, BaseLogger> loggerList;
		
		/// <summary>
		/// Level handed to loggers added later, so setting it before or after addLogger leaves all
		/// loggers on the same level.
		/// </summary>
		private LoggerLevel loggerLevel;
		
		// Static function
		public static LogManager getSingleton()
		{
			if(logMgr == null) {
				logMgr = new LogManager();
			}
			
			return logMgr;
		}

		private LogManager() {
			this.loggerList = new Dictionary<LoggerType, BaseLogger>();
			this.loggerLevel = LoggerLevel.LOGGER_LEVEL_DEBUG;
		}

		public void setLogerLevel(LoggerLevel loggerLevel) {
			this.loggerLevel = loggerLevel;
			foreach(BaseLogger logger in this.loggerList.Values) {
				logger.setLoggerLevel(loggerLevel);
			}
		}

		public void addLogger(LoggerType loggerType) {
			if(!this.loggerList.ContainsKey(loggerType)) {
				this.loggerList.Add(loggerType, LoggerFactory.createLogger(loggerType));
				// A new logger starts at the debug level from its constructor, so this overrides
				// it with the manager's current level.
				this.loggerList[loggerType].setLoggerLevel(this.loggerLevel);
			} else {
				// A second add of the same type keeps the existing logger and only warns.
				Debug.LogWarning("LogManager.addLogger already added " + loggerType);
			}
		}

		public void logDebug(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logDebug(message);
			}
		}

		public void logInfo(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logInfo(message);
			}
		}
		
		public void logIncomingInfo(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logIncomingInfo(message);
			}
		}

		public void logOutgoingInfo(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logOutgoingInfo(message);
			}
		}
		
		public void logWarning(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logWarning(message);
			}
		}
		
		public void logError(string message) {
			foreach(BaseLogger logger	in this.loggerList.Values) {
				logger.logError(message);
			}
		}

	}
}
