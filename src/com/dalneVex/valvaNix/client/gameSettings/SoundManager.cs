using System.Collections.Generic;
using UnityEngine;

namespace com.dalneVex.valvaNix.client.gameSettings
{
	/// <summary>
	/// Plays the named background music and sound effects through one object kept across scenes;
	/// each kind can be switched off, and the switches are kept in PlayerPrefs.
	/// </summary>
	public class SoundManager
	{
		private static SoundManager soundMgr;

		private bool backgroundMusicEnable = true;
		private bool soundEffectEnable = true;
		private AudioSource bgmSource;
		private AudioSource sfxSource;
		private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		public static SoundManager getSingleton()
		{
			if (soundMgr == null)
			{
				soundMgr = new SoundManager();
			}
			return soundMgr;
		}

		public void loadSoundSettings()
		{
			backgroundMusicEnable = PlayerPrefs.GetString("bgmEnable") != "False";
			soundEffectEnable = PlayerPrefs.GetString("sfxEnable") != "False";
		}

		public void saveSoundSettings()
		{
			PlayerPrefs.SetString("bgmEnable", backgroundMusicEnable.ToString());
			PlayerPrefs.SetString("sfxEnable", soundEffectEnable.ToString());
		}

		public void setEnableBackgroundMusic(bool enable)
		{
			backgroundMusicEnable = enable;
			if (!enable)
			{
				stopBackgroundMusic();
			}
		}

		public bool isBackgroundMusicEnable()
		{
			return backgroundMusicEnable;
		}

		public void setEnableSoundEffect(bool enable)
		{
			soundEffectEnable = enable;
		}

		public bool isSoundEffectEnable()
		{
			return soundEffectEnable;
		}

		public void playBackgroundMusic(string clipName)
		{
			if (backgroundMusicEnable)
			{
				getSources();
				bgmSource.clip = getClip(clipName);
				bgmSource.loop = true;
				bgmSource.Play();
			}
		}

		public void stopBackgroundMusic()
		{
			if (bgmSource != null)
			{
				bgmSource.Stop();
			}
		}

		public void playSoundEffect(string clipName)
		{
			if (soundEffectEnable)
			{
				getSources();
				sfxSource.PlayOneShot(getClip(clipName));
			}
		}

		/// <summary>
		/// The sources live on one object that survives scene loads; it is made again if a scene
		/// reset destroyed it.
		/// </summary>
		private void getSources()
		{
			if (bgmSource == null || bgmSource.gameObject == null)
			{
				GameObject go = new GameObject("SoundManager");
				Object.DontDestroyOnLoad(go);
				bgmSource = go.AddComponent<AudioSource>();
				sfxSource = go.AddComponent<AudioSource>();
			}
		}

		private AudioClip getClip(string clipName)
		{
			if (!clips.ContainsKey(clipName))
			{
				clips[clipName] = AudioClip.Create(clipName, 1, 1, 44100, false);
			}
			return clips[clipName];
		}
	}
}
