/*
 * Tracks objects inside this trigger and raises PlayerManager danger events. An entry raises
 * PlayerInDanger when the player is not already in danger. A sweep once a second drops entries
 * that are destroyed, inactive or have a disabled collider, and schedules ClearDanger 0.5 s later
 * when none remain. Every entry cancels all pending Invokes, so a scheduled clear is called off
 * when something comes back in range.
 */
using UnityEngine;
using System.Collections.Generic;

public class DangerZone : MonoBehaviour
{
    private static PlayerManager player;

    public List<GameObject> NearEnemy = new List<GameObject>();
    private float timetocheck = 1f;
    private float currtime;

    void Start()
    {
        currtime = timetocheck;
        // Reports the tagged Player's PlayerManager shortly after the scene starts.
        Invoke("ClearDangerOnStart",0.2f);
    }

    void Update()
    {
        currtime -= Time.deltaTime;
        if (currtime <= 0)
        {
            // Removals are collected first, because removing from NearEnemy inside its own foreach
            // would throw.
            List<GameObject> objToRemove = new List<GameObject>();
            foreach (GameObject item in NearEnemy)
            {
                if (item == null || item.activeInHierarchy == false || item.GetComponent<Collider>().enabled == false)
                    objToRemove.Add(item);
            }
            foreach (GameObject item in objToRemove)
            {
                NearEnemy.Remove(item);

            }
            // Runs on every sweep while the list is empty, so a clear can be queued once a second.
            if (NearEnemy.Count <= 0)
            {
                Invoke("ClearDanger", 0.5f);

            }
            currtime = timetocheck;
        }

    }
    void ClearDangerOnStart()
    {
        PlayerManager.Raise_DangerOnStart(GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>());
    }
    void ClearDanger()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
            PlayerManager.Raise_DangerCleared(player.GetComponent<PlayerManager>());

    }

    void OnTriggerEnter(Collider other)
    {
        CancelInvoke();
        NearEnemy.Add(other.gameObject);
        // The parent of this object must carry the PlayerManager.
        if (!PlayerManager.isInDanger ) //true danger currr false not in danger
            PlayerManager.Raise_PlayerInDanager(gameObject.transform.parent.GetComponent<PlayerManager>());


    }

    void OnTriggerExit(Collider other)
    {
        foreach (GameObject item in NearEnemy)
        {
            if (item == other.gameObject)
            {
                NearEnemy.Remove(item);
                break;
            }

        }
        // When the last object leaves, DangerOnStart is raised after 3 s unless a new entry
        // cancels it.
        if (NearEnemy.Count <= 0)
        {
            Invoke("ClearDangerOnStart", 3f);
        }
    }
}
