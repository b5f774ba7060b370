/*
 * Encrypts UTF-8 strings with an RSA public key that is loaded once, on the first call to
 * encryptRsa. The key is read from a TextAsset in Resources named by NetworkConstant.publicKeyFile
 * and is XML-deserialized into RSAParameters. All of this state is static and shared by every
 * caller.
 */
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Text;

using UnityEngine;

namespace com.dalneVex.valvaNix.client.security
{
    public class OnlinePokerGameSecurity {
		
		private static  RSACryptoServiceProvider rsaCrypto = null;
		private static RSAParameters rsaPublicKey;
		private static bool initializedRsa = false; 
		
		public OnlinePokerGameSecurity () {
		}
		
		private static void initializeRsa () {
			// Because of the flag, the asset load, the deserialization and the import run only
			// once per process.
			if (!initializedRsa) {
				TextAsset publicKeyAsset = Resources.Load (NetworkConstant.publicKeyFile) as TextAsset;
				StringReader stringReader = new StringReader(publicKeyAsset.text);
				XmlSerializer xs = new XmlSerializer (typeof (RSAParameters));
				
				rsaPublicKey = (RSAParameters) xs.Deserialize (stringReader);
				
				rsaCrypto = new RSACryptoServiceProvider ();
				rsaCrypto.ImportParameters (rsaPublicKey);
				
				initializedRsa = true;
			}
		}
		
		public static byte[] encryptRsa (string clearText) {
			initializeRsa ();
			byte[] clearTextBytes = UTF8Encoding.UTF8.GetBytes (clearText);
			
			// Passing false selects PKCS#1 v1.5 padding. This limits the input to the key size in
			// bytes minus 11, for example 245 bytes with a 2048-bit key.
			return rsaCrypto.Encrypt (clearTextBytes, false);
		}

	}
}
