// Date: 05/08/2013
// Des:  Standard for all logger

using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	/// <summary>
	/// ConsoleLogger and ScreenLogger write a message only when loggerLevel, read as an integer, is
	/// no higher than that method's level; the parameterless constructor starts at
	/// LOGGER_LEVEL_DEBUG.
	/// </summary>
	public abstract class BaseLogger
	{
		// Member
		protected LoggerLevel loggerLevel;
		
		// Contructor
		protected BaseLogger
			() { this.loggerLevel = LoggerLevel.LOGGER_LEVEL_DEBUG; }
		protected BaseLogger
			(LoggerLevel loggerLevel) { this.loggerLevel = loggerLevel; }
		
		// Logger method
		public abstract void logDebug(string message);
		public abstract void logInfo(string message);
		public abstract void logIncomingInfo(string message);
		public abstract void logOutgoingInfo(string message);
		public abstract void logWarning(string message);
		public abstract void logError(string message);

		// Getter/Setter
		public LoggerLevel getLoggerLevel() { return this.loggerLevel; }
		/// <summary>
		/// LogManager calls this to give every logger it holds the same level.
		/// </summary>
		public void setLoggerLevel(LoggerLevel loggerLevel) { this.loggerLevel = loggerLevel; }
	}
}
