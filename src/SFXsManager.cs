/*
 * Keeps sound effect clips in a list indexed by SFXsClip value. The list is built from Inspector
 * pairs over the first frames after Awake. The manager hands clips to callers and can play them on
 * its own AudioSource.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SFXsManager : MonoBehaviour {

	[SerializeField] List<AudioClip> Clips;
	[SerializeField] ClipInfo[] ClipsInfo;
	static SFXsManager instance;



	#region custom getters
	public static bool CanPlaySounds
	{
		get
		{
			// Effects are on when the "SFX" pref is 0 or missing.
			return PlayerPrefs.GetInt( "SFX", 0) == 0;
		}
	}
	
	
	
	public static SFXsManager Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion



	void Awake()
	{ 
		instance = this;
		StartCoroutine( SortAndAssignClips() );
	}



	/// <summary>
	/// Adds one code per frame in ascending enum order, then drops the info array, so the list is
	/// the only lookup afterwards.
	/// </summary>
	IEnumerator SortAndAssignClips()
	{
		Clips = new List<AudioClip>();
		
		foreach( SFXsClip SFXCode in Enum.GetValues( typeof( SFXsClip ) ) )
		{
			Clips.Add( getSelectedAudioClip( SFXCode ) );
			yield return null;
        }

		ClipsInfo = null;
	}



	/// <summary>
	/// The first matching entry is taken and nulled, so duplicates are skipped and a code with no
	/// entry stores null.
	/// </summary>
	private AudioClip getSelectedAudioClip( SFXsClip SFXCode )
	{
		for (int i = 0; i < ClipsInfo.Length; i++)
		    if( ClipsInfo[i] != null && ClipsInfo[i].soundType.Equals( SFXCode ) )
			    {
				    AudioClip selectedClip = ClipsInfo[i].audioClip;
				    ClipsInfo[i] = null;
				    return selectedClip;
			    }
		return null;
	}

	public AudioClip getAudioClip( SFXsClip soundCode )
	{
		// Returns null while SFX are off or the clip is not listed yet. The enum values must be
		// contiguous from 0.
		return CanPlaySounds && (int)soundCode < Clips.Count ? Clips[ (int)soundCode ] : null;
	}
    
	public void playSFX( SFXsClip SFXCode )
	{
		// There is no range check, so a code past the list filled so far throws.
		GetComponent<AudioSource>().clip = Clips[ (int)SFXCode ];
		GetComponent<AudioSource>().Play();
    }
    
}
