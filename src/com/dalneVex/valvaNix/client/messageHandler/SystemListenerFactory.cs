/*
 * Builds the listener for a SystemListenerType and returns it as BaseSystemListener. Each
 * recognised type maps to one concrete listener class, and a new object is made on every call.
 * Unlike the handler factory, no listener is looked up in the scene or shared, including the
 * common one.
 */
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.messageHandler.gameSystem;
using com.dalneVex.valvaNix.client.messageHandler.financialSystem;
using com.dalneVex.valvaNix.client.messageHandler.socialSystem;
using com.dalneVex.valvaNix.client.messageHandler.tournamentSystem;
using com.dalneVex.valvaNix.client.messageHandler.adminToolSystem;

namespace com.dalneVex.valvaNix.client.messageHandler
{
	public class SystemListenerFactory
	{
		public SystemListenerFactory ()
		{
		}

		/// <summary>
		/// Callers get a separate instance per call, so any state a listener keeps is not shared
		/// with listeners from earlier calls.
		/// </summary>
		public static BaseSystemListener createSystemListener(SystemListenerType listenerType)
		{
			if(listenerType == SystemListenerType.COMMON_SYSTEM_LISTENER)
			{
				// The common listener is a plain object here, unlike the common handler, which is
				// a scene component.
				return new CommonSystemListener();
			}
			else if(listenerType == SystemListenerType.ACCOUNT_SYSTEM_LISTENER)
			{
				return new AccountSystemListener();
			}
			else if(listenerType == SystemListenerType.PROFILE_SYSTEM_LISTENER)
			{
				return new ProfileSystemListener();
			}
			else if(listenerType == SystemListenerType.ROOM_SYSTEM_LISTENER)
			{
				return new RoomSystemListener();
			}
			else if(listenerType == SystemListenerType.GAME_SYSTEM_LISTENER)
			{
				return new GameSystemListener();
			}
			else if(listenerType == SystemListenerType.FINANCIAL_SYSTEM_LISTENER)
			{
				return new FinancialSystemListener();
			}
			else if(listenerType == SystemListenerType.SOCIAL_SYSTEM_LISTENER)
			{
				return new SocialSystemListener();
			}
			else if(listenerType == SystemListenerType.TOURNAMENT_SYSTEM_LISTENER)
			{
				return new TournamentSystemListener();
			}
			else if(listenerType == SystemListenerType.ADMIN_TOOL_SYSTEM_LISTENER)
			{
				return new AdminToolSystemListener();
			}
			
			// A type with no matching branch returns null without logging, so callers must check
			// the result.
			return null;
		}
	}
}
