/*
 * Exercises each enemy kind in a scene that the constructor builds: a player tagged "Player", an
 * objective at (10,0,0), an enemy manager wired to both, and a camera on the player. Each fact
 * spawns an enemy and advances simulated time with Run or Engine.Step. It then checks movement,
 * animator flags, hit points, popup text and which manager slots are handed out. xUnit constructs
 * a new instance per fact, so every test starts from a freshly built player, objective and
 * manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : SceneTest
{
    readonly GameObject player, objective;
    readonly EnemyManager manager;

    /// <summary>
    /// The objective is placed and activated before Manager is called, so the manager receives both
    /// objects already positioned and active.
    /// </summary>
    public EnemyTests()
    {
        player = Go("Player", null, "Player");
        player.SetActive(true);
        objective = Go("Objective");
        objective.transform.position = new Vector3(10, 0, 0);
        objective.SetActive(true);
        manager = Manager(player, objective);
        MainCamera(player);
    }

    /// <summary>
    /// Simulates a weapon strike by sending OnTriggerEnter with the weapon's collider directly to
    /// the enemy, without waiting for physics.
    /// </summary>
    static void Hit(EnemyAI enemy, AttackObject weapon) { Send(enemy, "OnTriggerEnter", Col(weapon)); }
    static Text Popup(EnemyAI enemy) { return enemy.FlyingText.GetComponentInChildren<Text>(); }
    static bool Stunned(EnemyAI enemy) { return enemy.GetComponent<Animator>().GetBool("IsStunned"); }
    static float Apart(Component a, GameObject b) { return Vector3.Distance(a.transform.position, b.transform.position); }

    /// <summary>
    /// Clears the trigger first so only a fresh set counts, then steps frame by frame until the
    /// enemy sets it again or limit seconds pass. It asserts that the trigger fired and returns the
    /// time, so two calls measure the gap between attacks.
    /// </summary>
    static float NextTrigger(EnemyAI enemy, string trigger, float limit)
    {
        Animator anim = enemy.GetComponent<Animator>();
        anim.SetBool(trigger, false);
        float end = Time.time + limit;
        while (!anim.GetBool(trigger) && Time.time < end) Engine.Step();
        Assert.True(anim.GetBool(trigger), trigger);
        return Time.time;
    }

    /// <summary>
    /// The main quest gets two step texts, "find" and "defeat"; the boss test expects the UI text
    /// to read "defeat" once the quest reaches step 1.
    /// </summary>
    static FlowManager Flow()
    {
        GameObject go = Go("Flow");
        FlowManager flow = go.AddComponent<FlowManager>();
        flow.MainQuest.StepTexts = new[] { "find", "defeat" };
        go.AddComponent<UIFlowManager>().MainQuestText = Go("Quest", go).AddComponent<Text>();
        go.SetActive(true);
        return flow;
    }

    [Fact]
    public void BackstabEnemyChasesWithinRangeAttacksOnCooldownAndGivesUpOutOfRange()
    {
        // Starting 25 units behind, the enemy must not move during the first second; once moved to
        // 15 units it closes to under 1 unit and attacks.
        BackstabEnemy e = Enemy<BackstabEnemy>(new Vector3(0, 0, -25));
        Run(1);
        Assert.Equal(-25, e.transform.position.z);
        e.transform.position = new Vector3(0, 0, -15);
        float first = NextTrigger(e, "Attack1Trigger", 6);
        Assert.True(Apart(e, player) < 1);
        // This enemy holds the only back slot, so a further request gets null until it gives up.
        Assert.Null(manager.GetBackTarget(null));
        AttackObject weapon = e.Weapon.GetComponent<AttackObject>();
        Assert.True(weapon.AttackDamage == 2 && weapon.Attacker == e.gameObject);
        // The next attack must follow the first by roughly 1.5 to 3 seconds.
        Assert.InRange(NextTrigger(e, "Attack1Trigger", 4) - first, 1.49f, 3.03f);
        // With the player moved 25 units away, the enemy's position after 0.1 s is recorded and
        // must stay unchanged for a full second.
        player.transform.position = new Vector3(0, 0, 25);
        Run(0.1f);
        Vector3 stop = e.transform.position;
        Run(1);
        Assert.Equal(stop, e.transform.position);
        // Giving up returns the slot, so the manager hands out BackTargets[0] again.
        Assert.Same(manager.BackTargets[0], manager.GetBackTarget(null));
    }

    [Fact]
    public void BackstabEnemyBlocksPlainHitsForThreeSecondsButNotStunningOnes()
    {
        BackstabEnemy e = Enemy<BackstabEnemy>(new Vector3(0, 0, -15));
        Run(0.5f);
        AttackObject sword = Weapon("PlayerWeapon", 2);
        // A 2-damage hit lands: 10 hit points drop to 8 and the bar fills 8/10 = 0.8, with the
        // popup showing "10" in red.
        Hit(e, sword);
        Assert.Equal(8, e.HitPoints);
        Assert.Equal(0.8f, e.HealthBar.GetComponent<Image>().fillAmount, 3);
        Assert.Equal("10", Popup(e).text);
        Assert.Equal(Color.red, Popup(e).color);
        // At 2.8 s after the first hit the enemy is still blocking: hit points stay 8 and the
        // popup shows a white "0".
        Run(2.8f);
        Hit(e, sword);
        Assert.Equal(8, e.HitPoints);
        Assert.Equal("0", Popup(e).text);
        Assert.Equal(Color.white, Popup(e).color);
        // By 3.2 s after the first hit the block has ended, so the same sword takes hit points to
        // 6.
        Run(0.4f);
        Hit(e, sword);
        Assert.Equal(6, e.HitPoints);
        Vector3 before = e.transform.position;
        // The extra arguments give the weapon the effects asserted next: 2 more damage, a "Zz"
        // popup, a stun and a 1.5-unit push away from the player.
        Hit(e, Weapon("PlayerWeapon", 2, true, 1, true, player));
        Assert.Equal(4, e.HitPoints);
        Assert.Equal("Zz", Popup(e).text);
        Run(0.9f);
        Assert.True(Stunned(e));
        Assert.Equal(1.5f, Vector3.Distance(before, e.transform.position), 3);
        Assert.True(Apart(e, player) > Vector3.Distance(before, player.transform.position));
        // The stun is over by 1.2 s after the hit, and a plain hit lands again, taking hit points
        // from 4 to 2.
        Run(0.3f);
        Assert.False(Stunned(e));
        Hit(e, sword);
        Assert.Equal(2, e.HitPoints);
    }

    [Fact]
    public void ArcherKeepsItsRangeShootsOnCooldownAndIsStaggeredByEveryHit()
    {
        Sfx();
        // The archer is configured while inactive, so maxAttackDistance and the arrow prefab are
        // in place before it activates.
        ArcherEnemy e = Enemy<ArcherEnemy>(new Vector3(0, 0, 16), null, false);
        e.maxAttackDistance = 8;
        e.ArrowPrefab = Prefab("Arrow");
        e.ArrowPrefab.AddComponent<ProjectileObjectMoition>();
        e.gameObject.SetActive(true);
        float first = NextTrigger(e, "RangeAttack1Trigger", 4);
        float range = Apart(e, player);
        // The archer stops between 7.5 and 8 units from the player, just inside its
        // maxAttackDistance of 8.
        Assert.InRange(range, 7.5f, 8);
        Assert.Null(manager.GetRangedTarget(null));
        // No arrow exists 0.18 s after the trigger; one appears on the next frame at the weapon's
        // position, naming the archer as Shooter.
        Engine.Run(0.18f);
        Assert.Null(Object.FindObjectOfType(typeof(ProjectileObjectMoition)));
        Engine.Step();
        ProjectileObjectMoition arrow = (ProjectileObjectMoition)Object.FindObjectOfType(typeof(ProjectileObjectMoition));
        Assert.Same(e.gameObject, arrow.Shooter);
        Assert.Equal(e.Weapon.transform.position, arrow.transform.position);
        AudioSource audio = e.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying);
        Assert.Same(SFXsManager.Instance.getAudioClip(SFXsClip.attackArrow), audio.clip);
        // Three more shots are timed; the gaps must be 2, 2 and then 3 seconds, each within 0.03
        // s.
        float[] at = { first, NextTrigger(e, "RangeAttack1Trigger", 4), NextTrigger(e, "RangeAttack1Trigger", 4), NextTrigger(e, "RangeAttack1Trigger", 4) };
        Assert.Equal(new[] { 2f, 2f, 3f }, new[] { at[1] - at[0], at[2] - at[1], at[3] - at[2] }, (a, b) => Math.Abs(a - b) < 0.03f);
        // Shooting leaves the archer exactly at its first range.
        Assert.Equal(range, Apart(e, player), 3);
        // Moving the player to within 5 units of the origin makes the archer start running.
        player.transform.position = new Vector3(0, 0, -5);
        Run(0.1f);
        Assert.True(e.GetComponent<Animator>().GetBool("Running"));
        // Every hit staggers the archer: 1 damage leaves 9 hit points, the stun is on 1.4 s later
        // and off by 1.7 s.
        Hit(e, Weapon("PlayerWeapon", 1, false, 1));
        Assert.Equal(9, e.HitPoints);
        Run(1.4f);
        Assert.True(Stunned(e));
        Run(0.3f);
        Assert.False(Stunned(e));
    }

    [Fact]
    public void BossTakesHitsOnlyWhenStunnedOnTheSpikesAndMovesTheQuestOn()
    {
        FlowManager flow = Flow();
        KnockBackEnemyBoss e = Enemy<KnockBackEnemyBoss>(new Vector3(0, 0, 12));
        // The spikes deal 0 damage and the sword deals 4; the boss starts with 10 hit points.
        AttackObject spikes = Weapon("Spikes", 0), sword = Weapon("PlayerWeapon", 4);
        Run(0.5f);
        // Spike contact before the boss attacks neither stuns it nor lets the sword hurt it.
        Send(e, "OnTriggerStay", Col(spikes));
        Hit(e, sword);
        Assert.False(Stunned(e));
        Assert.Equal(10, e.HitPoints);
        NextTrigger(e, "Attack1Trigger", 5);
        Assert.Null(manager.GetFrontTarget(null));
        AttackObject weapon = e.Weapon.GetComponent<AttackObject>();
        // The boss's own weapon deals 3 damage and stuns for 3 seconds.
        Assert.True(weapon.AttackDamage == 3 && weapon.DoesStun && weapon.StunDuration == 3);
        Hit(e, sword);
        // Spike contact with the boss's weapon collider disabled does not stun; with the collider
        // enabled, the same contact shows "Zz".
        e.Weapon.GetComponent<Collider>().enabled = false;
        Send(e, "OnTriggerStay", Col(spikes));
        Assert.False(Stunned(e));
        Assert.Equal(10, e.HitPoints);
        e.Weapon.GetComponent<Collider>().enabled = true;
        Send(e, "OnTriggerStay", Col(spikes));
        Assert.Equal("Zz", Popup(e).text);
        // The stun is still on after 10 seconds, so it lasts until a hit ends it.
        Run(10);
        Assert.True(Stunned(e));
        // The hit ends the stun, takes hit points from 10 to 6 and moves the main quest to step 1,
        // whose text is "defeat".
        Hit(e, sword);
        Assert.False(Stunned(e));
        Assert.Equal(6, e.HitPoints);
        Assert.Equal(1, flow.MainQuest.CurrentStep);
        Assert.Equal("defeat", UIFlowManager.instance.MainQuestText.text);
        // 1.1 s later the boss is no longer stunned, so a further sword hit leaves hit points at
        // 6.
        Run(1.1f);
        Hit(e, sword);
        Assert.Equal(6, e.HitPoints);
    }

    [Fact]
    public void ObjectiveChargerAttacksTheObjectiveAndIsStunnedAndKnockedBackByHits()
    {
        // The charger starts 12 units from the objective and must reach within 1.5 units of it and
        // attack.
        ObjectiveChargerEnemyAI e = Enemy<ObjectiveChargerEnemyAI>(new Vector3(10, 0, 12));
        NextTrigger(e, "Attack1Trigger", 4);
        Assert.True(Apart(e, objective) < 1.5f);
        // The charger holds the objective slot, so the manager has none left to give.
        Assert.Null(manager.GetObjectiveTarget(null));
        AttackObject weapon = e.Weapon.GetComponent<AttackObject>();
        Assert.True(weapon.AttackDamage == 1 && weapon.Attacker == e.gameObject);
        Vector3 before = e.transform.position;
        // As with the backstab enemy, this weapon costs 2 hit points (10 to 8), stuns between 0.9
        // and 1.2 s, and pushes exactly 1.5 units.
        Hit(e, Weapon("PlayerWeapon", 2, true, 1, true, player));
        Assert.Equal(8, e.HitPoints);
        Run(0.9f);
        Assert.True(Stunned(e));
        Assert.Equal(1.5f, Vector3.Distance(before, e.transform.position), 3);
        Run(0.3f);
        Assert.False(Stunned(e));
        // After the stun the charger goes back to attacking the objective.
        NextTrigger(e, "Attack1Trigger", 4);
        Assert.True(Apart(e, objective) < 1.5f);
    }

    [Fact]
    public void EachKindDiesOnceAtZeroHitPointsAndIsRemovedLater()
    {
        Flow();
        EnemyAI[] enemies = {
            Enemy<BackstabEnemy>(new Vector3(0, 0, -15)), Enemy<ArcherEnemy>(new Vector3(-15, 0, 0)),
            Enemy<KnockBackEnemyBoss>(new Vector3(0, 0, 15)), Enemy<ObjectiveChargerEnemyAI>(new Vector3(10, 0, 15)) };
        var dead = new List<GameObject>();
        Action<GameObject> onDead = dead.Add;
        // The static event is unsubscribed at the end so this list does not collect deaths from
        // later tests.
        EnemyAI.OnEnemyDead += onDead;
        Run(1.2f);
        // The charger has already claimed the objective slot here.
        Assert.Null(manager.GetObjectiveTarget(null));
        // The boss is stunned on the spikes first, because otherwise the sword would not hurt it.
        Send(enemies[2], "OnTriggerStay", Col(Weapon("Spikes", 0)));
        AttackObject sword = Weapon("PlayerWeapon", 10);
        // The sword deals 10 damage. The dead list must match the enemies in array order, one
        // entry each, so the second round of hits raises no further deaths.
        foreach (EnemyAI e in enemies) Hit(e, sword);
        Run(1);
        foreach (EnemyAI e in enemies) Hit(e, sword);
        Assert.Equal(Array.ConvertAll(enemies, e => e.gameObject), dead);
        foreach (EnemyAI e in enemies)
        {
            Assert.Equal(0, e.HitPoints);
            Assert.False(e.GetComponent<Collider>().enabled);
            Assert.True(e.GetComponent<Animator>().GetBool("DeathTrigger"));
        }
        // A dead charger releases its objective slot.
        Assert.NotNull(manager.GetObjectiveTarget(null));
        Run(2.1f);
        // Unity's overloaded equality makes destroyed objects compare equal to null, so every
        // enemy must be destroyed by 2.1 s after dying.
        Assert.All(enemies, e => Assert.True(e == null));
        EnemyAI.OnEnemyDead -= onDead;
    }

    [Fact]
    public void ManagerHandsEachFreeSlotToOneEnemyAndTakesItBack()
    {
        // With one extra slot there are two back slots for three enemies: a and b approach, and c
        // stays exactly 10 units away.
        manager.BackTargets.Add(Go("Slot", manager.gameObject).transform);
        BackstabEnemy a = Enemy<BackstabEnemy>(new Vector3(10, 0, 0));
        BackstabEnemy b = Enemy<BackstabEnemy>(new Vector3(-10, 0, 0));
        BackstabEnemy c = Enemy<BackstabEnemy>(new Vector3(0, 0, -10));
        Run(0.5f);
        Assert.True(Apart(a, player) < 9 && Apart(b, player) < 9);
        Assert.Equal(10, Apart(c, player), 3);
        Assert.Null(manager.GetBackTarget(null));
        // After a is hit, c starts closing within 0.5 s and no free slot remains.
        Hit(a, Weapon("PlayerWeapon", 1));
        Run(0.5f);
        Assert.True(Apart(c, player) < 9);
        Assert.Null(manager.GetBackTarget(null));
    }

    [Fact]
    public void PopupRisesAndFadesThenTurnsOffAndStartsOverWhenTurnedOnAgain()
    {
        BackstabEnemy e = Enemy<BackstabEnemy>(new Vector3(0, 0, -15));
        Run(0.1f);
        AttackObject sword = Weapon("PlayerWeapon", 1);
        Hit(e, sword);
        // The popup rises above a height of 10.5, grows and fades over 0.5 s.
        Text text = Popup(e);
        Vector3 scale = text.transform.localScale;
        Run(0.5f);
        Assert.True(text.transform.position.y > 10.5f);
        Assert.True(text.transform.localScale.x > scale.x);
        Assert.InRange(text.color.a, 0, 0.99f);
        // A new hit restarts the popup at its local origin and its first scale.
        Hit(e, sword);
        Assert.Equal(Vector3.zero, text.transform.localPosition);
        Assert.Equal(scale, text.transform.localScale);
        // The popup is still on 0.7 s after the second hit and off by 1.1 s, with its position
        // reset for the next use.
        Run(0.7f);
        Assert.True(e.FlyingText.activeSelf);
        Run(0.4f);
        Assert.False(e.FlyingText.activeSelf);
        Assert.Equal(Vector3.zero, text.transform.localPosition);
    }
}
