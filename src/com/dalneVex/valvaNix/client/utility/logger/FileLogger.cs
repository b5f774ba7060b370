/*
 * Holds two empty private methods and extends neither BaseLogger nor MonoBehaviour.
 */
using UnityEngine;

namespace com.dalneVex.valvaNix.client.utility.logger
{
	public class FileLogger
	{
		void Start ()
		{
		
		}
	
		void Update ()
		{
		
		}
	}
}
