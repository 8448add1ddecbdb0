// The start: does Unity's part for the game's first scene. It registers the two scenes as builders,
// puts the first commit's `tests` component on an object, then steps frames, feeding the stick, the
// Attack button, the physics contacts and the animation events; every rule comes from the scripts.
using System;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Filled by SampleScene when that builder runs and read by Main every frame once that scene is
    /// loaded; both stay null while only LoadingScene exists.
    /// </summary>
    static PlayerManager player;
    static BackstabEnemy enemy;

    /// <summary>
    /// Roots start inactive, and Engine runs Start and Update only for objects active in the
    /// hierarchy, so a builder can set every field before activating a root. Children stay active
    /// and so follow the state of their root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        else go.SetActive(false);
        return go;
    }

    static void LoadingScene()
    {
        GameObject cam = Make("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        LoadingGuySettings settings = cam.AddComponent<LoadingGuySettings>();
        settings.bkg = Make("Background", cam).AddComponent<Image>();
        GameObject caption = Make("Caption", cam);
        caption.AddComponent<RectTransform>().rect = new Rect(0, 0, 320, 40);
        settings.tx = caption.AddComponent<Text>();
        settings.txAr = caption.AddComponent<UIArabic>();
        settings.txAr.englishText = "Loading...";
        // Activated last, once the caption's Text and UIArabic fields are set.
        cam.SetActive(true);
    }

    /// <summary>
    /// Builds the player with a sword, shield, bow and two sensor children, a camera that follows
    /// it, an EnemyManager with one back slot, and one enemy 12 units ahead on z.
    /// </summary>
    static void SampleScene()
    {
        GameObject hero = Make("Player", null, "Player");
        hero.AddComponent<CharacterController>();
        hero.AddComponent<Animator>();
        player = hero.AddComponent<PlayerManager>();
        hero.AddComponent<InputManager>();
        hero.AddComponent<AnimationManager>();
        hero.AddComponent<SFXsCtrl>();
        player._currplayerclass = PlayerClass.Fighter;
        player.Speed = 3;
        player.AttackDamage = 5;
        player.swordTrailer1 = Make("Trail", hero).AddComponent<Xft.XWeaponTrail>();
        GameObject sword = Make("Sword", hero, "PlayerWeapon");
        sword.AddComponent<BoxCollider>();
        player.mainAttackObject = sword.AddComponent<AttackObject>();
        player.KnightShieldObj = Make("Shield", hero);
        player.ArcherBow = Make("Bow", hero);
        GameObject zone = Make("DangerZone", hero), finder = Make("NearstEnemyFinder", hero);
        zone.AddComponent<SphereCollider>();
        zone.AddComponent<DangerZone>();
        finder.AddComponent<SphereCollider>();
        finder.AddComponent<NearstEnemyFinder>();
        zone.SetActive(false);
        finder.SetActive(false);

        GameObject cam = Make("Main Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<SmoothFollow>().target = hero.transform;

        GameObject managerObject = Make("EnemyManager");
        EnemyManager manager = managerObject.AddComponent<EnemyManager>();
        manager.PlayerObject = hero;
        GameObject slot = Make("BackSlot", managerObject);
        // This is the only back slot: EnemyManager hands it to the first caller that holds no
        // slot, and later callers get null until it is returned.
        slot.transform.position = new Vector3(0, 0, 8.5f);
        manager.BackTargets.Add(slot.transform);

        GameObject foe = Make("Stabber");
        foe.transform.position = new Vector3(0, 0, 12);
        foe.AddComponent<CharacterController>();
        foe.AddComponent<Animator>();
        foe.AddComponent<Seeker>();
        enemy = foe.AddComponent<BackstabEnemy>();
        enemy.Weapon = Make("Weapon", foe, "EnemyWeapon");
        enemy.Weapon.AddComponent<BoxCollider>();
        enemy.Weapon.AddComponent<AttackObject>();
        enemy.FlyingText = Make("FlyingText", foe);
        Make("Text", enemy.FlyingText).AddComponent<Text>();
        enemy.FlyingText.AddComponent<FloatingText>().lifeTime = 1;
        enemy.FlyingText.SetActive(false);
        GameObject ring = Make("HealthRing", foe);
        ring.AddComponent<Image>();
        enemy.HealthBar = ring.AddComponent<HealthRingUI>();
        // Set while the object is inactive, so it is already in place before any Start runs, such
        // as EnemyAI's, which copies HitPoints into TotalHitPoints.
        enemy.HitPoints = 40;

        // The next Engine.Step runs Start for every component under these roots, with all their
        // fields already set.
        foreach (GameObject root in new[] { cam, hero, managerObject, foe }) root.SetActive(true);
    }

    static void Main()
    {
        // Scene loads look these names up in Engine.Scenes; a name that is not registered logs an
        // error and gives no AsyncOperation.
        Engine.Scenes["LoadingScene"] = LoadingScene;
        Engine.Scenes["SampleScene"] = SampleScene;
        // Made with new GameObject rather than Make, so it is active at once; as a root, it is
        // destroyed on the next scene load unless it is marked to be kept.
        new GameObject("Start").AddComponent<tests>();

        // contacts turns true once, when the trigger messages are sent; danger holds the last
        // state printed, so only changes are logged.
        bool contacts = false, danger = false;
        string scene = "";
        // 600 frames at Engine.Step's default 0.02 s give 12 s of game time while timeScale stays
        // 1.
        for (int frame = 1; frame <= 600; frame++)
        {
            Engine.Step();
            if (scene != Application.loadedLevelName)
                Console.WriteLine("scene loaded: " + (scene = Application.loadedLevelName));
            // isInDanger counts only after the contacts are sent; the assignment flips danger, so
            // later frames compare against the state just printed.
            if (danger != (PlayerManager.isInDanger && contacts))
                Console.WriteLine((danger = !danger) ? "player in danger" : "danger cleared");
            if (Application.loadedLevelName == "SampleScene" && player && enemy)
            {
                Vector3 toEnemy = enemy.transform.position - player.transform.position;
                // Holds the stick forward while the enemy is more than 2.5 units away and releases
                // it inside that range.
                Engine.SetAxis("Vertical", toEnemy.magnitude > 2.5f ? 1 : 0);
                // Engine.Step detects no collisions, so the trigger contacts are delivered by
                // hand, once, when the enemy is within 6 units and 2 s have passed.
                if (!contacts && toEnemy.magnitude < 6 && Time.time > 2)
                {
                    contacts = true;
                    player.GetComponentInChildren<DangerZone>().gameObject.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
                    player.GetComponentInChildren<NearstEnemyFinder>().gameObject.SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
                }
                // Input.Set stamps a change for the next frame: a press at frame 25 makes
                // GetButtonDown true during frame 26, and the release sent at frame 26 shows as
                // GetButtonUp at frame 27.
                if (contacts && frame % 25 == 0) Engine.SetButton("Attack", true);
                if (contacts && frame % 25 == 1)
                {
                    Engine.SetButton("Attack", false);
                    player.EnableSwordCloider();
                    // The sword's hit reaches the enemy as a message, like the other contacts.
                    enemy.gameObject.SendMessage("OnTriggerEnter", player.mainAttackObject.GetComponent<Collider>());
                }
            }
            // Runs every 50 frames, one second of game time at the default step; a player or enemy
            // that is destroyed or was never made prints '-' through Unity's Object truth test.
            if (frame % 50 == 0)
                Console.WriteLine("t={0:F0}s scene={1} player={2} health={3} enemy HP={4}", Time.time, Application.loadedLevelName,
                    player ? player.transform.position.ToString() : "-", player ? player.CurrHealth.ToString() : "-", enemy ? enemy.HitPoints.ToString() : "-");
        }
    }
}
