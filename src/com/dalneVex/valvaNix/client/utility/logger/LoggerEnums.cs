/*
 * Logger output kinds (console, screen, file) and severity levels ordered from debug at 0 to error
 * at 3.
 */
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.utility.logger  {
	public enum LoggerType {
		CONSOLE_LOGGER = 1,
		SCREEN_LOGGER = 2,
		FILE_LOGGER = 3,
	};
	public enum LoggerLevel {
		LOGGER_LEVEL_DEBUG = (byte) 0,
		LOGGER_LEVEL_INFO = (byte)1,
		LOGGER_LEVEL_WARNING = (byte)2,
		LOGGER_LEVEL_ERROR = (byte)3
	};
}
