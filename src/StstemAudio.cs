using UnityEngine;

/// <summary>
/// Background music and the sound switches. The music and sound-effect switches (1 on, 0 off,
/// on at first) are kept in PlayerPrefs. The music plays on one looping AudioSource that lives
/// across scenes; its clips are Resources "Sound/music/" + the Music name (the plainest place
/// beside the effects in "Sound/effect/").
/// </summary>
public class StstemAudio
{
	public enum Music
	{
		main,
		battle,
	}

	private const string musicSwitchKey = "music_switch";
	private const string soundEffectSwitchKey = "sound_effect_switch";

	private static AudioSource musicSource;
	private static Music curMusic = Music.main;

	public static int GetMusicSwitch()
	{
		return PlayerPrefs.GetInt(musicSwitchKey, 1);
	}

	public static int GetSoundEffectSwitch()
	{
		return PlayerPrefs.GetInt(soundEffectSwitchKey, 1);
	}

	public static void SetSoundEffectSwitch(int value)
	{
		PlayerPrefs.SetInt(soundEffectSwitchKey, value);
		PlayerPrefs.Save();
	}

	// Chooses the music; it plays only while the music switch is on.
	public static void SetMusic(Music music)
	{
		curMusic = music;
		if (GetMusicSwitch() == 1)
		{
			PlayMusic();
		}
	}

	// Turns the music on and plays the current music.
	public static void Play()
	{
		PlayerPrefs.SetInt(musicSwitchKey, 1);
		PlayerPrefs.Save();
		PlayMusic();
	}

	// Turns the music off.
	public static void Stop()
	{
		PlayerPrefs.SetInt(musicSwitchKey, 0);
		PlayerPrefs.Save();
		if (musicSource != null)
		{
			musicSource.Stop();
		}
	}

	private static void PlayMusic()
	{
		if (musicSource == null)
		{
			GameObject obj = new GameObject("StstemAudio");
			GameObject.DontDestroyOnLoad(obj);
			musicSource = obj.AddComponent<AudioSource>();
			musicSource.loop = true;
		}
		musicSource.clip = (AudioClip)Resources.Load("Sound/music/" + curMusic);
		musicSource.Play();
	}
}
