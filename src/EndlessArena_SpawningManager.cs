/*
 * Runs an endless chain of enemy waves while the player has health. A coroutine shows the wave
 * banner, turns a weight budget into per-type enemy counts, and spawns them one at a time at
 * random child spawn points, capping how many live enemies sit under the spawned-enemies parent.
 * When that parent is empty, it raises the budget and caps, heals the player and starts the next
 * wave. The counters in waveEnemies are shared between the budget calculation and the spawn loop,
 * and the EnemyCode-to-slot mapping in spawn must match the slots the calculation reads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// Tuning for one enemy type: weight is its cost against the wave budget, sizeScale multiplies both
/// scale and hit points, waveIdToStartAppearing is compared with the wave id (or the special-wave
/// count for special types), and maxPerWave caps its count.
/// </summary>
[System.Serializable]
class enemyInfo
{
    public GameObject prefab;
    public float weight;
    public float sizeScale;
    public int waveIdToStartAppearing;
    public int maxPerWave;
}

/// <summary>
/// Remaining spawn counts for the current wave, filled by calculateWaveEnemies and drained one at a
/// time by the spawn loop.
/// </summary>
[System.Serializable]
class waveEnemiesInfo
{
    public int nChargers;

    public int nStabbers;

    public int nArchers;

    public int nMediumChargers;

    public int nBigGuys;

    public int nMediumStabbers;

    public int nBigChargers;

    public int nMediumArchers;

    public int nMediumBigGuys;
}

public class EndlessArena_SpawningManager : MonoBehaviour {

    [Header("Enemies")]
    [SerializeField]
    enemyInfo[] NormalEnemies;

    [Header("Enemies")]
    [SerializeField]
    enemyInfo [] SpecialEnemies;

    [Header("Spawning Variables")]
    [SerializeField]
    private float minSpawnTime = 2.5f;
    [SerializeField]
    private float maxSpawnTime = 5;

    [Header("Wave")]
    [SerializeField]
    private int waveWeight = 5;
    [SerializeField]
    private int waveIncrementer = 2;

    /// <summary>
    /// A wave whose id is a multiple of this value is special; with 3, waves 3, 6 and 9 qualify.
    /// </summary>
    [SerializeField]
    private int specialWaveMileStone = 3;

    /// <summary>
    /// The spawn loop truncates this to int, so fractional increments only take effect once they
    /// add up past the next whole number.
    /// </summary>
    [SerializeField]
    private float maxEnemiesAroundPlayer = 3;


    [SerializeField]
    private float maxEnemiesPerSpawn = 1;

    [SerializeField]
    private float maxEnemiesAroundIncrementer = 0.2f;
    [SerializeField]
    private float maxEnemierPerSpawnIncrementer = 0.2f;

    /// <summary>
    /// Reset to 1 in Start, so the serialized value does not choose the starting wave.
    /// </summary>
    [SerializeField]
    private int waveId = 1;

    [SerializeField]
    private float reward_HealthRatio = 0.5f;

    [SerializeField]
    private float specialEnemy_MediumScale = 1.2f;
    [SerializeField]
    private float specialEnemy_LargeScale = 1.5f;
    [Header("Enemies Parent")]
    [SerializeField]
    private Transform SpawnedEnemiesParent;


    [SerializeField]
    private float timeBetweenWaves = 10;

    [SerializeField]
    private float timeBetweenSpawns = 0.5f;

    [SerializeField]
    private float maxChaceDistance = 2000;

    [SerializeField]
    private bool isSpecialWave;

    /// <summary>
    /// Overwritten at the start of each wave, then counted down once per spawn attempt.
    /// </summary>
    [SerializeField]
    private int waveSize;

    private WaitForSeconds waitingTimeBetweenSpawns;

    [SerializeField]
    private waveEnemiesInfo waveEnemies;

    private Transform [] SpawningPoints;
    private Transform myTrans;

    enemyInfo tempEnemy;

    [Header("UI")]
    [SerializeField]
    private Text waveCountText;
    [SerializeField]
    private Animator newWaveAnimator;

    void Start () {
        myTrans = transform;
        // Every direct child of this object becomes a spawn point; children added after Start are
        // not picked up.
        SpawningPoints = new Transform[myTrans.childCount];
        for (int i = 0; i < SpawningPoints.Length; i++)
        {
            SpawningPoints[i] = myTrans.GetChild(i);
        }

        waveId = 1;

        // Cached so every wait in the spawn loop reuses one WaitForSeconds instead of allocating a
        // new one.
        waitingTimeBetweenSpawns = new WaitForSeconds(timeBetweenSpawns);

        StartCoroutine(spawnEnemies());
    }

    /// <summary>
    /// Player health is checked before each wave and each spawn, but not while waiting for the
    /// arena to clear, so that wait keeps polling even after health reaches 0.
    /// </summary>
    IEnumerator spawnEnemies()
    {
        yield return animationBetweenWaves();

        while (EndlessArena_GameManager.Instance.PlayerHealth > 0)
        {
            print("New Wave");

            //Wave Initialization
            calculateWaveEnemies();

            while (EndlessArena_GameManager.Instance.PlayerHealth > 0)
            {
                // waveSize counts spawn attempts, so the wave ends after that many iterations even
                // if a slot had no prefab.
                if (waveSize <= 0) { break; }

                // At the cap, the loop polls without consuming the wave; a cap of 3.4 truncates to
                // 3, so a fourth enemy waits until one of the three leaves the parent.
                if (SpawnedEnemiesParent.childCount >= (int)maxEnemiesAroundPlayer)
                {
                    yield return waitingTimeBetweenSpawns;
                    continue;
                }

                //spawn
                    if (waveEnemies.nChargers > 0) { waveEnemies.nChargers--; spawn(EnemyCode.charger); }
                    else if (waveEnemies.nStabbers > 0) { waveEnemies.nStabbers--; spawn(EnemyCode.stabber); }
                    else if (waveEnemies.nArchers > 0) { waveEnemies.nArchers--; spawn(EnemyCode.archer); }
                    else if (waveEnemies.nMediumChargers > 0) { waveEnemies.nMediumChargers--; spawn(EnemyCode.MediumCharger); }
                    else if (waveEnemies.nBigGuys > 0) { waveEnemies.nBigGuys--; spawn(EnemyCode.bigGuy); }
                    else if (waveEnemies.nMediumStabbers > 0) { waveEnemies.nMediumStabbers--; spawn(EnemyCode.MediumStabber); }
                    else if (waveEnemies.nBigChargers > 0) { waveEnemies.nBigChargers--; spawn(EnemyCode.BigCharger); }
                    else if (waveEnemies.nMediumArchers > 0) { waveEnemies.nMediumArchers--; spawn(EnemyCode.MediumArcher); }
                    else if (waveEnemies.nMediumBigGuys > 0) {  waveEnemies.nMediumBigGuys--; spawn(EnemyCode.MediumBigGuy); }
                // Chargers are exhausted first, then the other counters in the listed order; at
                // most one counter drops per iteration.
                waveSize--;
                yield return waitingTimeBetweenSpawns;
            }

            // The wave ends only once every spawned enemy has left SpawnedEnemiesParent, whether
            // destroyed or reparented.
            while (SpawnedEnemiesParent.childCount > 0)
            {
                yield return waitingTimeBetweenSpawns;
            }

            print("Wave Ended");
            //update vars 
            waveId++;
            // With the field defaults 5 and 2, the budget is 5 in wave 1, 7 in wave 2 and 9 in
            // wave 3.
            waveWeight += waveIncrementer;
            maxEnemiesAroundPlayer += maxEnemiesAroundIncrementer;
            maxEnemiesPerSpawn += maxEnemierPerSpawnIncrementer;

            print("Giving Reward");
            //Give wave Reward
            yield return giveWaveReward();

            print("Animation Between Waves");
            yield return animationBetweenWaves();
        }
        
    }

    /// <summary>
    /// The budget is spent in a fixed order: special slots 5 down to 0 (on special waves only),
    /// then normal slots 2 and 1, and whatever is left becomes chargers, so earlier slots have
    /// first claim.
    /// </summary>
    void calculateWaveEnemies()
    {
        waveSize = 0;

        float weight = waveWeight;

        isSpecialWave = ((waveId % specialWaveMileStone) == 0);

        // Integer division gives the number of special waves reached so far; with milestone 3,
        // wave 6 gives 2.
        int specialEnemyMileStone = waveId / specialWaveMileStone;

        //special enemies
        int maxToSpawn = 0;
        tempEnemy = SpecialEnemies[5];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            // A type's count is the number of waves since it unlocked, capped by maxPerWave and by
            // the whole units the remaining budget affords. For example, with budget 9, weight 3,
            // maxPerWave 2, milestone 1 and start 1: maxToSpawn = min(2, 3) = 2, count = clamp(1,
            // 0, 2) = 1, leaving a budget of 6.
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nMediumBigGuys = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nMediumBigGuys * tempEnemy.weight;
            waveSize += waveEnemies.nMediumBigGuys;
        }

        tempEnemy = SpecialEnemies[4];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nMediumArchers = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nMediumArchers * tempEnemy.weight;
            waveSize += waveEnemies.nMediumArchers;
        }

        tempEnemy = SpecialEnemies[3];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nBigChargers = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nBigChargers * tempEnemy.weight;
            waveSize += waveEnemies.nBigChargers;
        }

        tempEnemy = SpecialEnemies[2];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nMediumStabbers = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nMediumStabbers * tempEnemy.weight;
            waveSize += waveEnemies.nMediumStabbers;
        }

        tempEnemy = SpecialEnemies[1];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nBigGuys = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nBigGuys * tempEnemy.weight;
            waveSize += waveEnemies.nBigGuys;
        }

        tempEnemy = SpecialEnemies[0];
        if (isSpecialWave && tempEnemy.waveIdToStartAppearing <= specialEnemyMileStone)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nMediumChargers = Mathf.Clamp(specialEnemyMileStone - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nMediumChargers * tempEnemy.weight;
            waveSize += waveEnemies.nMediumChargers;
        }

        //normal enemies
        tempEnemy = NormalEnemies[2];
        // Normal types are considered on every wave and compare against waveId itself, not the
        // special-wave count.
        if (tempEnemy.waveIdToStartAppearing <= waveId)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nArchers = Mathf.Clamp(waveId - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nArchers * tempEnemy.weight;
            waveSize += waveEnemies.nArchers;
        }

        tempEnemy = NormalEnemies[1];
        if (tempEnemy.waveIdToStartAppearing <= waveId)
        {
            maxToSpawn = (int)Mathf.Min(tempEnemy.maxPerWave, weight / tempEnemy.weight);
            waveEnemies.nStabbers = Mathf.Clamp(waveId - tempEnemy.waveIdToStartAppearing + 1, 0, maxToSpawn);

            weight -= waveEnemies.nStabbers * tempEnemy.weight;
            waveSize += waveEnemies.nStabbers;
        }

        // The leftover budget is truncated into chargers, so 6.5 gives 6; NormalEnemies[0]'s
        // weight is not read here, so each charger costs one unit.
        if (weight > 0)
        {
            waveEnemies.nChargers = (int)weight;
            waveSize += waveEnemies.nChargers;
        }
    }


    /// <summary>
    /// Each code maps to the array slot that calculateWaveEnemies budgeted for it, so reordering
    /// either array or this switch changes which prefab a counter spawns.
    /// </summary>
    void spawn(EnemyCode EC)
    {
        enemyInfo enemy = null;
        switch (EC)
        {
            case EnemyCode.charger:
                enemy = NormalEnemies[0]; break;

            case EnemyCode.stabber:
                enemy = NormalEnemies[1]; break;

            case EnemyCode.archer:
                enemy = NormalEnemies[2]; break;

            case EnemyCode.MediumCharger:
                enemy = SpecialEnemies[0]; break;

            case EnemyCode.bigGuy:
                enemy = SpecialEnemies[1]; break;

            case EnemyCode.MediumStabber:
                enemy = SpecialEnemies[2]; break;

            case EnemyCode.BigCharger:
                enemy = SpecialEnemies[3]; break;

            case EnemyCode.MediumArcher:
                enemy = SpecialEnemies[4]; break;

            case EnemyCode.MediumBigGuy:
                enemy = SpecialEnemies[5]; break;
        }


        // An empty prefab slot only logs; the caller still decrements waveSize, so that enemy is
        // skipped, not retried.
        if (enemy.prefab != null)
        {

            Transform spawnPoint = SpawningPoints[Random.Range(0, SpawningPoints.Length)];
            Transform t = Instantiate(enemy.prefab, spawnPoint.position, spawnPoint.rotation).transform;

            t.parent = SpawnedEnemiesParent;
            t.localScale = Vector3.one * enemy.sizeScale;
            t.GetComponent<EnemyAI>().maxChaceDistance = maxChaceDistance;
            // Parenting makes the enemy count toward the live cap; hit points scale with size, so
            // 10 hit points at sizeScale 1.5 become 15.
            t.GetComponent<EnemyAI>().HitPoints *= enemy.sizeScale;
            t.name = EC.ToString();

            t.gameObject.SetActive(true);

            print("EC: " + EC.ToString());
        }
        else
        {
            print("EC: " + EC.ToString() + " NOT FOUND!");
        }        
    }

    /// <summary>
    /// Because the PlayerHealth setter adds, this heals by max health times reward_HealthRatio (100
    /// × 0.5 = 50), clamped at the maximum, then waits half of timeBetweenWaves.
    /// </summary>
    IEnumerator giveWaveReward()
    {
        EndlessArena_GameManager.Instance.PlayerHealth =
            EndlessArena_GameManager.Instance.MaxPlayerHealth * reward_HealthRatio;//amount
        yield return new WaitForSeconds(timeBetweenWaves / 2);
    }

    /// <summary>
    /// Shows the wave number for two seconds, then switches the banner to "Fight" with the exit
    /// trigger and holds one more second, so spawning starts about three seconds later; the Text
    /// must share the animator's object.
    /// </summary>
    IEnumerator animationBetweenWaves()
    {        
        waveCountText.text = "Wave: " + waveId;
        newWaveAnimator.GetComponent<Text>().text = "Wave: " + waveId;
        newWaveAnimator.SetTrigger(ArenaConsts.anim_enter);
        yield return new WaitForSeconds(2);
        newWaveAnimator.GetComponent<Text>().text = "Fight";
        newWaveAnimator.SetTrigger(ArenaConsts.anim_exit);

        yield return new WaitForSeconds(1);
    }

}
