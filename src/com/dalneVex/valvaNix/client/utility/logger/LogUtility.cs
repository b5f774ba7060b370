/*
 * Turns plain collections and SmartFoxServer client data into bracketed, comma-separated text for
 * log lines, and supplies the timestamp the loggers print. The list and array helpers call
 * ToString on each element. The changed-variable helpers look up each changed name on a user or
 * room and format its value by variable type. sfsObjectToString and sfsArrayToString walk every
 * key or index, read its wrapped type code and hand off to a private overload that fetches the
 * typed value, recursing into nested objects and arrays so the output mirrors the nesting.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

using UnityEngine;

/**
 * Logger Utility
 * 
 * Use this class to convert object to string.
 * Should be time consuming.
 * Best for logging purpose only
 */

namespace com.dalneVex.valvaNix.client.utility.logger
{
	public class LogUtility
	{
		/// <summary>
		/// Local time, so the stamp follows the device clock and time zone; ConsoleLogger and
		/// ScreenLogger put it before every message.
		/// </summary>
		public static string getCurrentDateTimeString() {
			return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		}		
		/// <summary>
		/// For example, elements 1, 2 and 3 give "[1, 2, 3]" and an empty list gives "[]"; a null
		/// element makes ToString throw NullReferenceException.
		/// </summary>
		public static string arrayListToString(ArrayList list) {
			String theString = "[";
			for(int i = 0; i < list.Count; i++)
			{
				// The separator goes before every element except the first, so no comma trails.
				if(i != 0)
				{
					theString += ", ";
				}
				theString += list[i].ToString();
			}
			theString += "]";
			return theString;
		}

		/// <summary>
		/// Same format as arrayListToString, for a typed list.
		/// </summary>
		public static string listToString<T>(List<T> list) {
			String theString = "[";
			for(int i = 0; i < list.Count; i++)
			{
				if(i != 0)
				{
					theString += ", ";
				}
				theString += list[i].ToString();
			}
			theString += "]";
			return theString;
		}
			
		public static string arrayToString<T>(T[] array) {
			String theString = "[";
			for(int i = 0; i < array.Length; i++)
			{
				if(i != 0)
				{
					theString += ", ";
				}
				theString += array[i].ToString();
			}
			theString += "]";
			return theString;
		}

		/// <summary>
		/// changedVars holds variable names as strings. For example, a changed INT named score
		/// holding 10 gives "[score=10]". A name the user no longer has prints NULL, and a type the
		/// switch does not cover prints nothing after the equals sign.
		/// </summary>
		public static string changedUserVariablesToString(User user, ArrayList changedVars) { 
			String theString = "[";
			for(int i = 0; i < changedVars.Count; i++)
			{
				// The cast throws InvalidCastException if an entry is not a string.
				string key = (string)changedVars[i];
				if(i != 0)
				{
					theString += ", ";
				}
				
				UserVariable var = user.GetVariable(key);
				String value = String.Empty;
				if(var == null){
					value = "NULL";
				} else {
					switch (var.Type)
					{
					case VariableType.NULL:
						value = "NULL";
						break;
					case VariableType.BOOL:
						value = var.GetBoolValue().ToString();
						break;
					case VariableType.INT:
						value = var.GetIntValue().ToString();
						break;
					case VariableType.DOUBLE:
						value = var.GetDoubleValue().ToString();
						break;	
					case VariableType.STRING:
						// Strings are appended without quotes, so a string holding NULL reads the
						// same as a missing variable.
						value = var.GetStringValue();
						break;
					case VariableType.OBJECT:
						// Nested values use the same bracketed form, and a null object or array
						// prints [NULL].
						value = sfsObjectToString(var.GetSFSObjectValue());
						break;
					case VariableType.ARRAY:
						value = sfsArrayToString(var.GetSFSArrayValue());
						break;
					}
				}
				theString += key + "=" + value;
			}
			theString += "]";
			return theString;
		}
		
