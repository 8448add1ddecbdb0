/*
 * Plays background music as a random sequence of clips loaded from Resources, cross-fades it
 * against fight and boss tracks, and plays environment sounds. The four constants below pick the
 * object's AudioSource components by their GetComponents order, so boss music needs at least four.
 * Start loads the clips, starts the loop coroutine by name and fills EnvClips over several frames.
 * All fades write the background source's volume. Boss fade-in stops the loop at its end and boss
 * fade-out restarts it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class BGMusicManager : MonoBehaviour {

	#region constants
	/// <summary>
	/// Indexes into myAudioSources, so reordering the AudioSource components changes which source
	/// each role uses.
	/// </summary>
	const byte BackgroundSource = 0;
	const byte EnvironmentSource = 1;
	const byte FightSource = 2;
	const byte BossSource = 3;
	const bool True = true;

	#region coroutines
	/// <summary>
	/// The loop is always started and stopped by this name, because StopCoroutine with a string
	/// only stops coroutines that were started by name.
	/// </summary>
	const string coroutine_loopMusic = "loopMusic";
	#endregion coroutines

	#endregion constants



	#region vars
	AudioSource[] myAudioSources;


	#region BG Music
	[SerializeField] AudioClip[] selectedClips;
	/// <summary>
	/// Each name is appended to musicPath to form a Resources path.
	/// </summary>
	[SerializeField][Header("BG Music")] string[] musicNames = new string[]{"Part 1","Part 2","Part 3","Part 4"};
	[SerializeField] string musicPath = "Music&SFXs/BGMusic/";
	/// <summary>
	/// Picks are random and may repeat, so three picks from four names can load the same part
	/// twice.
	/// </summary>
	[SerializeField] int nClipsToLoad = 3;
	/// <summary>
	/// One instance is reused by every fade step, so each fade updates volumes about every 0.05 s.
	/// </summary>
	readonly WaitForSeconds waitingTimeBetweenFades = new WaitForSeconds(0.05f); 
	/// <summary>
	/// Length in seconds of every fade in and fade out.
	/// </summary>
	float fadeDuration = 10f;
	#endregion BG Music


	#region Env Music
	[SerializeField][Header("Environment Music")] List<AudioClip> EnvClips;
	/// <summary>
	/// Filled in the Inspector, read once by SortAndAssignClips, then set to null.
	/// </summary>
	[SerializeField] EnvClipInfo[] EnvClipsInfo;
	#endregion Env Music

	static BGMusicManager instance;
	bool isPlayingBossMusic;
	#endregion vars



	#region custom getters
	public static bool CanPlaySounds
	{
		get
		{
			// Music is on when the "Music" pref is 0 or missing; any other stored value turns it
			// off.
			return PlayerPrefs.GetInt( "Music", 0 ) == 0;
		}
	}
	#endregion



	#region core method
	public static BGMusicManager Instance
	{
		get
		{
			return instance;
		}
	}


	void Awake()
	{ 
		// The most recent Awake takes the static slot; there is no duplicate check.
		instance = this;
		myAudioSources = GetComponents<AudioSource>();

	}
	
	void Start ()
	{
		// Replaces any clips assigned in the Inspector.
		selectedClips = new AudioClip[ nClipsToLoad ];

		for (int i = 0; i < nClipsToLoad; i++) {
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Length-1; a name with no matching resource leaves a null entry.
			selectedClips[i] = Resources.Load<AudioClip>( musicPath + musicNames[UnityEngine.Random.Range(0, musicNames.Length)]);
		}
		StartCoroutine( coroutine_loopMusic );

		StartCoroutine( SortAndAssignClips() );
	}
	#endregion core method



	#region coroutines
	IEnumerator loopMusic()
	{
		// The setting is checked only between clips, so turning music off lets the current clip
		// finish before the loop ends.
		while( CanPlaySounds )
		{
			myAudioSources[BackgroundSource].clip = selectedClips[ UnityEngine.Random.Range(0, selectedClips.Length) ];
			myAudioSources[BackgroundSource].Play();
			// Waits the whole clip length before picking the next clip, which may be the same one
			// again.
			yield return new WaitForSeconds( myAudioSources[BackgroundSource].clip.length );
		}
	}

	/// <summary>
	/// Enum.GetValues returns values in ascending order, so list position matches (int)value only
	/// if the enum runs 0, 1, 2 and so on. One value is added per frame, so an early playEnvSound
	/// can index past the list.
	/// </summary>
	IEnumerator SortAndAssignClips()
	{
		EnvClips = new List<AudioClip>();

		foreach( EnvSFXsClip selectedSound in Enum.GetValues( typeof( EnvSFXsClip ) ) )
		{
			EnvClips.Add( getSelectedAudioClip( selectedSound ) );
			yield return null;
        }

		// Running this again would fail because the info array is gone.
		EnvClipsInfo = null;
	}
	#endregion coroutines



	/// <summary>
	/// The first entry matching the code is taken and nulled, so a duplicate entry for the same
	/// code is never used; a code with no entry gives null.
	/// </summary>
	private AudioClip getSelectedAudioClip( EnvSFXsClip soundCode )
	{
		for (int i = 0; i < EnvClipsInfo.Length; i++)
		    if( EnvClipsInfo[i] != null && EnvClipsInfo[i].soundType.Equals( soundCode ) )
			    {
				    AudioClip selectedClip = EnvClipsInfo[i].audioClip;
				    EnvClipsInfo[i] = null;
				    return selectedClip;
			    }
		return null;
	}



	public void playEnvSound( EnvSFXsClip soundCode )
	{
		if( CanPlaySounds )
		{
			myAudioSources[EnvironmentSource].clip = EnvClips[ (int)soundCode ];
			myAudioSources[EnvironmentSource].Play();
		}
	}



	public bool IsPlayingBossMusic
	{
		get
		{
			return isPlayingBossMusic;
		}
	}

	/// <summary>
	/// Stopping the opposite fade first lets a fade start over from its own starting volumes
	/// mid-transition. With music off nothing changes, including IsPlayingBossMusic.
	/// </summary>
	public void playBossMusic( bool play )
	{
		if( CanPlaySounds )
		{
			if( play )
			{
				StopCoroutine("fadeOutBossMusic");
				StartCoroutine("fadeInBossMusic");
			}
			else
			{
				StopCoroutine("fadeInBossMusic");
				StartCoroutine("fadeOutBossMusic");
			}
		}
	}

	IEnumerator fadeInBossMusic()
	{
		isPlayingBossMusic = true;
		
		myAudioSources[BossSource].volume = 0;
		myAudioSources[BossSource].Play();
		float fadeEndTime = Time.time+fadeDuration;
		while( fadeEndTime > Time.time )
		{
			// Example with fadeDuration 10: four seconds in, fadeEndTime - Time.time is 6, so boss
			// volume is 4/10 = 0.4 and background volume is 6/10 = 0.6.
			myAudioSources[BossSource].volume = (Time.time+fadeDuration-fadeEndTime) / fadeDuration;
			
			myAudioSources[BackgroundSource].volume = ( fadeEndTime - Time.time ) / fadeDuration;
			yield return waitingTimeBetweenFades;
        }
		// The loop is stopped only after the fade so the background keeps sounding while it fades.
		myAudioSources[BackgroundSource].volume = 0;
		StopCoroutine( coroutine_loopMusic );
		myAudioSources[BackgroundSource].Stop();
	}

	IEnumerator fadeOutBossMusic()
	{
		// The background loop restarts at the start of the fade-out, so it rises back as boss
		// music falls; a loop still running from before the fade-in ended is stopped first.
		StopCoroutine( coroutine_loopMusic );
		StartCoroutine( coroutine_loopMusic );

		float fadeEndTime = Time.time+fadeDuration;
		while( fadeEndTime > Time.time )
		{
			myAudioSources[BossSource].volume = ( fadeEndTime - Time.time ) / fadeDuration;

			myAudioSources[BackgroundSource].volume = (Time.time+fadeDuration-fadeEndTime) / fadeDuration;
			yield return waitingTimeBetweenFades;
        }
		myAudioSources[BossSource].Stop();
		// Cleared only after the full fade-out, so PlayFightMusic is refused until then.
		isPlayingBossMusic = false;
	}
	
	public void PlayFightMusic( bool play )
	{
		// Fight music requests are dropped during boss music, including both boss fades.
		if( isPlayingBossMusic || ! CanPlaySounds )
		{
			return;
		}

		if( play )
		{
			StopCoroutine("fadeOutFightMusic");
			StartCoroutine("fadeInFightMusic");
		}
		else
		{
			StopCoroutine("fadeInFightMusic");
			StartCoroutine("fadeOutFightMusic");
		}
	}

	IEnumerator fadeInFightMusic()
	{
		// A fade-in that interrupts a fade-out keeps the track running instead of restarting it.
		if( ! myAudioSources[FightSource].isPlaying )
		{
			myAudioSources[FightSource].Play();
		}
		float fadeEndTime = Time.time+fadeDuration;
		float oldVolume = myAudioSources[FightSource].volume;
		while( fadeEndTime > Time.time )
		{
			// The ramp is added to the starting volume. With oldVolume 0.4, halfway through gives
			// 0.5 + 0.4 = 0.9.
			myAudioSources[FightSource].volume = (Time.time+fadeDuration-fadeEndTime) / fadeDuration + oldVolume;

			// Background falls from 1 to 0 whatever its volume was before.
			myAudioSources[BackgroundSource].volume = ( fadeEndTime - Time.time ) / fadeDuration;
			yield return waitingTimeBetweenFades;
        }
     }

	IEnumerator fadeOutFightMusic()
	{
		float fadeEndTime = Time.time+fadeDuration;
		float oldVolume = myAudioSources[BackgroundSource].volume;
		float fightVolume = myAudioSources[FightSource].volume;
		while( fadeEndTime > Time.time )
		{
			// Fight volume scales down from its starting level. Starting at 0.8, halfway gives
			// 0.4.
			myAudioSources[FightSource].volume = ( fadeEndTime - Time.time ) / fadeDuration * fightVolume;

			myAudioSources[BackgroundSource].volume = ( Time.time+fadeDuration-fadeEndTime ) / fadeDuration + oldVolume;
			yield return waitingTimeBetweenFades;
        }
		myAudioSources[FightSource].Stop();
	}


	/// <summary>
	/// Only the background loop is stopped; fight and boss sources keep playing.
	/// </summary>
	public void muteSounds()
	{
		StopCoroutine( coroutine_loopMusic );
		myAudioSources[BackgroundSource].Stop();
	}
	
	public void unMuteSounds()
	{
		// If music is off, the restarted loop ends at once without playing.
		StartCoroutine( coroutine_loopMusic );
	}
    
}

/// <summary>
/// Inspector pair that links an environment sound code to its clip.
/// </summary>
[Serializable]
class EnvClipInfo
{
	public EnvSFXsClip soundType;
	public AudioClip audioClip;
}
