/*
 * Builds test scenes by hand for the tests derived from SceneTest. Every root object starts
 * inactive, gets its components and fields, and is woken last, so its Awake and Start see a
 * complete setup. Children made under an inactive root stay asleep until that root wakes. The
 * constructor resets the Engine and the static player and input flags before each test. Helpers
 * such as Player, Enemy and Manager assemble the standard actors, which the story and world tests
 * then drive through Engine.Run and Engine.Step.
 */
using System;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Does the part of Unity's scene files: builds objects inactive, sets their fields, then wakes them.
public abstract class SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for every test, so this runs before each one. It puts the shared
    /// statics back to a known start: normal state, in danger, and not locking, attacking, moving
    /// or hiding weapons.
    /// </summary>
    protected SceneTest()
    {
        Engine.Reset();
        PlayerManager.CurrPlayerState = PlayerState.Normal;
        PlayerManager.isInDanger = true;
        PlayerManager.isLocking = PlayerManager.isAttacking = PlayerManager.WeaponsHidden = false;
        InputManager.isMoving = false;
        // A fixed seed makes code that draws from UnityEngine.Random choose the same way on every
        // run.
        UnityEngine.Random.InitState(1);
    }

    /// <summary>
    /// Inactive root that holds template objects; anything under it stays asleep, so templates
    /// never run their own scripts.
    /// </summary>
    static GameObject prefabs;

    /// <summary>
    /// Roots are switched off at once, so nothing wakes before the caller has filled in its fields.
    /// A child stays active itself and wakes together with its root. Callers must call
    /// SetActive(true) on the root once setup is done.
    /// </summary>
    public static GameObject Go(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        else go.SetActive(false);
        if (tag != null) go.tag = tag;
        return go;
    }

    public static GameObject Prefab(string name)
    {
        // Unity's bool test on an object is false for null and for a destroyed object, so the root
        // is built again whenever it is gone.
        if (!prefabs) prefabs = Go("Prefabs");
        return Go(name, prefabs);
    }

    /// <summary>
    /// SendMessage calls the named method on every component of the target's object. Tests use it
    /// to feed physics callbacks such as OnTriggerEnter or OnCollisionEnter directly.
    /// </summary>
    public static void Send(Component target, string message, object contact)
    {
        target.gameObject.SendMessage(message, contact);
    }

    public static void Run(float seconds) { Engine.Run(seconds); }

    public static SmoothFollow MainCamera(GameObject target)
    {
        // The MainCamera tag is what Camera.main looks for.
        GameObject cam = Go("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        SmoothFollow follow = cam.AddComponent<SmoothFollow>();
        // A null target is allowed and leaves the follower with nothing to track.
        follow.target = target != null ? target.transform : null;
        cam.SetActive(true);
        return follow;
    }

    /// <summary>
    /// With the default part this loads "Music&amp;SFXs/BGMusic/Part 1" from Resources.
    /// </summary>
    public static AudioClip Clip(int part = 1) { return Resources.Load<AudioClip>("Music&SFXs/BGMusic/Part " + part); }

    public static SFXsManager Sfx()
    {
        GameObject go = Go("SFXs");
        go.AddComponent<AudioSource>();
        SFXsManager sfx = go.AddComponent<SFXsManager>();
        var info = new ClipInfo { soundType = SFXsClip.attackArrow, audioClip = Clip() };
        // The clip table is handed in before the object wakes, so SFXsManager starts with one
        // arrow-attack entry.
        Engine.Set(sfx, "ClipsInfo", new[] { info });
        go.SetActive(true);
        return sfx;
    }

    /// <summary>
    /// Handles to the parts of a built player, so tests reach the sword, input, animator and camera
    /// without searching.
    /// </summary>
    public class Hero
    {
        public GameObject go, shield, bow, dangerZone, finder, trail;
        public PlayerManager pm;
        public InputManager input;
        public Animator anim;
        public AttackObject sword;
        public AnimationManager animation;
        public SmoothFollow cam;
    }

    public static Hero Player(PlayerClass playerClass = PlayerClass.Fighter, Vector3 position = default(Vector3))
    {
        Hero h = new Hero();
        h.go = Go("Player", null, "Player");
        h.go.transform.position = position;
        h.go.AddComponent<CharacterController>();
        h.anim = h.go.AddComponent<Animator>();
        h.go.AddComponent<AudioSource>();
        h.pm = h.go.AddComponent<PlayerManager>();
        h.input = h.go.AddComponent<InputManager>();
        h.animation = h.go.AddComponent<AnimationManager>();
        h.go.AddComponent<SFXsCtrl>();
        // Each class gets its own named controller, so a test can tell which one AnimationManager
        // applied.
        h.animation.ArcherController = new RuntimeAnimatorController { name = "Archer" };
        h.animation.FighterController = new RuntimeAnimatorController { name = "Fighter" };
        h.animation.TankController = new RuntimeAnimatorController { name = "Tank" };
        h.trail = Go("Trail", h.go);
        h.pm.swordTrailer1 = h.trail.AddComponent<Xft.XWeaponTrail>();
        GameObject sword = Go("Sword", h.go, "PlayerWeapon");
        sword.AddComponent<BoxCollider>();
        h.sword = h.pm.mainAttackObject = sword.AddComponent<AttackObject>();
        h.shield = h.pm.KnightShieldObj = Go("Shield", h.go);
        h.bow = h.pm.ArcherBow = Go("Bow", h.go);
        h.pm.ArcherArrowSpwonPos = Go("ArrowPos", h.go);
        h.pm.ArcherArrowSpwonPos.transform.localPosition = new Vector3(0, 1, 1);
        h.dangerZone = Go("DangerZone", h.go);
        h.dangerZone.AddComponent<SphereCollider>();
        h.dangerZone.AddComponent<DangerZone>();
        // DangerZone and the finder switch themselves off, so they stay asleep even after the
        // player root wakes.
        h.dangerZone.SetActive(false);
        h.finder = Go("NearstEnemyFinder", h.go);
        h.finder.AddComponent<SphereCollider>();
        h.finder.AddComponent<NearstEnemyFinder>();
        h.finder.SetActive(false);
        // The arrow sits under the Prefabs root, so it is only a template and never flies on its
        // own.
        GameObject arrow = h.pm.archerArrowObj = Prefab("Arrow");
        arrow.AddComponent<SphereCollider>();
        ProjectileObjectMoition flight = arrow.AddComponent<ProjectileObjectMoition>();
        flight.InitialVelocity = 10;
        flight.gravitiy = 2;
        Go("Shaft", arrow);
        h.pm.knightShieldKbObj = Prefab("ShieldWave");
        h.pm.knightShieldKbObj.AddComponent<Rigidbody>();
        h.pm.knightShieldKbObj.AddComponent<AttackObject>();
        h.pm.ShockWaveObj = Prefab("ShockWaveEffect");
        h.pm._currplayerclass = playerClass;
        h.pm.Speed = 4;
        h.pm.AttackDamage = 5;
        // The camera is made and woken first, following the still inactive player; the player root
        // is woken last, after every field is set.
        h.cam = MainCamera(h.go);
        h.go.SetActive(true);
        return h;
    }

    /// <summary>
    /// Places one front, one back and one ranged slot around the player, plus an objective slot
    /// when there is an objective. Slots are children of the manager, not of the target, so they
    /// stay where they were put. With the player at the origin, front is (0,0,1.5), back (0,0,-1.5)
    /// and ranged (0,0,8).
    /// </summary>
    public static EnemyManager Manager(GameObject player, GameObject objective = null)
    {
        GameObject go = Go("EnemyManager");
        EnemyManager manager = go.AddComponent<EnemyManager>();
        manager.PlayerObject = player;
        manager.ObjectiveObject = objective;
        manager.FrontTargets.Add(Slot(go, player, new Vector3(0, 0, 1.5f)));
        manager.BackTargets.Add(Slot(go, player, new Vector3(0, 0, -1.5f)));
        manager.RangedTargets.Add(Slot(go, player, new Vector3(0, 0, 8)));
        if (objective != null) manager.ObjectiveTargets.Add(Slot(go, objective, new Vector3(1, 0, 0)));
        go.SetActive(true);
        return manager;
    }

    static Transform Slot(GameObject manager, GameObject around, Vector3 offset)
    {
        GameObject slot = Go("Slot", manager);
        slot.transform.position = around.transform.position + offset;
        return slot.transform;
    }

    /// <summary>
    /// With wake false the enemy stays inactive. The caller can then add more components, such as a
    /// QuestTrigger, before its Awake runs, and must call SetActive(true) itself.
    /// </summary>
    public static T Enemy<T>(Vector3 position, GameObject parent = null, bool wake = true) where T : EnemyAI
    {
        GameObject go = parent != null ? Go(typeof(T).Name, parent) : Go(typeof(T).Name);
        go.transform.position = position;
        go.AddComponent<CharacterController>();
        go.AddComponent<Animator>();
        go.AddComponent<Seeker>();
        go.AddComponent<SFXsCtrl>();
        T enemy = go.AddComponent<T>();
        enemy.Weapon = Go("Weapon", go, "EnemyWeapon");
        enemy.Weapon.AddComponent<BoxCollider>();
        enemy.Weapon.AddComponent<AttackObject>();
        enemy.FlyingText = Go("FlyingText", go);
        Go("Text", enemy.FlyingText).AddComponent<Text>();
        FloatingText popup = enemy.FlyingText.AddComponent<FloatingText>();
        popup.lifeTime = 1;
        popup.speed = 1;
        // The floating text is switched off itself, so it stays hidden when the enemy wakes.
        enemy.FlyingText.SetActive(false);
        GameObject ring = Go("HealthRing", go);
        ring.AddComponent<Image>();
        enemy.HealthBar = ring.AddComponent<HealthRingUI>();
        if (wake) go.SetActive(true);
        return enemy;
    }

    /// <summary>
    /// Builds a standalone hit collider whose tag decides which side it counts for. Knock-back
    /// distance is 1.5 only when knockBack is set, otherwise 0.
    /// </summary>
    public static AttackObject Weapon(string tag, float damage, bool stun = false, float stunDuration = 0, bool knockBack = false, GameObject attacker = null)
    {
        GameObject go = Go("Hit", null, tag);
        go.AddComponent<BoxCollider>();
        AttackObject atk = go.AddComponent<AttackObject>();
        atk.AttackDamage = damage;
        atk.DoesStun = stun;
        atk.StunDuration = stunDuration;
        atk.DoesKnockBack = knockBack;
        atk.KnockBackDistance = knockBack ? 1.5f : 0;
        atk.Attacker = attacker;
        go.SetActive(true);
        return atk;
    }

    public static Collider Col(Component c) { return c.GetComponent<Collider>(); }

    /// <summary>
    /// Holds the button for the given time, releases it, then takes one more step so the code sees
    /// the release.
    /// </summary>
    public static void Press(string button, float hold = 0.02f)
    {
        Engine.SetButton(button, true);
        Engine.Run(hold);
        Engine.SetButton(button, false);
        Engine.Step();
    }
}