		/// <summary>
		/// Works as changedUserVariablesToString, reading room variables instead.
		/// </summary>
		public static string changedRoomVariablesToString(Room room, ArrayList changedVars) { 
			String theString = "[";
			for(int i = 0; i < changedVars.Count; i++)
			{
				string key = (string)changedVars[i];
				if(i != 0)
				{
					theString += ", ";
				}
				
				RoomVariable var = room.GetVariable(key);
				String value = String.Empty;
				if(var == null){
					value = "NULL";
				} else {
					switch (var.Type)
					{
					case VariableType.NULL:
						value = "NULL";
						break;
					case VariableType.BOOL:
						value = var.GetBoolValue().ToString();
						break;
					case VariableType.INT:
						value = var.GetIntValue().ToString();
						break;
					case VariableType.DOUBLE:
						value = var.GetDoubleValue().ToString();
						break;	
					case VariableType.STRING:
						value = var.GetStringValue();
						break;
					case VariableType.OBJECT:
						value = sfsObjectToString(var.GetSFSObjectValue());
						break;
					case VariableType.ARRAY:
						value = sfsArrayToString(var.GetSFSArrayValue());
						break;
					}
				}
				theString += key + "=" + value;
			}
			theString += "]";
			return theString;
		}

		/// <summary>
		/// Formats one key as key=value, choosing the getter from the type code. Scalars are joined
		/// by string concatenation, so booleans print True or False and numbers follow the current
		/// culture; a type with no case leaves just key=.
		/// </summary>
		private static string sfsObjectToString(ISFSObject obj, SFSDataType type, string key) { 
			string theString = key + "=";
			switch (type)
			{
				case SFSDataType.BOOL:
					theString += obj.GetBool(key);
					break;
				case SFSDataType.BOOL_ARRAY:
					theString += arrayToString<Boolean>(obj.GetBoolArray(key));
					break;
				case SFSDataType.BYTE:
					theString += obj.GetByte(key);
					break;
				case SFSDataType.BYTE_ARRAY:
					// ByteArray wraps the bytes, and each byte is printed as a decimal number.
					theString += arrayToString<Byte>(obj.GetByteArray(key).Bytes);
					break;
				case SFSDataType.CLASS:
					// Class values print whatever their own ToString returns.
					theString += obj.GetClass(key).ToString();
					break;
				case SFSDataType.DOUBLE:
					theString += obj.GetDouble(key);
					break;
				case SFSDataType.DOUBLE_ARRAY:
					theString += arrayToString<Double>(obj.GetDoubleArray(key));
					break;
				case SFSDataType.FLOAT:
					theString += obj.GetFloat(key);
					break;
				case SFSDataType.FLOAT_ARRAY:
					theString += arrayToString<float>(obj.GetFloatArray(key));
					break;
				case SFSDataType.INT:
					theString += obj.GetInt(key);
					break;
				case SFSDataType.INT_ARRAY:
					theString += arrayToString<int>(obj.GetIntArray(key));
					break;
				case SFSDataType.LONG:
					theString += obj.GetLong(key);
					break;
				case SFSDataType.LONG_ARRAY:
					theString += arrayToString<long>(obj.GetLongArray(key));
					break;
				case SFSDataType.NULL:
					theString += "NULL";
					break;
				case SFSDataType.SFS_ARRAY:
					theString += sfsArrayToString(obj.GetSFSArray(key));
					break;
				case SFSDataType.SFS_OBJECT:
					theString += sfsObjectToString(obj.GetSFSObject(key));
					break;
				case SFSDataType.SHORT:
					theString += obj.GetShort(key);
					break;
				case SFSDataType.SHORT_ARRAY:
					theString += arrayToString<short>(obj.GetShortArray(key));
					break;
				case SFSDataType.TEXT:
					theString += obj.GetText(key);
					break;
				case SFSDataType.UTF_STRING:
					theString += obj.GetUtfString(key);
					break;
				case SFSDataType.UTF_STRING_ARRAY:
					theString += arrayToString<string>(obj.GetUtfStringArray(key));
					break;
			}
			return theString;
		}

