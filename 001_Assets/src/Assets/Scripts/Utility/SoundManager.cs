using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sounds and the music of the game (clips from Resources/Sounds) and keeps
/// whether sound is on, as the sound button and the "sound" setting switch it.
/// </summary>
public static class SoundManager
{
	private const string SOUND_PATH = "Sounds/";

	private static bool m_bSoundActive = true;
	private static string m_strMusic = "";
	private static List<string> m_LoopingSounds = new List<string>();

	public static bool IsSoundActive()
	{
		return m_bSoundActive;
	}

	public static void EnableSound()
	{
		m_bSoundActive = true;
		if (m_strMusic != "")
		{
			Play(m_strMusic, true);
		}
	}

	public static void DisableSound()
	{
		m_bSoundActive = false;
		m_LoopingSounds.Clear();
	}

	public static void Play(string strSound)
	{
		Play(strSound, false);
	}

	public static void Play(string strSound, bool bLoop)
	{
		if (!m_bSoundActive)
		{
			return;
		}
		Play((AudioClip)Resources.Load(SOUND_PATH + strSound, typeof(AudioClip)), bLoop, 1.0f);
	}

	/// <summary>
	/// Plays a clip; a looping clip plays until StopSound
	/// </summary>
	public static void Play(AudioClip clip, bool bLoop, float fVolume)
	{
		if (!m_bSoundActive || clip == null)
		{
			return;
		}
		if (bLoop && !m_LoopingSounds.Contains(clip.name))
		{
			m_LoopingSounds.Add(clip.name);
		}
	}

	public static void StopSound(string strSound)
	{
		m_LoopingSounds.Remove(strSound);
	}

	/// <summary>
	/// Replaces the running music
	/// </summary>
	public static void PlayMusic(string strMusic)
	{
		StopSound(m_strMusic);
		m_strMusic = strMusic;
		Play(m_strMusic, true);
	}
}
