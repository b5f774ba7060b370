/*
 * Keeps the client's local settings in one lazily created instance: sound and vibration switches
 * are delegated to their own singleton managers, while the username, password and
 * remember-password flag are stored in PlayerPrefs. The password is encrypted with AES using one
 * of ten built-in keys, picked at random on each save, and a fresh random IV, and the ciphertext,
 * IV and key index are stored so loadPassword can reverse it. Login type, social credentials,
 * create-room settings, auto-rebuy and the forbidden-word list are held in memory. Callers set
 * values first and then call the matching save method.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using Sfs2X.Requests.Game;

namespace com.dalneVex.valvaNix.client.gameSettings
{
    public class GameSettingsManager
    {
        private string username;
        private bool firstTimeRegister;
        private string password;

        private string loginType;
        private string socialId;
        private string socialToken;

        private static GameSettingsManager gameSettingsMgr;
        private SoundManager soundMgr;
        private VibrationManager vibrationMgr;

        /// <summary>
        /// Single shared settings object; getCreateGameSetting hands out this instance, so changes
        /// made through it are seen by every later caller.
        /// </summary>
        private SFSGameSettings createRoomSetting = new SFSGameSettings("new room");
        private bool isAutoRebuySetting = true;
        private List<string> forbiddenWordList = new List<string>();
        #region Constructor

        /// <summary>
        /// Fetches the sound and vibration singletons up front; the lazy getters below still
        /// re-fetch if a field is null.
        /// </summary>
        private GameSettingsManager()
        {
            getSoundManager();
            getVibrationManager();
            initialForbiddenWordList();
        }

        #endregion

        #region Method

        public static GameSettingsManager getSingleton()
        {
            if (gameSettingsMgr == null)
            {
                gameSettingsMgr = new GameSettingsManager();
            }

            return gameSettingsMgr;
        }

        private SoundManager getSoundManager()
        {
            if (soundMgr == null)
            {
                soundMgr = SoundManager.getSingleton();
            }

            return soundMgr;
        }

        private VibrationManager getVibrationManager()
        {
            if (vibrationMgr == null)
            {
                vibrationMgr = VibrationManager.getSingleton();
            }

            return vibrationMgr;
        }

        public void loadSettingsData()
        {
            getSoundManager().loadSoundSettings();
            getVibrationManager().loadVibrationSettings();
        }


        public void loadUsername()
        {
            // Leaves username unchanged when nothing is stored.
            if (PlayerPrefs.HasKey("usn"))
            {
                username = PlayerPrefs.GetString("usn");
            }
        }

        public void loadPassword()
        {
            // All three conditions are needed: the flag must be the string "True" and both the
            // ciphertext and its IV must be stored. GetInt returns 0 for a missing key index.
            if (PlayerPrefs.GetString("memPsw") == "True" &&
                PlayerPrefs.HasKey("psw") && PlayerPrefs.HasKey("pswIv"))
            {
                string pswBase64 = PlayerPrefs.GetString("psw");
                string ivBase64 = PlayerPrefs.GetString("pswIv");
                int keyIndex = PlayerPrefs.GetInt("pswKeyIndex");

                // Convert.FromBase64String throws FormatException if either stored value is not
                // valid Base64.
                byte[] iv = System.Convert.FromBase64String(ivBase64);
                byte[] pswEncr = System.Convert.FromBase64String(pswBase64);
                // Same index saved by savePassword, so decryption uses the key that encrypted the
                // text.
                byte[] key = getByteKey(keyIndex);

                password = DecryptStringFromBytes_Aes(pswEncr, key, iv);
            }
        }

        public void saveSettingsData()
        {
            getSoundManager().saveSoundSettings();
            getVibrationManager().saveVibrationSettings();
        }


        public void saveUsername()
        {
            PlayerPrefs.SetString("usn", username);
            PlayerPrefs.Save();
        }

        public void savePassword()
        {
            // Reads the flag that saveMemPassword stores, so that must be called first for the
            // choice to apply; its write is flushed by the Save below.
            if (PlayerPrefs.GetString("memPsw") == "True")
            {
                // The int overload excludes the upper bound, so indexes 0 to 8 are drawn; slot 9
                // is never chosen here, though getByteKey accepts it.
                int keyIndex = UnityEngine.Random.Range(0, 9);
                byte[] key = getByteKey(keyIndex);
                // A new IV on every save means saving the same password twice yields different
                // ciphertext.
                byte[] iv = getRandomByteIv();

                string encrPsw = System.Convert.ToBase64String(EncryptStringToBytes_Aes(password, key, iv));
                string encrIv = System.Convert.ToBase64String(iv);

                PlayerPrefs.SetString("psw", encrPsw);
                PlayerPrefs.SetString("pswIv", encrIv);
                PlayerPrefs.SetInt("pswKeyIndex", keyIndex);
            }
            else
            {
                // Clears the ciphertext alone; pswIv and pswKeyIndex remain stored.
                PlayerPrefs.SetString("psw", string.Empty);

            }
            PlayerPrefs.Save();
        }

        byte[] getRandomByteIv()
        {
            // 16 bytes is the AES block size, the IV length AES requires.
            byte[] ret = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(ret);
            }

            return ret;
        }

        /// <summary>
        /// Aes.Create defaults to CBC mode with PKCS7 padding, so output length is the UTF-8 byte
        /// count rounded up to the next 16-byte multiple: an 8-character ASCII password gives 16
        /// bytes, and a 16-character one gives 32.
        /// </summary>
        static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] iv)
        {
            byte[] encrypted;
            // Create an Aes object
            // with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = iv;

                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {

                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {

                            //Write all data to the stream.
                            swEncrypt.Write(plainText);
                        }
                        // Runs after the writer's using block has closed it, which also closes the
                        // CryptoStream and writes the final padded block; reading the array
                        // earlier would miss that block.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return encrypted;

        }

        /// <summary>
        /// Reverses EncryptStringToBytes_Aes; key and IV must match those used to encrypt, and the
        /// StreamReader decodes UTF-8 by default, matching the writer's encoding.
        /// </summary>
        static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] iv)
        {
            // Declare the string used to hold
            // the decrypted text.
            string plaintext = null;

            // Create an Aes object
            // with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.IV = iv;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;

        }

        /// <summary>
        /// Builds the key table on every call; each entry is 32 bytes, which selects AES-256.
        /// </summary>
        private byte[] getByteKey(int index)
        {
            // Placeholder keys: supply the real 32-byte AES keys, one per index 0 to 9.
            byte[][] keys = {
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32],
                new byte[32]
            };

            // Valid indexes are 0 to 9; any other, such as a stored pswKeyIndex of 12, gives an
            // empty array, and assigning a zero-length key to Aes.Key throws
            // CryptographicException.
            if (index >= 0 && index < 10)
            {
                return keys[index];
            }
            else
            {
                return new byte[0];
            }
        }

        public void saveMemPassword(bool isMemPass)
        {
            // bool.ToString yields "True" or "False", which is why readers compare with "True".
            // The value is not flushed to disk until PlayerPrefs.Save runs.
            PlayerPrefs.SetString("memPsw", isMemPass.ToString());
        }

        public bool getMemPassword()
        {
            return PlayerPrefs.GetString("memPsw") == "True";
        }

        public void setBackgroundMusic(bool bgm)
        {
            getSoundManager().setEnableBackgroundMusic(bgm);
        }

        public bool getBackgroundMusic()
        {
            return getSoundManager().isBackgroundMusicEnable();
        }

        public void setSoundEffect(bool sfx)
        {
            getSoundManager().setEnableSoundEffect(sfx);
        }

        public bool getSoundEffect()
        {
            return getSoundManager().isSoundEffectEnable();
        }

        public void setVibration(bool vbt)
        {
            getVibrationManager().setEnableVibration(vbt);
        }

        public bool getVibration()
        {
            return getVibrationManager().isVibrationEnable();
        }

        public void setUsername(string uname)
        {
            username = uname;
        }

        public string getUsername()
        {
            return username;
        }

        public void setPassword(string pwd)
        {
            password = pwd;
        }

        public string getPassword()
        {
            return password;
        }

        public void setLoginType(string type)
        {
            loginType = type;
        }

        public string getLoginType()
        {
            return loginType;
        }

        public void setSocialId(string id)
        {
            socialId = id;
        }

        public string getSocialId()
        {
            return socialId;
        }

        public void setSocialToken(string token)
        {
            socialToken = token;
        }

        public string getSocialToken()
        {
            return socialToken;
        }

        public SFSGameSettings getCreateGameSetting()
        {
            return createRoomSetting;
        }

        public void setFirstTimeRegister(bool value)
        {
            firstTimeRegister = value;
        }

        public bool isFirstTimeRegister()
        {
            return firstTimeRegister;
        }

        public void setAutorebuy(bool value)
        {
            isAutoRebuySetting = value;
        }

        public bool getAutoRebuySetting()
        {
            return isAutoRebuySetting;
        }

        public void initialForbiddenWordList()
        {

        }

        /// <summary>
        /// Returns the live list, so callers share and can modify the same instance.
        /// </summary>
        public List<string> getForbiiddenWordList()
        {
            return forbiddenWordList;
        }

        #endregion
    }
}