		/// <summary>
		/// A null object gives "[NULL]" and an empty one gives "[]". Keys appear in the order
		/// GetKeys returns them, so an int a of 1 and a bool b of true give "[a=1, b=True]".
		/// </summary>
		public static string sfsObjectToString(ISFSObject obj) { 
			if(obj == null){
				return "[NULL]";
			}
			
			String theString = "[";
			String[] keyArray = obj.GetKeys();
			for(int i = 0; i < keyArray.Length; i++)
			{
				if(i != 0)
				{
					theString += ", ";
				}

				SFSDataWrapper data = obj.GetData(keyArray[i]);
				// The wrapper's raw type code is cast to SFSDataType to pick the case.
				theString += sfsObjectToString(obj, (SFSDataType)data.Type, keyArray[i]);
			}
			
			theString += "]";
			return theString;
		}

		/// <summary>
		/// Element version of the keyed overload with no prefix, so an array holding 1 and x gives
		/// "[1, x]".
		/// </summary>
		private static string sfsArrayToString(ISFSArray obj, SFSDataType type, int index) { 
			string theString = string.Empty;
			switch (type)
			{
				case SFSDataType.BOOL:
					theString += obj.GetBool(index);
					break;
				case SFSDataType.BOOL_ARRAY:
					theString += arrayToString<Boolean>(obj.GetBoolArray(index));
					break;
				case SFSDataType.BYTE:
					theString += obj.GetByte(index);
					break;
				case SFSDataType.BYTE_ARRAY:
					theString += arrayToString<Byte>(obj.GetByteArray(index).Bytes);
					break;
				case SFSDataType.CLASS:
					theString += obj.GetClass(index).ToString();
					break;
				case SFSDataType.DOUBLE:
					theString += obj.GetDouble(index);
					break;
				case SFSDataType.DOUBLE_ARRAY:
					theString += arrayToString<Double>(obj.GetDoubleArray(index));
					break;
				case SFSDataType.FLOAT:
					theString += obj.GetFloat(index);
					break;
				case SFSDataType.FLOAT_ARRAY:
					theString += arrayToString<float>(obj.GetFloatArray(index));
					break;
				case SFSDataType.INT:
					theString += obj.GetInt(index);
					break;
				case SFSDataType.INT_ARRAY:
					theString += arrayToString<int>(obj.GetIntArray(index));
					break;
				case SFSDataType.LONG:
					theString += obj.GetLong(index);
					break;
				case SFSDataType.LONG_ARRAY:
					theString += arrayToString<long>(obj.GetLongArray(index));
					break;
				case SFSDataType.NULL:
					theString += "NULL";
					break;
				case SFSDataType.SFS_ARRAY:
					// Recursion depth follows the nesting depth of the data.
					theString += sfsArrayToString(obj.GetSFSArray(index));
					break;
				case SFSDataType.SFS_OBJECT:
					theString += sfsObjectToString(obj.GetSFSObject(index));
					break;
				case SFSDataType.SHORT:
					theString += obj.GetShort(index);
					break;
				case SFSDataType.SHORT_ARRAY:
					theString += arrayToString<short>(obj.GetShortArray(index));
					break;
				case SFSDataType.TEXT:
					theString += obj.GetText(index);
					break;
				case SFSDataType.UTF_STRING:
					theString += obj.GetUtfString(index);
					break;
				case SFSDataType.UTF_STRING_ARRAY:
					theString += arrayToString<string>(obj.GetUtfStringArray(index));
					break;
			}
			
			return theString;
		}

		/// <summary>
		/// Null gives "[NULL]", and indexes run from 0 up to Size() - 1.
		/// </summary>
		public static string sfsArrayToString(ISFSArray sfsArray){ 
			if(sfsArray == null){
				return "[NULL]";
			}
			
			String theString = "[";
			for(int i = 0; i < sfsArray.Size(); i++)
			{
				if(i != 0)
				{
					theString += ", ";
				}
				
				// The wrapped element supplies the type code for index i.
				SFSDataWrapper data = sfsArray.GetWrappedElementAt(i);
				theString += sfsArrayToString(sfsArray, (SFSDataType)data.Type, i);
			}
			theString += "]";
			return theString;
		}
	}
}
