// Date: 05/08/2013
// Des:  Factory that use to produce logger

using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	public class LoggerFactory
	{
		public LoggerFactory() {}

		/// <summary>
		/// Returns a new ConsoleLogger or ScreenLogger, each starting at the debug level from
		/// BaseLogger's default constructor; any other LoggerType returns null.
		/// </summary>
		public static BaseLogger createLogger(LoggerType loggerType) {
			
			if(loggerType == LoggerType.CONSOLE_LOGGER ) 
				return new ConsoleLogger();
			else if(loggerType == LoggerType.SCREEN_LOGGER )
				return new ScreenLogger();
			
			return null;
			
		}
	}
}
