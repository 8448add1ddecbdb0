/*
 * Drives the player character through walking, combos, heavy attacks, dodging, damage, class
 * switching, danger-zone music, target aiming, camera shake and enemy health rings. The
 * constructor uses reflection to hook a recorder onto every static event of InputManager and
 * PlayerManager. Each firing appends the event's name without its first six characters to raised,
 * and an Action<float> event also stores its argument in ratio. Dispose removes every handler so
 * the static events do not carry recorders into the next test. Tests compare raised with expected
 * sequences and read ratio for the health fraction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HeroTests : SceneTest, IDisposable
{
    readonly List<string> raised = new List<string>();
    readonly List<Action> unhook = new List<Action>();
    float ratio;

    public HeroTests()
    {
        foreach (var e in typeof(InputManager).GetEvents().Concat(typeof(PlayerManager).GetEvents()))
        {
            // Substring(6) drops the first six characters of the event name; a label such as
            // StartMoving is what remains, and that is what tests assert on.
            string name = e.Name.Substring(6);
            // An Action event records only its name; every other event gets an Action<float> that
            // also keeps its argument.
            Delegate d = e.EventHandlerType == typeof(Action) ? new Action(() => raised.Add(name)) : (Delegate)new Action<float>(v => { raised.Add(name); ratio = v; });
            // The target is null because these events are static.
            e.AddEventHandler(null, d);
            // The lambda captures this iteration's e and d, so each entry removes exactly the
            // handler it added.
            unhook.Add(() => e.RemoveEventHandler(null, d));
        }
    }

    public void Dispose() { unhook.ForEach(u => u()); }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    }

    /// <summary>
    /// Lets 2.5 s of play pass before returning, for tests that need the hero settled before
    /// acting.
    /// </summary>
    static Hero Calm()
    {
        Hero h = Player();
        Run(2.5f);
        return h;
    }

    /// <summary>
    /// A bare object with a CharacterController collider, used as an intruder for the danger zone
    /// and the finder without being an enemy.
    /// </summary>
    static Collider Foe(Vector3 position)
    {
        GameObject go = Go("Foe");
        go.transform.position = position;
        Collider c = go.AddComponent<CharacterController>();
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// maxChaceDistance is zeroed, leaving the archer only as a target to aim at or hit.
    /// </summary>
    static ArcherEnemy Target(Hero h, Vector3 position)
    {
        Manager(h.go);
        ArcherEnemy e = Enemy<ArcherEnemy>(position);
        e.maxChaceDistance = 0;
        return e;
    }

    static void Hit(Component target, string tag, float damage, bool knockBack = false)
    {
        Send(target, "OnTriggerEnter", Col(Weapon(tag, damage, knockBack: knockBack)));
    }

    [Fact]
    public void StickWalksAndTurnsThePlayerRelativeToTheCamera()
    {
        // The hero faces +x, and forward stick input for 0.5 s moves it to (2,0,0), i.e. 4 units
        // per second along the camera-relative forward rather than the hero's own.
        Hero h = Player();
        h.go.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Step();
        Engine.SetAxis("Vertical", 1);
        Run(0.5f);
        Near(new Vector3(2, 0, 0), h.go.transform.position);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", 1);
        Engine.Step();
        // Full right input turns the hero to face -z within one frame.
        Near(Vector3.back, h.go.transform.forward);
        // An input of 0.03 counts as no input, so moving ends and StartMoving and EndMoving are
        // each raised once.
        Engine.SetAxis("Horizontal", 0.03f);
        Run(0.1f);
        Assert.Equal(new[] { "StartMoving", "EndMoving" }, raised.Where(n => n.EndsWith("Moving")));
    }

    [Fact]
    public void WalkKeepsFacingWhileAttacking()
    {
        Hero h = Player();
        Engine.Step();
        Press("Attack");
        Run(0.3f);
        Engine.SetAxis("Horizontal", 1);
        Run(0.1f);
        // Sideways input during an attack still moves the hero along +x while it keeps facing +z.
        Assert.True(h.go.transform.position.x > 0.3f);
        Near(Vector3.forward, h.go.transform.forward);
    }

    [Fact]
    public void TankControlsTurnAndMoveForwardOrBack()
    {
        GameObject go = Go("Rider");
        go.AddComponent<CharacterController>();
        // This manager alone, with Speed 2, gives tank-style control: 2 units forward in one
        // second.
        go.AddComponent<PlayerMovmentManager>().Speed = 2;
        go.SetActive(true);
        Engine.SetAxis("Vertical", 1);
        Run(1);
        Engine.SetAxis("Vertical", -1);
        Run(1);
        // One second in reverse only brings z back from 2 to 1.5, so reverse covers 0.5 units per
        // second.
        Near(new Vector3(0, 0, 1.5f), go.transform.position);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", 1);
        Run(0.2f);
        // Turning input for 0.2 s rotates the hero 30 degrees, i.e. 150 degrees per second.
        Assert.Equal(30, Vector3.Angle(Vector3.forward, go.transform.forward), 1);
        Assert.Equal(new[] { "StartMoving", "EndMoving" }, raised);
        // In the Stund state, input no longer moves the hero.
        PlayerManager.CurrPlayerState = PlayerState.Stund;
        Engine.SetAxis("Vertical", 1);
        Run(0.2f);
        Near(new Vector3(0, 0, 1.5f), go.transform.position);
    }

    [Fact]
    public void ButtonsInteractOutOfDangerAndAttackInIt()
    {
        Hero h = Calm();
        h.input.HeavyAttackTime = 0.3f;
        raised.Clear();
        // Out of danger, Attack raises InteractionBtn and holding Utility raises
        // EagelEyeBtnPressed; releasing it raises EagelEyeBtnReleased.
        Press("Attack");
        Engine.SetButton("Utility", true);
        Engine.Step();
        Assert.Equal(new[] { "InteractionBtn", "EagelEyeBtnPressed" }, raised);
        Engine.SetButton("Utility", false);
        Engine.Step();
        Assert.Equal("EagelEyeBtnReleased", raised.Last());
        Send(h.dangerZone.transform, "OnTriggerEnter", Foe(Vector3.forward));
        raised.Clear();
        // In danger, a tap is a light attack and a 0.4 s hold, longer than HeavyAttackTime of 0.3,
        // is a heavy attack; the 0.2 s hold stays light.
        Press("Attack");
        Press("Attack", 0.4f);
        Press("Attack", 0.2f);
        Press("Utility");
        Assert.Equal(new[] { "LightAttack", "HeavyAttack", "LightAttack", "UtilityBtn" }, raised);
        // When Attack is held while the danger clears, isLocking is off again once the button is
        // released.
        Engine.SetButton("Attack", true);
        Engine.Step();
        PlayerManager.Raise_DangerCleared(h.pm);
        Run(1.5f);
        Engine.SetButton("Attack", false);
        Engine.Step();
        Assert.False(PlayerManager.isLocking);
        PlayerManager.Raise_PlayerInDanager(h.pm);
        Run(0.4f);
        raised.Clear();
        // After the danger returns, a single tap raises only LightAttack.
        Press("Attack");
        Assert.Equal(new[] { "LightAttack" }, raised);
    }

    [Fact]
    public void ThreeTapsInTheWindowsMakeTheFighterCombo()
    {
        Hero h = Player();
        Engine.Step();
        // Each tap 0.2 s after the last sets the next Attack trigger; only the third swing knocks
        // back, by 1.5 units with 5 damage.
        for (int i = 1; i <= 3; i++)
        {
            Press("Attack");
            Assert.True(h.anim.GetBool("Attack" + i + "Trigger"));
            Assert.False(h.anim.GetBool("Attack" + (i + 1) + "Trigger"));
            Assert.Equal(i == 3, h.sword.DoesKnockBack);
            Run(0.2f);
        }
        Assert.Equal(1.5f, h.sword.KnockBackDistance);
        Assert.Equal(5, h.sword.AttackDamage);
        // After a one-second pause the chain has lapsed, so the next tap does not knock back.
        Run(1);
        Press("Attack");
        Assert.False(h.sword.DoesKnockBack);
    }

    [Fact]
    public void ComboStartsOverOutsideTheWindowAndTrailShowsPerSlash()
    {
        Hero h = Player();
        Engine.Step();
        // The trail is off 0.28 s after the tap, on by 0.32 s, still on at 0.88 s and off by 0.92
        // s.
        Press("Attack");
        Run(0.28f);
        Assert.False(h.trail.activeSelf);
        Run(0.04f);
        Assert.True(h.trail.activeSelf);
        Run(0.56f);
        Assert.True(h.trail.activeSelf);
        Run(0.04f);
        Assert.False(h.trail.activeSelf);
        Press("Attack");
        Run(0.2f);
        Press("Attack");
        Assert.False(h.sword.DoesKnockBack);
    }

    [Fact]
    public void HeavyAttackClosesTheComboWindowAndTheArcherAimLayer()
    {
        Sfx();
        Hero h = Player();
        h.input.HeavyAttackTime = 0.2f;
        Engine.Step();
        Press("Attack");
        Run(0.1f);
        // A 0.3 s hold is heavy against HeavyAttackTime of 0.2, and afterwards a tap sets neither
        // Attack2Trigger nor CanChainBool.
        Press("Attack", 0.3f);
        Run(1.5f);
        Press("Attack");
        Assert.False(h.anim.GetBool("Attack2Trigger") || h.anim.GetBool("CanChainBool"));
        // As an archer, the same tap-then-hold leaves animator layer 1 at weight 0 one second
        // later.
        h.pm.setChatracterClassToArcher();
        Run(1);
        Press("Attack");
        Press("Attack", 0.3f);
        Run(1);
        Assert.Equal(0, h.anim.GetLayerWeight(1));
    }

    [Fact]
    public void ArcherShootsAnArrowThatFliesFallsAndBreaksOnContact()
    {
        Sfx();
        Hero h = Player(PlayerClass.Archer);
        // The hero and the arrow spawn object both face +x, so the arrow should fly along +x.
        h.go.transform.rotation = h.pm.archerArrowObj.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Step();
        Press("Attack");
        Run(0.28f);
        // The arrow appears between 0.28 and 0.30 s after the tap, at (1,1,0).
        Assert.Null(Object.FindObjectOfType(typeof(ProjectileObjectMoition)));
        Run(0.02f);
        ProjectileObjectMoition arrow = (ProjectileObjectMoition)Object.FindObjectOfType(typeof(ProjectileObjectMoition));
        Near(new Vector3(1, 1, 0), arrow.transform.position);
        AudioSource audio = h.go.GetComponent<AudioSource>();
        Assert.True(audio.isPlaying && audio.clip.name == "Part 1");
        // One second later the arrow has covered about 9 to 10 units and dropped to near ground
        // level.
        Run(1);
        Vector3 before = arrow.transform.position;
        Assert.InRange(before.x, 10, 11);
        Assert.InRange(before.y, -0.2f, 0.1f);
        Engine.Step();
        // The first child's up axis follows the arrow's direction of travel to within 0.1 degrees,
        // so the arrow tips as it falls.
        Assert.True(Vector3.Angle(arrow.transform.GetChild(0).up, arrow.transform.position - before) < 0.1f);
        // After contact the arrow is still present at 0.08 s and destroyed by 0.12 s.
        Send(arrow, "OnTriggerEnter", Col(h.sword));
        Run(0.08f);
        Assert.True(arrow != null);
        Run(0.04f);
        Assert.True(arrow == null);
    }

    [Fact]
    public void FighterHeavyAttackSendsAStunningShockWaveForward()
    {
        Hero h = Player();
        h.input.HeavyAttackTime = 0.2f;
        // The hero faces -z, so the wave's velocity must be (0,0,-4).
        h.go.transform.rotation = Quaternion.Euler(0, 180, 0);
        Engine.Step();
        Press("Attack", 0.3f);
        Run(0.08f);
        // The wave's body appears between 0.08 and 0.10 s after the heavy attack is released.
        Assert.Null(Object.FindObjectOfType(typeof(Rigidbody)));
        Run(0.02f);
        Rigidbody wave = (Rigidbody)Object.FindObjectOfType(typeof(Rigidbody));
        Near(new Vector3(0, 0, -4), wave.velocity);
        AttackObject atk = wave.GetComponent<AttackObject>();
        // The wave only stuns, for 5 seconds, with no damage and no knockback.
        Assert.True(atk.DoesStun && !atk.DoesKnockBack && atk.StunDuration == 5 && atk.AttackDamage == 0);
        // The shock-wave effect appears between 0.48 and 0.50 s later, with its right axis along
        // the hero's facing.
        Run(0.48f);
        Assert.Null(GameObject.Find("ShockWaveEffect(Clone)"));
        Run(0.02f);
        Near(Vector3.back, GameObject.Find("ShockWaveEffect(Clone)").transform.right);
    }

    [Fact]
    public void DodgeMakesFighterAndArcherImmuneForAMoment()
    {
        Hero h = Player(PlayerClass.Archer);
        Engine.Step();
        // Just after an archer dodge, a 2-damage hit is ignored (health stays 10); 0.3 s later it
        // lands (8).
        Press("Utility");
        Hit(h.go.transform, "EnemyWeapon", 2);
        Assert.Equal(10, h.pm.CurrHealth);
        Run(0.3f);
        Hit(h.go.transform, "EnemyWeapon", 2);
        Assert.Equal(8, h.pm.CurrHealth);
        h.pm.setChatracterClassToTank();
        // A tank's Utility press does not dodge, so the hit lands and takes health to 6.
        Press("Utility");
        Hit(h.go.transform, "EnemyWeapon", 2);
        Assert.Equal(6, h.pm.CurrHealth);
    }

    [Fact]
    public void EnemyWeaponHitsTakeHealthUntilThePlayerDies()
    {
        Hero h = Player();
        Engine.Step();
        AttackObject blade = Weapon("EnemyWeapon", 3);
        // 3 damage takes health from 10 to 7, so the float event reports 0.7, and the weapon's
        // collider is switched off after the hit.
        Send(h.go.transform, "OnTriggerEnter", Col(blade));
        Assert.Equal(7, h.pm.CurrHealth);
        Assert.Equal(0.7f, ratio, 4);
        Assert.False(Col(blade).enabled);
        // The hero's own weapon tag does no damage.
        Hit(h.go.transform, "PlayerWeapon", 3);
        Assert.Equal(7, h.pm.CurrHealth);
        // The extra arguments make this hit stun: attacks are refused 0.9 s later and allowed
        // again by 1.1 s.
        Send(h.go.transform, "OnTriggerEnter", Col(Weapon("EnemyWeapon", 2, true, 1)));
        Assert.True(h.anim.GetBool("IsStunned") && h.anim.GetBool("LightHitTrigger"));
        Run(0.9f);
        Press("Attack");
        Assert.False(h.anim.GetBool("Attack1Trigger"));
        Run(0.2f);
        Press("Attack");
        Assert.True(h.anim.GetBool("Attack1Trigger"));
        // Health is 5 after the stunning hit, so 5 more damage brings it to 0; the ratio reads 0
        // and PlayerDied is raised exactly once.
        Hit(h.go.transform, "EnemyWeapon", 5);
        Assert.Equal(0, ratio);
        Assert.Equal(1, raised.Count(n => n == "PlayerDied"));
    }

    [Fact]
    public void KnockbackPushesThePlayerAndBlocksLightAttacksAWhile()
    {
        Hero h = Player();
        Engine.Step();
        // A knockback hit pushes the hero 1.5 units back along z within 0.3 s, and attacks are
        // refused until about 0.5 s after the hit.
        Hit(h.go.transform, "EnemyWeapon", 2, true);
        Run(0.3f);
        Assert.Equal(-1.5f, h.go.transform.position.z, 2);
        Press("Attack");
        Assert.False(h.anim.GetBool("Attack1Trigger"));
        Run(0.2f);
        Press("Attack");
        Assert.True(h.anim.GetBool("Attack1Trigger"));
    }

    [Fact]
    public void ClassSwitchChangesWeaponsControllerAndFinderRadius()
    {
        Hero h = Player();
        Run(1.1f);
        h.pm.setChatracterClassToArcher();
        Shows(h, h.animation.ArcherController, 10, h.bow);
        h.pm.setChatracterClassToTank();
        Shows(h, h.animation.TankController, 5);
        h.pm.setChatracterClassToFighter();
        Shows(h, h.animation.FighterController, 5, h.sword.gameObject, h.shield);
    }

    /// <summary>
    /// Checks the animator controller, the finder radius, and that each of sword, shield and bow is
    /// active exactly when listed in weapons.
    /// </summary>
    static void Shows(Hero h, RuntimeAnimatorController controller, float radius, params GameObject[] weapons)
    {
        Assert.Same(controller, h.anim.runtimeAnimatorController);
        Assert.Equal(radius, h.finder.GetComponent<SphereCollider>().radius);
        foreach (GameObject weapon in new[] { h.sword.gameObject, h.shield, h.bow })
            Assert.Equal(weapons.Contains(weapon), weapon.activeSelf);
    }

    [Fact]
    public void EnemiesInTheDangerZoneBringTheFightUntilItEmpties()
    {
        Hero h = Calm();
        GameObject music = Go("Music");
        for (int i = 0; i < 4; i++) music.AddComponent<AudioSource>();
        // EnvClipInfo is looked up by name in the game's assembly so that an empty array of it can
        // be assigned to EnvClipsInfo.
        Engine.Set(music.AddComponent<BGMusicManager>(), "EnvClipsInfo", Array.CreateInstance(typeof(BGMusicManager).Assembly.GetType("EnvClipInfo"), 0));
        music.SetActive(true);
        // The third source is treated as the fight track and starts silent so its fade-in can be
        // measured.
        AudioSource fight = music.GetComponents<AudioSource>()[2];
        fight.volume = 0;
        Collider first = Foe(Vector3.forward), second = Foe(Vector3.right);
        Send(h.dangerZone.transform, "OnTriggerEnter", first);
        Send(h.dangerZone.transform, "OnTriggerEnter", second);
        // Two intruders raise PlayerInDanger only once.
        Assert.Equal(1, raised.Count(n => n == "PlayerInDanger"));
        Assert.True(h.anim.GetBool("WeaponUnsheathTrigger"));
        Assert.False(h.sword.gameObject.activeSelf);
        // The sword and shield come out on the next Attack press after the unsheath trigger.
        Press("Attack");
        Assert.True(h.sword.gameObject.activeSelf && h.shield.activeSelf);
        Run(1);
        Assert.True(fight.isPlaying);
        // After one second the fight track plays at a volume between 0.05 and 0.15.
        Assert.InRange(fight.volume, 0.05f, 0.15f);
        // Deactivating one intruder and disabling the other's collider should both count as
        // leaving; up to 100 frames are stepped until isInDanger clears.
        first.gameObject.SetActive(false);
        second.enabled = false;
        for (int i = 0; i < 100 && PlayerManager.isInDanger; i++) Engine.Step();
        Assert.Equal(PlayerState.Stund, PlayerManager.CurrPlayerState);
        Assert.True(h.sword.gameObject.activeSelf);
        // The weapons stay out briefly after the danger ends and are put away within 0.32 s.
        Run(0.32f);
        Assert.False(h.sword.gameObject.activeSelf || h.shield.activeSelf);
        Vector3 at = h.go.transform.position;
        // Movement stays blocked for 0.8 s and resumes by 1.0 s.
        Engine.SetAxis("Vertical", 1);
        Run(0.8f);
        Assert.Equal(at, h.go.transform.position);
        Run(0.2f);
        Assert.NotEqual(at, h.go.transform.position);
        // Ten seconds after the danger ends the fight track has stopped.
        Run(10);
        Assert.False(fight.isPlaying);
    }

    [Fact]
    public void LightAttackAimsAtTheTrackedEnemyNearestTheFacing()
    {
        Hero h = Calm();
        // The crate is a plain box collider that the finder sees, and it is never chosen as an aim
        // target.
        Collider crate = Go("Crate").AddComponent<BoxCollider>();
        crate.transform.position = new Vector3(1, 0, 10);
        crate.gameObject.SetActive(true);
        Collider ahead = Foe(new Vector3(-1, 0, 4));
        ArcherEnemy side = Target(h, new Vector3(4, 0, 4));
        Collider behind = Foe(new Vector3(-4, 0, -3));
        // Directions below are measured from the origin, where the hero stands.
        foreach (Collider c in new[] { crate, ahead, Col(side) })
            Send(h.finder.transform, "OnTriggerEnter", c);
        Send(h.dangerZone.transform, "OnTriggerEnter", ahead);
        // With the enemy ahead both tracked and in the danger zone, the attack turns the hero
        // toward (-1,0,4).
        Press("Attack");
        Near(new Vector3(-1, 0, 4).normalized, h.go.transform.forward);
        Send(h.finder.transform, "OnTriggerExit", ahead);
        Run(1);
        // Once that enemy leaves the finder, the archer at (4,0,4) is chosen over the crate.
        Press("Attack");
        Near(new Vector3(1, 0, 1).normalized, h.go.transform.forward);
        Send(h.finder.transform, "OnTriggerEnter", behind);
        // The archer is killed with 10 damage, which leaves the newly entered enemy behind at
        // (-4,0,-3) as the only choice.
        Hit(side, "PlayerWeapon", 10);
        Run(1);
        Press("Attack");
        Near(new Vector3(-4, 0, -3).normalized, h.go.transform.forward);
    }

    [Fact]
    public void CameraFollowsThePlayerAndAHitShakesItAndHoldsTheFrame()
    {
        Hero h = Player(position: new Vector3(20, 0, 0));
        ArcherEnemy e = Target(h, new Vector3(20, 0, 30));
        // After 4 s the camera rests at (20,5,-10), 5 units up and 10 back from the hero, and
        // looks at it.
        Run(4);
        Transform cam = h.cam.transform;
        Vector3 rest = cam.position;
        Near(new Vector3(20, 5, -10), rest);
        Near((h.go.transform.position - rest).normalized, cam.forward);
        // A hit on the enemy sets the time scale to 0, and it stays 0 after 0.04 s while the
        // camera is shaken by up to 0.27 units.
        Hit(e, "PlayerWeapon", 1);
        Assert.Equal(0, Time.timeScale);
        Run(0.04f);
        Assert.Equal(0, Time.timeScale);
        Assert.InRange(Vector3.Distance(rest, cam.position), 0.001f, 0.27f);
        // The next frame restores the time scale to 1, and the camera is back at rest within 0.2
        // s.
        Engine.Step();
        Assert.Equal(1, Time.timeScale);
        Run(0.2f);
        Near(rest, cam.position);
    }

    [Fact]
    public void HealthRingFillsRemainingOverTotal()
    {
        Hero h = Player();
        ArcherEnemy e = Target(h, new Vector3(0, 0, 30));
        e.HitPoints = 20;
        Engine.Step();
        Image ring = e.HealthBar.GetComponent<Image>();
        // With 20 hit points, 3 damage fills 17/20 = 0.85; another 3 fills 14/20 = 0.7.
        Hit(e, "PlayerWeapon", 3);
        Assert.Equal(0.85f, ring.fillAmount, 4);
        Hit(e, "PlayerWeapon", 3);
        Assert.Equal(0.7f, ring.fillAmount, 4);
    }
}
