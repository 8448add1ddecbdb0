/*
 * Plays a sound effect on this object's AudioSource, getting the clip from SFXsManager by code,
 * only while effects are on.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFXsCtrl : MonoBehaviour {

	AudioSource myAudioSrc;



	void Start()
	{
		myAudioSrc = GetComponent<AudioSource>();
	}
	
	public void playSound( SFXsClip clipCode )
	{
		if( SFXsManager.CanPlaySounds )
		{
			// Gets null if the clip list has not reached this code yet.
			myAudioSrc.clip = SFXsManager.Instance.getAudioClip( clipCode );
			myAudioSrc.Play();
		}
	}
}
