/*
 * Plays random clips from MusicClips back to back through an AudioSource added in Awake; the
 * on/off and volume settings are held in statics and stored in PlayerPrefs.
 */
using System;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	protected static bool mEnabled = true;
	protected static float mVolume = 1f;
	public AudioClip[] MusicClips;
	protected AudioSource mySource;

	private void Awake()
	{
		mySource = gameObject.AddComponent<AudioSource>();
	}

	protected static MusicPlayer _instance;
	public static MusicPlayer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType(typeof(MusicPlayer)) as MusicPlayer;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Writes to PlayerPrefs only when the value changes.
	/// </summary>
	public static float MusicVolume
	{
		get { return mVolume; }
		set
		{
			if (mVolume != value)
			{
				mVolume = value;
				PlayerPrefs.SetFloat("MusicVolume", mVolume);
			}
		}
	}

	public static bool MusicEnabled
	{
		get { return mEnabled; }
		set
		{
			if (mEnabled == value)
			{
				return;
			}
			mEnabled = value;
			PlayerPrefs.SetInt("MusicEnabled", mEnabled?1:0);
		}
	}

	void Start()
	{
		MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;

		// Assigned to the field directly, so loading the volume writes nothing back.
		mVolume = PlayerPrefs.GetFloat("MusicVolume", mVolume);

	}

	void Update()
	{
		// A new random clip starts whenever nothing is playing and music is on, so tracks can
		// repeat; volume is reapplied every frame while playing.
		if (mySource.isPlaying == false && MusicEnabled)
		{
			mySource.clip = MusicClips[UnityEngine.Random.Range(0, MusicClips.Length)];
			mySource.Play();
		}
		else if(mySource.isPlaying && MusicEnabled == false)
		{
			mySource.Stop();
		}

		if(mySource.isPlaying)
		{
			mySource.volume = mVolume;
		}
	}

}
