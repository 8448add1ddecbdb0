/*
 * When the scene starts, fades boss music out if it is already playing and fades it in otherwise.
 */
using UnityEngine;

public class BossMusicTrigger : MonoBehaviour {

	void Start () 
	{
		if( BGMusicManager.Instance.IsPlayingBossMusic )
		{
			BGMusicManager.Instance.playBossMusic( false );
		}
		else 
		{
			BGMusicManager.Instance.playBossMusic( true );
		}
	}
}
