/*
 * Checks the endless-arena spawner by building a whole scene in Arena, advancing simulated time
 * with Run, and reading the result as the names of the children under the spawned-enemies parent.
 * Arena fills the shared fields (player, spawned parent, texts, special list), so every helper and
 * test depends on it running first. NextWave clears the current wave by zeroing each enemy's
 * HitPoints, then runs 16 seconds so the next roster has appeared before its names are joined.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : SceneTest
{
    Hero h;
    Transform spawned;
    Text waveText, banner;
    enemyInfo[] special;

    /// <summary>
    /// Builds one enemy entry from a BackstabEnemy whose moveSpeed is set to 0, so spawned enemies
    /// keep the spawn position that the first test checks.
    /// </summary>
    static enemyInfo Kind(float weight, float scale, int start, int max)
    {
        BackstabEnemy enemy = Enemy<BackstabEnemy>(Vector3.zero, Prefab("Kind"), false);
        enemy.moveSpeed = 0;
        return new enemyInfo { prefab = enemy.gameObject, weight = weight, sizeScale = scale, waveIdToStartAppearing = start, maxPerWave = max };
    }

    EndlessArena_SpawningManager Arena(float cap = 20)
    {
        h = Player();
        Manager(h.go);
        GameObject game = Go("GameManager");
        Engine.Set(game.AddComponent<EndlessArena_GameManager>(), "player", h.pm);
        game.SetActive(true);
        GameObject go = Go("Spawner");
        // Both spawn points lie 20 units from the origin, which is why every spawned enemy's
        // position magnitude is asserted to be 20.
        Go("Point", go).transform.position = new Vector3(20, 0, 0);
        Go("Point", go).transform.position = new Vector3(0, 0, -20);
        spawned = Go("Spawned").transform;
        spawned.gameObject.SetActive(true);
        waveText = Go("WaveCount").AddComponent<Text>();
        GameObject bannerGo = Go("Banner");
        banner = bannerGo.AddComponent<Text>();
        // Six placeholder special kinds with waveIdToStartAppearing 9, kept in a field so the last
        // test can replace entries 0, 3, 4 and 5 after Arena returns.
        special = Enumerable.Range(0, 6).Select(i => Kind(1, 1, 9, 9)).ToArray();
        EndlessArena_SpawningManager spawner = go.AddComponent<EndlessArena_SpawningManager>();
        Engine.Set(spawner, "NormalEnemies", new[] { Kind(1, 1, 1, 9), Kind(2, 1.2f, 1, 1), Kind(2, 1.5f, 2, 1) });
        Engine.Set(spawner, "SpecialEnemies", special);
        Engine.Set(spawner, "waveEnemies", new waveEnemiesInfo());
        Engine.Set(spawner, "SpawnedEnemiesParent", spawned);
        Engine.Set(spawner, "waveCountText", waveText);
        Engine.Set(spawner, "newWaveAnimator", bannerGo.AddComponent<Animator>());
        Engine.Set(spawner, "maxEnemiesAroundPlayer", cap);
        go.SetActive(true);
        return spawner;
    }

    Transform[] Spawned() { return Enumerable.Range(0, spawned.childCount).Select(spawned.GetChild).ToArray(); }

    string Names() { return string.Join(" ", Spawned().Select(t => t.name)); }

    string NextWave()
    {
        foreach (Transform t in Spawned()) t.GetComponent<EnemyAI>().HitPoints = 0;
        Run(16);
        return Names();
    }

    [Fact]
    public void WaveShowsBannerThenSpawnsEnemiesAtPointsUpToTheCap()
    {
        // With a cap of 3, three chargers are expected by 6 s; killing one lets exactly one more
        // spawn, here the kind with sizeScale 1.2 and 12 hit points.
        Arena(3);
        Run(1);
        Assert.Equal("Wave: 1", waveText.text);
        Assert.Equal("Wave: 1", banner.text);
        Run(1.5f);
        Assert.Equal("Fight", banner.text);
        Run(3.5f);
        Assert.Equal("charger charger charger", Names());
        spawned.GetChild(0).GetComponent<EnemyAI>().HitPoints = 0;
        Run(4);
        // Index 2 is read as the newest child, since the two remaining chargers keep indices 0 and
        // 1.
        Transform stabber = spawned.GetChild(2);
        Assert.Equal("charger charger stabber", Names());
        Assert.Equal(Vector3.one * 1.2f, stabber.localScale);
        Assert.Equal(12, stabber.GetComponent<EnemyAI>().HitPoints, 3);
        Assert.All(Spawned(), t => Assert.Equal(20, t.position.magnitude, 3));
    }

    [Fact]
    public void ClearedWaveHealsPlayerAndStartsBiggerWave()
    {
        EndlessArena_SpawningManager spawner = Arena(4);
        // With an incrementer of 1, wave 2 is expected to hold five enemies against four in wave
        // 1.
        Engine.Set(spawner, "maxEnemiesAroundIncrementer", 1f);
        // Health starts at 2 and is expected at 7 after the first clear and 10 after the second.
        h.pm.CurrHealth = 2;
        Run(7);
        Assert.Equal("charger charger charger stabber", Names());
        Assert.Equal("charger charger charger stabber archer", NextWave());
        Assert.Equal("Wave: 2", waveText.text);
        Assert.Equal(7, h.pm.CurrHealth);
        NextWave();
        Assert.Equal("Wave: 3", waveText.text);
        Assert.Equal(10, h.pm.CurrHealth);
    }

    [Fact]
    public void SpawningStopsWhenPlayerHealthIsZero()
    {
        Arena();
        Run(3.2f);
        // Zeroing health at 3.2 s freezes the roster at the single charger spawned by then.
        h.pm.CurrHealth = 0;
        Run(3);
        Assert.Equal("charger", Names());
    }

    [Fact]
    public void SpecialWavesAddOneMoreSpecialPerMilestoneWithinMaxAndBudget()
    {
        EndlessArena_SpawningManager spawner = Arena();
        // With milestone 2, wave 2 is expected to hold only three special kinds, wave 3 only
        // normal kinds, and wave 4 one archer plus five specials.
        Engine.Set(spawner, "specialWaveMileStone", 2);
        special[5] = Kind(2, 1.5f, 1, 1);
        special[4] = Kind(1, 1, 1, 9);
        special[3] = Kind(4, 1, 1, 9);
        special[0] = Kind(1, 1, 2, 9);
        Run(7);
        Assert.Equal("charger charger charger stabber", Names());
        Assert.Equal("BigCharger MediumArcher MediumBigGuy", NextWave());
        Assert.Equal("charger charger charger charger charger stabber archer", NextWave());
        Assert.Equal("archer MediumCharger BigCharger MediumArcher MediumArcher MediumBigGuy", NextWave());
    }
}
