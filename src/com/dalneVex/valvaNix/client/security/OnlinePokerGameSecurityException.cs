/*
 * Exception subclass that only passes its message to the base Exception.
 */
using System;

namespace com.dalneVex.valvaNix.client.security
{
	public class OnlinePokerGameSecurityException : Exception {
		public OnlinePokerGameSecurityException (string message) : base (message) {
		}
	}
}
