/*
 * Keeps a static list of objects that have a CharacterController and are inside this trigger
 * sphere, whose radius depends on player class. It reports which listed enemy lies at the smallest
 * angle from the parent's forward. Entries are added once on enter, and dropped on exit, on
 * EnemyAI.OnEnemyDead, or when their object is found null during a search. The player transform
 * and the list are static, so they come from the most recently awakened instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// The field distance holds the cosine between the player's forward and the direction to the enemy,
/// not a length. The field angel holds that angle in degrees.
/// </summary>
public class EnemyPositionVar
{
    public GameObject enemyGameObj;
    public float distance;
    public float angel;
}

public class NearstEnemyFinder : MonoBehaviour
{
    private static Transform player;
    private static Func<EnemyPositionVar, float> rs;
    public static List<EnemyPositionVar> NearEnemy = new List<EnemyPositionVar>();

    void Awake()
    {
        // The parent of this trigger object is treated as the player.
        player = gameObject.transform.parent;
        PlayerManager.Event_PlayerClassChanged += PlayerManager_Event_PlayerClassChanged;
        EnemyAI.OnEnemyDead += EnemyAI_OnEnemyDead;

    }

    void Start()
    {
        // Applies the radius for the class already set at startup.
        PlayerManager_Event_PlayerClassChanged();
    }

    void EnemyAI_OnEnemyDead(GameObject enemyObject)
    {
        for (int i = 0; i < NearEnemy.Count; i++)
        {

            if (NearEnemy[i].enemyGameObj == enemyObject)
            {

                NearEnemy.Remove(NearEnemy[i]);
                return;
            }
        }
    }

    /// <summary>
    /// The radius is 5 for Fighter and Tank and 10 for Archer. Any other class keeps the current
    /// radius.
    /// </summary>
    void PlayerManager_Event_PlayerClassChanged()
    {
        //do further actions based on the class of player
        switch (PlayerManager.CurrPlayerClass)
        {
            case PlayerClass.Fighter:
                GetComponent<SphereCollider>().radius = 5;
                break;
            case PlayerClass.Archer:
                GetComponent<SphereCollider>().radius = 10;
                break;
            case PlayerClass.Tank:
                GetComponent<SphereCollider>().radius = 5;
                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Colliders without a CharacterController are ignored.
        if (other.GetComponent<CharacterController>() == null)
            return; //if its not enemy it does not have a controller so exit from this casue this script is on trigger so it might contain other colliders
        bool isFound = false; //update only if we does not add this object
        // An object already listed returns early, so each object appears at most once.
        foreach (EnemyPositionVar item in NearEnemy)
        {

            if (item.enemyGameObj == other.gameObject)
            {
                isFound = true;
                return;
            }
        }
        if (!isFound)
        {
            EnemyPositionVar enemy = new EnemyPositionVar();
            enemy.enemyGameObj = other.gameObject;

            NearEnemy.Add(enemy);
        }
        isFound = false;
    }

    void OnTriggerExit(Collider other)
    {
        NearEnemy.RemoveAll(item => item.enemyGameObj == other.gameObject);
    }

    //used to find the angel between the nearst enemy and the player
    public static float FindNearstEnemy(out GameObject enemyPos)
    {
        enemyPos = null;
        if (NearEnemy.Count <= 0)
            return 0;
        // Walks backwards so that RemoveAt does not skip the next entry. A dot product of 1 gives
        // 0°, 0 gives 90° and -1 gives 180°.
        for (int i = NearEnemy.Count - 1; i >= 0; i--)
        {
            EnemyPositionVar item = NearEnemy[i];
            if (item != null && item.enemyGameObj != null)
            {
                item.distance = Vector3.Dot(player.forward.normalized, (item.enemyGameObj.transform.position - player.position).normalized);
                item.angel = Mathf.Rad2Deg * Mathf.Acos(item.distance);
            }
            else
            {
                NearEnemy.RemoveAt(i);
            }
        }
        // If every entry was dead, the method returns 0 with a null enemy.
        if (NearEnemy.Count <= 0)
            return 0;
        // OrderBy is stable, so for equal angles the earlier list entry wins.
        List<EnemyPositionVar> res = NearEnemy.OrderBy(x => x.angel).ToList();

        enemyPos = res[0].enemyGameObj;
        return res[0].angel;
    }

    /// <summary>
    /// Acos gives 0 to 180 degrees. Angles under 60 are returned as they are, and others map to 360
    /// minus the angle; for example, 100° becomes 260°. An object not in the list gives 0.
    /// </summary>
    public static float FindNearstEnemyAngel(GameObject EnemyObj)
    {
        for (int i = 0; i < NearEnemy.Count; i++)
        {
            if (NearEnemy[i].enemyGameObj == EnemyObj)
            {
                NearEnemy[i].distance = Vector3.Dot(player.forward.normalized, (NearEnemy[i].enemyGameObj.transform.position - player.position).normalized);
                NearEnemy[i].angel = Mathf.Rad2Deg * Mathf.Acos(NearEnemy[i].distance);

                if (NearEnemy[i].angel > -60 && NearEnemy[i].angel < 60)
                    return NearEnemy[i].angel;
                else
                    return 360 - NearEnemy[i].angel;
            }
        }
        return 0;
    }

    /// <summary>
    /// Clears the static list so it does not keep entries after this instance is gone.
    /// </summary>
    void OnDestroy()
    {
        NearEnemy.Clear();
        PlayerManager.Event_PlayerClassChanged -= PlayerManager_Event_PlayerClassChanged;
        EnemyAI.OnEnemyDead -= EnemyAI_OnEnemyDead;
    }
}
