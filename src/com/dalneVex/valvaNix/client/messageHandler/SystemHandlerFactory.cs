/*
 * Turns a SystemHandlerType into the handler object for that subsystem. The common handler lives
 * in the Unity scene, so it is first looked up among existing objects and only built from a prefab
 * when none is found, which keeps a single copy across calls. Every other type gets a new plain
 * instance on each call. Types with no branch give null.
 */
using System;
using UnityEngine;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.profileSystem;
using com.dalneVex.valvaNix.client.messageHandler.roomSystem;
using com.dalneVex.valvaNix.client.messageHandler.gameSystem;
using com.dalneVex.valvaNix.client.messageHandler.financialSystem;
using com.dalneVex.valvaNix.client.messageHandler.socialSystem;
using com.dalneVex.valvaNix.client.messageHandler.tournamentSystem;
using com.dalneVex.valvaNix.client.messageHandler.adminToolSystem;
using com.dalneVex.valvaNix.client.utility.logger;

namespace com.dalneVex.valvaNix.client.messageHandler
{
	public class SystemHandlerFactory
	{
		public SystemHandlerFactory ()
		{
		}

		public static SystemHandler createSystemHandler(SystemHandlerType handlerType)
		{
			if(handlerType == SystemHandlerType.COMMON_SYSTEM_HANDLER)
			{
				CommonSystemHandler commonSystemHandlerInstance = null;
				// Unity names instantiated copies with a "(Clone)" suffix, so this finds one made
				// by an earlier call and reuses its component instead of spawning a second.
				GameObject go =  GameObject.Find("CommonSystemHandler(Clone)");
				if(go == null)
				{
					// The prefab is loaded from the "network/CommonSystemHandler" path under a
					// Resources folder.
					go = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("network/CommonSystemHandler"));
					commonSystemHandlerInstance = go.GetComponent<CommonSystemHandler>();
					if(commonSystemHandlerInstance == null)
					{
						LogManager.getSingleton().logError("SystemHandlerFactory.createSystemHandler failed to create CommonSystemHandler");
					}
				}
				else
				{
					// A found object without this component is logged as a failed cast, and null
					// is still returned.
					commonSystemHandlerInstance = go.GetComponent<CommonSystemHandler>();
					if(commonSystemHandlerInstance == null)
					{
						LogManager.getSingleton().logError("SystemHandlerFactory.createSystemHandler failed to cast CommonSystemHandler");
					}
				}
				// This can be null after either logged failure, so callers need to check it.
				return commonSystemHandlerInstance;
			}
			else if(handlerType == SystemHandlerType.ACCOUNT_SYSTEM_HANDLER)
			{
				// Unlike the common handler, nothing is cached here, so two calls for the same
				// type give two separate handlers.
				return new AccountSystemHandler();
			}
			else if(handlerType == SystemHandlerType.PROFILE_SYSTEM_HANDLER)
			{
				return new ProfileSystemHandler();
			}
			else if(handlerType == SystemHandlerType.ROOM_SYSTEM_HANDLER)
			{
				return new RoomSystemHandler();
			}
			else if(handlerType == SystemHandlerType.GAME_SYSTEM_HANDLER)
			{
				return new GameSystemHandler();
			}
			else if(handlerType == SystemHandlerType.FINANCIAL_SYSTEM_HANDLER)
			{
				return new FinancialSystemHandler();
			}
			else if(handlerType == SystemHandlerType.SOCIAL_SYSTEM_HANDLER)
			{
				return new SocialSystemHandler();
			}
			else if(handlerType == SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER)
			{
				return new TournamentSystemHandler();
			}
			else if(handlerType == SystemHandlerType.ADMIN_TOOL_SYSTEM_HANDLER)
			{
				return new AdminToolSystemHandler();
			}
			
			// Any type without a branch above ends here with null and no log entry.
			return null;
		}
	}
}
