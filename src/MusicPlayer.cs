using UnityEngine;

/// <summary>
/// The music object that lives through every scene. Its own AudioListener serves the menus and is
/// switched off while a game runs, since the player camera brings one. The music plays while the
/// music option is on.
/// </summary>
public class MusicPlayer : AySingleton<MusicPlayer>
{
	public AudioClip[] screams;

	public bool auxAudioListenerEnabled
	{
		get { return GetComponent<AudioListener>() != null && GetComponent<AudioListener>().enabled; }
		set
		{
			AudioListener listener = GetComponent<AudioListener>();
			if (listener != null)
			{
				listener.enabled = value;
			}
		}
	}

	void Update()
	{
		LSApplication app = AySingleton<LSApplication>.instance;
		if (audio == null || app == null)
		{
			return;
		}

		if (app.musicEnabled && !audio.isPlaying)
		{
			audio.Play();
		}
		else if (!app.musicEnabled && audio.isPlaying)
		{
			audio.Stop();
		}
	}

	/// <summary>
	/// One of the scream clips at random, or null when there are none.
	/// </summary>
	public AudioClip GetRandomScream()
	{
		if (screams == null || screams.Length == 0)
		{
			return null;
		}
		return screams[Random.Range(0, screams.Length)];
	}
}
