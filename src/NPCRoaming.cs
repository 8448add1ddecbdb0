/*
 * Sends the NPC to its Targets in order or at random. Between moves it waits a random time from
 * MinTargetInterval to MaxTargetInterval, and that wait only counts down while NPC.TargetReached.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class NPCRoaming : MonoBehaviour {

    public MoveToPoint NPC;
    public List<Transform> Targets;
    public float StartWaitingTime;
    protected float ChangeTargetCounter = 30;
    public float MinTargetInterval = 30;
    public float MaxTargetInterval = 100;
    public bool isLooping;
    int Index = 0;
    // Use this for initialization
    void Start () {
        // The first move comes after StartWaitingTime.
        ChangeTargetCounter = StartWaitingTime;

    }
	
	// Update is called once per frame
	void Update () {

        if (NPC.TargetReached)
        {
            ChangeTargetCounter -= (Time.deltaTime * Time.timeScale);
        }

        if (ChangeTargetCounter <= 0)
        {
            ChangeTargetCounter = Random.Range(MinTargetInterval, MaxTargetInterval);
            if (isLooping)
            {
                // In looping mode the index wraps to 0 after the last target.
                NPC.GoToPoint(Targets[Index].position);
                Index++;
                if (Index >= Targets.Count)
                    Index = 0;
            }
            else
            {
                // The integer Random.Range excludes its maximum, so any index from 0 to Count - 1
                // can be picked.
                NPC.GoToPoint(Targets[Random.Range(0, Targets.Count)].position);
            }

                
        }
    }
}
