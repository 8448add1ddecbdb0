/*
 * Checks the world scripts in built scenes: the horse chase level and its events, the
 * camera-relative rider, roaming NPCs, the footstep trail on a terrain, reversed meshes, breakable
 * walls, fight areas and a test sphere. A static list records the chase level's static events in
 * the order they are raised. It is subscribed once and cleared before each test, so every test's
 * expected sequence starts empty. Until and Trip poll state by stepping the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class WorldTests : SceneTest
{
    /// <summary>
    /// Filled by the static handlers below. The hit handler formats the ratio as text, so half
    /// health records "Hit 0.5".
    /// </summary>
    static readonly List<string> raised = new List<string>();

    /// <summary>
    /// A static constructor runs once, so the handlers are added only once however many tests run.
    /// </summary>
    static WorldTests()
    {
        HorseLevelManager.Event_TimeUp += () => raised.Add("TimeUp");
        HorseLevelManager.Event_PlayerDied += () => raised.Add("PlayerDied");
        HorseLevelManager.Event_LevelFinished += () => raised.Add("LevelFinished");
        HorseLevelManager.Event_HorseTakeHit += ratio => raised.Add("Hit " + ratio);
    }

    public WorldTests() { raised.Clear(); }

    /// <summary>
    /// Tolerance of 0.1 units; the failure message shows the actual position.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.1f, actual + "");
    }

    /// <summary>
    /// Creates a fresh collider named and tagged with the given tag and sends it as a trigger
    /// entry, since the level reacts to the tag.
    /// </summary>
    static void Touch(Component c, string tag) { Send(c, "OnTriggerEnter", Go(tag, null, tag).AddComponent<BoxCollider>()); }

    static HorseController Horse() { return Go("DarkRider").AddComponent<Animator>().gameObject.AddComponent<HorseController>(); }

    /// <summary>
    /// The level moves its own transform as Ralleria. It has two dark riders at the origin, with
    /// the first as the reference rider, 2 health and a 15 s timer.
    /// </summary>
    static HorseLevelManager Chase()
    {
        GameObject go = Go("Ralleria");
        var level = go.AddComponent<HorseLevelManager>();
        level.ralleria = go.transform;
        level.darkRiders = new List<HorseController> { Horse(), Horse() };
        level.darkRidder = level.darkRiders[0].transform;
        level.warningTxt = Go("Warning", go);
        level._joystickObj = Go("Joystick", go);
        level.playerHealth = 2;
        level.levelTimer = 15;
        go.SetActive(true);
        return level;
    }

    [Fact]
    public void DarkRidersAndWarningFollowTheDistance()
    {
        var level = Chase();
        // Moves Ralleria to the given z and steps once, so each assert reads the reaction to one
        // new distance from the riders at the origin.
        Action<float> at = z => { level.ralleria.position = new Vector3(0, 0, z); Engine.Step(); };
        at(40);
        Assert.True(level.warningTxt.activeSelf);
        // At 40 and 32 the warning shows and the riders run at half animator speed. At 25 the
        // warning is gone while the riders keep 0.5. At 15 both speed up to 1.25.
        Assert.All(level.darkRiders, r => Assert.Equal(0.5f, r.AnimatorSpeed));
        at(32);
        Assert.True(level.warningTxt.activeSelf);
        at(25);
        Assert.False(level.warningTxt.activeSelf);
        Assert.Equal(0.5f, level.darkRiders[1].AnimatorSpeed);
        at(15);
        Assert.All(level.darkRiders, r => Assert.Equal(1.25f, r.AnimatorSpeed));
        // Past 50 the chase is lost: joystick and warning are hidden, and player-died is recorded
        // once even though two steps pass beyond.
        at(51);
        at(60);
        Assert.False(level._joystickObj.activeSelf);
        Assert.False(level.warningTxt.activeSelf);
        Assert.Equal(new[] { "PlayerDied" }, raised);
    }

    [Fact]
    public void EnemyWeaponHitsCostTimeAndHealthUntilTheHorseDies()
    {
        var level = Chase();
        Engine.Step();
        Touch(level, "EnemyWeapon");
        Touch(level, "EnemyWeapon");
        Assert.False(level._joystickObj.activeSelf);
        // With 2 health, the first hit leaves 1/2 and records "Hit 0.5" then TimeUp. The second
        // records PlayerDied before "Hit 0".
        Assert.Equal(new[] { "Hit 0.5", "TimeUp", "PlayerDied", "Hit 0" }, raised);
    }

    [Fact]
    public void TimerRunsDownToTimeUpAndTheObjectiveFinishesTheLevel()
    {
        var level = Chase();
        Run(1);
        Touch(level, "EnemyWeapon");
        // 15 s minus 1 s elapsed is 14, so reading 4 (to three decimals) means the hit took 10 s
        // off the timer.
        Assert.Equal(4, level.CurrTimer, 3);
        Run(5);
        // After the time has run on, Ralleria is placed at 40. Touching the Objective then
        // switches off the level object, joystick and warning, and the list holds exactly one
        // TimeUp.
        level.ralleria.position = new Vector3(0, 0, 40);
        Engine.Step();
        Touch(level, "Objective");
        Assert.False(level.gameObject.activeSelf);
        Assert.False(level._joystickObj.activeSelf);
        Assert.False(level.warningTxt.activeSelf);
        Assert.Equal(new[] { "Hit 0.5", "TimeUp", "LevelFinished" }, raised);
    }

    static Animator Rider()
    {
        GameObject go = Go("Ralleria");
        go.AddComponent<ThirdPersonCharacter>();
        go.AddComponent<RalleriaHorseRidderManger>();
        go.SetActive(true);
        // The Animator is added after the object is already awake and is returned for the asserts.
        return go.AddComponent<Animator>();
    }

    [Fact]
    public void RalleriaRidesTheStickRelativeToTheMainCamera()
    {
        // free is woken and stepped before any main camera exists, and is expected to move along
        // world axes. Full forward and right for 1 s ends at (1,0,1).
        Animator free = Rider();
        Engine.Step();
        // A camera turned 90° about y makes stick forward point to +x and stick right to −z, so
        // led ends at (1,0,−1). The 30° pitch must add no height.
        MainCamera(null).transform.rotation = Quaternion.Euler(30, 90, 0);
        Animator led = Rider();
        Engine.SetAxis("Vertical", 1);
        Engine.SetAxis("Horizontal", 1);
        Run(1);
        Near(new Vector3(1, 0, 1), free.transform.position);
        Near(new Vector3(1, 0, -1), led.transform.position);
        // With Left Shift held, the next second adds only (0.5,0,−0.5).
        Engine.SetKey(KeyCode.LeftShift, true);
        Run(1);
        Near(new Vector3(1.5f, 0, -1.5f), led.transform.position);
        // Jump lifts the rider off the ground for one step, and it is grounded again on the next;
        // C then sets the crouch flag.
        Engine.SetButton("Jump", true);
        Engine.Step();
        Assert.False(led.GetBool("OnGround"));
        Engine.Step();
        Assert.True(led.GetBool("OnGround"));
        Engine.SetKey(KeyCode.C, true);
        Engine.Step();
        Assert.True(led.GetBool("Crouch"));
    }

    /// <summary>
    /// Targets are inactive roots used only for their positions. The NPC waits 0.5 s before its
    /// first trip and 1 to 2 s after each arrival.
    /// </summary>
    static NPCRoaming Roamer(bool isLooping, params Vector3[] targets)
    {
        GameObject go = Go("NPC");
        NPCRoaming roaming = go.AddComponent<NPCRoaming>();
        roaming.NPC = go.AddComponent<MoveToPoint>();
        roaming.Targets = targets.Select(p => { Transform t = Go("Target").transform; t.position = p; return t; }).ToList();
        roaming.StartWaitingTime = 0.5f;
        roaming.isLooping = isLooping;
        roaming.MinTargetInterval = 1;
        roaming.MaxTargetInterval = 2;
        go.SetActive(true);
        return roaming;
    }

    /// <summary>
    /// Steps until the condition holds, counting 0.02 s per step and stopping at 30 s, and returns
    /// the time counted.
    /// </summary>
    static float Until(Func<bool> done)
    {
        float t = 0;
        for (; t < 30 && !done(); t += 0.02f) Engine.Step();
        return t;
    }

    /// <summary>
    /// Waits for the walker to leave, then to arrive, and returns where it stopped.
    /// </summary>
    static Vector3 Trip(MoveToPoint walker)
    {
        Until(() => !walker.TargetReached);
        Until(() => walker.TargetReached);
        return walker.transform.position;
    }

    static readonly Vector3 A = new Vector3(0, 0, 2), B = new Vector3(2, 0, 2), C = new Vector3(2, 0, 0);

    [Fact]
    public void NpcWaitsAfterEachArrivalThenTakesTheNextTargetInOrderOrAtRandom()
    {
        MoveToPoint walker = Roamer(true, A, B).NPC;
        // The first departure comes at the 0.5 s start wait; later ones fall within the 1 to 2 s
        // interval. A looping roamer visits A, then B, then A again.
        Assert.InRange(Until(() => !walker.TargetReached), 0.48f, 0.54f);
        Near(A, Trip(walker));
        Assert.InRange(Until(() => !walker.TargetReached), 1, 2.02f);
        Near(B, Trip(walker));
        Near(A, Trip(walker));
        // A non-looping roamer with three targets picks at random, and nine trips must reach each
        // of A, B and C at least once.
        NPCRoaming npc = Roamer(false, A, B, C);
        var stops = new List<Vector3>();
        for (int i = 0; i < 9; i++) stops.Add(Trip(npc.NPC));
        Assert.All(new[] { A, B, C }, p => Assert.Contains(stops, at => Vector3.Distance(p, at) < 0.1f));
    }

    [Fact]
    public void FootstepTrailFadesBackAndTheTerrainIsRestoredOnDestroy()
    {
        GameObject land = Go("Terrain");
        land.transform.position = new Vector3(10, 0, 10);
        // A 10 by 10 terrain at (10,0,10), with 11×11 heights and a 20×20 alphamap of seven
        // layers.
        TerrainData data = new TerrainData { size = new Vector3(10, 1, 10) };
        Engine.Set(data, "heights", new float[11, 11]);
        Engine.Set(data, "alphamaps", new float[20, 20, 7]);
        land.AddComponent<Terrain>().terrainData = data;
        land.AddComponent<ResetTerrainOnDestroy>();
        land.SetActive(true);
        var trailer = Go("Player").AddComponent<PlayerTrailer>();
        // The player at (13,0,16.4) maps to alphamap x (13−10)/10·20 = 6 and y (16.4−10)/10·20 =
        // 12.8, read as cell 13 by the cell helper.
        trailer.transform.position = new Vector3(13, 0, 16.4f);
        trailer.par = trailer.gameObject.AddComponent<ParticleSystem>();
        trailer.gameObject.SetActive(true);
        Func<IEnumerable<float>> cell = () => data.GetAlphamaps(6, 13, 1, 1).Cast<float>();
        // Moving plays the particles. Stopping halts them and leaves a mark of 0.8 on the first
        // layer and 0.2 on the last, which fades back to zero within another 0.5 s.
        InputManager.isMoving = true;
        Run(0.2f);
        Assert.True(trailer.par.isPlaying);
        InputManager.isMoving = false;
        Run(0.3f);
        Assert.False(trailer.par.isPlaying);
        Assert.Equal(new[] { 0.8f, 0, 0, 0, 0, 0, 0.2f }, cell());
        Run(0.5f);
        Assert.Equal(new float[7], cell());
        // Changes one height and the footstep cell; destroying the terrain must return all 121
        // heights and that cell to zero.
        data.SetHeights(4, 4, new float[,] { { 1 } });
        data.SetAlphamaps(6, 13, new float[,,] { { { 1, 1, 1, 1, 1, 1, 1 } } });
        UnityEngine.Object.Destroy(land);
        Engine.Step();
        Assert.Equal(new float[121], data.GetHeights(0, 0, 11, 11).Cast<float>());
        Assert.Equal(new float[7], cell());
    }

    [Fact]
    public void ReversedMeshFacesInwardAndFeedsItsCollider()
    {
        GameObject go = Go("Dome");
        // The MeshFilter read below is never added by the test, so it must come with
        // ReverseNormals.
        go.AddComponent<ReverseNormals>();
        Mesh mesh = new Mesh { normals = new[] { Vector3.up, Vector3.forward } };
        mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
        mesh.SetTriangles(new[] { 2, 3, 4, 5, 6, 7 }, 1);
        go.GetComponent<MeshFilter>().mesh = mesh;
        MeshCollider collider = go.AddComponent<MeshCollider>();
        go.SetActive(true);
        Engine.Step();
        // Every normal is negated and each triangle's first two indices swap: (0,1,2) becomes
        // (1,0,2), and (2,3,4),(5,6,7) becomes (3,2,4),(6,5,7). The collider gets the same mesh.
        Assert.Equal(new[] { -Vector3.up, Vector3.back }, mesh.normals);
        Assert.Equal(new[] { 1, 0, 2 }, mesh.GetTriangles(0));
        Assert.Equal(new[] { 3, 2, 4, 6, 5, 7 }, mesh.GetTriangles(1));
        Assert.Same(mesh, collider.sharedMesh);
    }

    [Fact]
    public void CollisionBreaksTheWallIntoItsParticles()
    {
        WallDestroyed wall = Go("Wall").AddComponent<WallDestroyed>();
        wall.transform.position = new Vector3(1, 2, 3);
        wall.par = Prefab("Rubble");
        wall.gameObject.SetActive(true);
        // A collision destroys the wall by the next step and leaves a clone of the Rubble template
        // at the wall's position.
        Send(wall, "OnCollisionEnter", new Collision());
        Engine.Step();
        Assert.True(wall.gameObject == null);
        Near(new Vector3(1, 2, 3), GameObject.Find("Rubble(Clone)").transform.position);
    }

    [Fact]
    public void EnteringTheFightAreaClosesItsWalls()
    {
        var area = Go("Area").AddComponent<AreaFightManager>();
        area.areaCollider = Go("Entry", area.gameObject);
        area.walls = new[] { Go("Wall"), Go("Wall") };
        area.gameObject.SetActive(true);
        // Walls start inactive from Go. Entering switches the entry trigger off and every wall on.
        area.PlayerEntered();
        Assert.False(area.areaCollider.activeSelf);
        Assert.All(area.walls, wall => Assert.True(wall.activeSelf));
    }

    [Fact]
    public void SphereTurnsThenMovesAgainAndAgain()
    {
        GameObject ball = Go("Sphere1");
        ball.AddComponent<TestingRigidbodyCS>();
        ball.SetActive(true);
        // After 0.5 s the sphere has tilted its up 45° toward +x without moving. By 1.5 s up
        // points along +x and it has reached (1,0,3.5). A second later z lies between 3.2 and 3.5.
        Run(0.5f);
        Near(new Vector3(0.707f, 0.707f, 0), ball.transform.up);
        Near(Vector3.zero, ball.transform.position);
        Run(1);
        Near(Vector3.right, ball.transform.up);
        Near(new Vector3(1, 0, 3.5f), ball.transform.position);
        Run(1);
        Assert.InRange(ball.transform.position.z, 3.2f, 3.5f);
    }
}
