/*
 * Drives the story and interface scripts through hand-built scenes: the loading screen, UIArabic
 * language switching, the typed dialogue box, quest giving and completion, the escort health line
 * and the guide arrow. Scenes are registered in Engine.Scenes as builders. The loading-screen
 * builder stores its background and caption in fields that the asserts read. Dialogue and quest
 * helpers build a TextManager and a player first. Talk then walks one conversation through
 * trigger, typing time and the next button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests : SceneTest
{
    const string Ar = "مرحبا بك في الصحراء", ArName = "الحكيم";
    /// <summary>
    /// Ten distinct sprites and ten numbered Arabic captions; index n−1 belongs to level n, so
    /// Level_2 expects art[1] and captionsAr[1].
    /// </summary>
    Sprite[] art = Enumerable.Range(1, 10).Select(n => new Sprite()).ToArray();
    string[] captionsAr = Enumerable.Range(1, 10).Select(n => "مرحلة " + n).ToArray();
    Image bkg;
    Text caption;

    /// <summary>
    /// Builds a UIArabic label holding an English and an Arabic string. With a parent, the label
    /// wakes only when that parent does, because Go leaves children active under an inactive root.
    /// </summary>
    static Text Label(string en, string ar, GameObject parent = null)
    {
        GameObject go = Go("Label", parent);
        go.AddComponent<RectTransform>().rect = new Rect(0, 0, 16, 30);
        Text text = go.AddComponent<Text>();
        UIArabic label = go.AddComponent<UIArabic>();
        label.englishText = en;
        label.arabicText = ar;
        go.SetActive(true);
        return text;
    }

    void LoadingScene(params string[] levels)
    {
        // Target levels load as empty scenes; only the loading scene builds objects.
        foreach (string level in levels) Engine.Scenes[level] = () => { };
        // Each load of the loading scene replaces bkg and caption, so the asserts always look at
        // the latest loading screen.
        Engine.Scenes["LoadingScene"] = () =>
        {
            GameObject cam = Go("Main Camera", null, "MainCamera");
            LoadingGuySettings guy = cam.AddComponent<LoadingGuySettings>();
            guy.bkg = bkg = Go("Bkg", cam).AddComponent<Image>();
            caption = Label("Loading", "تحميل", cam);
            guy.txAr = caption.GetComponent<UIArabic>();
            guy.sprites = art;
            guy.texts = Enumerable.Range(1, 10).Select(n => "Level " + n).ToArray();
            guy.textsAr = captionsAr;
            cam.SetActive(true);
        };
    }

    [Fact]
    public void PlayOpensLoadingScreenThenTarget()
    {
        LoadingScene("SampleScene");
        // As the asserts in this class show, Language 1 gives English text and 0 gives Arabic.
        PlayerPrefs.SetInt("Language", 1);
        // Waking the tests component is expected to load SampleScene by way of the loading screen.
        Go("Boot").AddComponent<tests>().gameObject.SetActive(true);
        Run(0.1f);
        Assert.Equal("SampleScene", Application.loadedLevelName);
        // SampleScene gets no level art: the background has no sprite and the caption keeps its
        // English label text. No LoadingManager object is left once the target scene is loaded.
        Assert.Null(bkg.sprite);
        Assert.Equal("Loading", caption.text);
        Assert.Null(GameObject.Find("LoadingManager"));
    }

    [Fact]
    public void LoadingScreenShowsLevelArtInCurrentLanguage()
    {
        LoadingScene("Level_2", "Level_10");
        // Arabic is chosen through the static current language. Level_2 must then show the second
        // sprite and the second Arabic caption after ArabicFix.Fix.
        UIArabic.currentLangauge = Langauge.Arabic;
        LoadingManager.LoadScene("Level_2");
        Run(0.1f);
        Assert.Same(art[1], bkg.sprite);
        Assert.Equal(ArabicFix.Fix(captionsAr[1], 10), caption.text);
        // Switching back to English for Level_10 picks art[9] and the English caption built in
        // LoadingScene.
        PlayerPrefs.SetInt("Language", 1);
        UIArabic.currentLangauge = Langauge.English;
        LoadingManager.LoadScene("Level_10");
        Run(0.1f);
        Assert.Same(art[9], bkg.sprite);
        Assert.Equal("Level 10", caption.text);
    }

    [Fact]
    public void LanguageChangeSwitchesEveryLabel()
    {
        PlayerPrefs.SetInt("Language", 1);
        Text play = Label("Play", Ar), quit = Label("Quit", ArName);
        // One step lets the labels start and apply the stored English setting.
        Engine.Step();
        Assert.Equal("Play", play.text);
        // The change is raised without a step, so every live label must update at once; Arabic
        // also right-aligns the text.
        UIArabic.Raise_ChangeLangage(Langauge.Arabic);
        Assert.Equal(ArabicFix.Fix(Ar, 10), play.text);
        Assert.Equal(ArabicFix.Fix(ArName, 10), quit.text);
        Assert.Equal(TextAnchor.MiddleRight, play.alignment);
    }

    /// <summary>
    /// The language preference is set before the TextManager wakes, and one step lets it start. The
    /// name and text labels are built with no strings.
    /// </summary>
    static TextManager Dialogue(int language)
    {
        PlayerPrefs.SetInt("Language", language);
        GameObject go = Go("Dialogue"), box = Go("Box", go);
        Text name = Label(null, null, box), text = Label(null, null, box);
        TextManager tm = go.AddComponent<TextManager>();
        tm.container = box;
        tm.name = name;
        tm.text = text;
        go.SetActive(true);
        Engine.Step();
        return tm;
    }

    [Fact]
    public void DialogueTypesEnglishAndClosesOnNext()
    {
        TextManager tm = Dialogue(1);
        int calls = 0;
        // MyTextFormater takes the Arabic text, the English text, the English name and the Arabic
        // name, as the asserts show. The callback counts how often the dialogue reports it closed.
        TextManager.ShowTextFirstTime(new MyTextFormater(Ar, "Hello there", "Sage", ArName), () => calls++);
        // The box grows from zero scale while the English line is typed out. One letter shows at
        // once, six after 0.2 s, and the whole line by 0.8 s, when the box is full size.
        Assert.Equal(Vector3.zero, tm.container.transform.localScale);
        Assert.Equal("H", tm.text.text);
        Run(0.2f);
        Assert.Equal("Hello ", tm.text.text);
        Run(0.6f);
        Assert.Equal("Hello there", tm.text.text);
        Assert.Equal("Sage", tm.name.text);
        Assert.Equal(Vector3.one, tm.container.transform.localScale);
        // Two clicks must still close only once. The box is open 0.6 s later and gone by 0.8 s,
        // with the callback run a single time.
        tm.OnNextButtonClicked();
        tm.OnNextButtonClicked();
        Run(0.6f);
        Assert.True(tm.container.activeSelf);
        Assert.Equal(0, calls);
        Run(0.2f);
        Assert.False(tm.container.activeSelf);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void DialogueShowsArabicThroughLabels()
    {
        TextManager tm = Dialogue(0);
        // A null callback must be accepted. The Arabic text and name are expected complete after
        // 0.1 s, through the labels' Arabic path.
        TextManager.ShowTextFirstTime(new MyTextFormater(Ar, "Hello", "Sage", ArName), null);
        Run(0.1f);
        Assert.Equal(ArabicFix.Fix(Ar, 10), tm.text.text);
        Assert.Equal(ArabicFix.Fix(ArName, 10), tm.name.text);
    }

    TextManager tm;
    Hero h;
    QuestGiver giver;
    QuestItem slave;

    /// <summary>
    /// Walks one conversation. The player's collider enters the speaker's trigger, a second lets
    /// the line type out, next closes the box, and another second lets it finish closing.
    /// </summary>
    void Talk(Component to, string says)
    {
        Send(to, "OnTriggerEnter", Col(h.pm));
        Run(1);
        Assert.Equal(says, tm.text.text);
        tm.OnNextButtonClicked();
        Run(1);
    }

    /// <summary>
    /// Builds a dialogue box, a player and one quest "Free" whose item needs two soldier kills.
    /// Giver, item and the QuestManager entry are linked only through that name.
    /// </summary>
    void QuestScene()
    {
        tm = Dialogue(1);
        h = Player();
        GameObject quests = Go("Quests");
        slave = Go("Slave", quests).AddComponent<QuestItem>();
        slave.QuestName = "Free";
        slave.SoilderToKill = 2;
        slave.Script = "We are free";
        quests.AddComponent<QuestManager>().Questes.Add(new Quest { QuestName = "Free", questItem = slave });
        giver = Go("Giver", quests).AddComponent<QuestGiver>();
        giver.QuestName = "Free";
        giver.QuestUnassignedScript = "Free them";
        giver.QuestAssignedScript = "Hurry";
        giver.QuestFinishedScript = "Thanks";
        quests.SetActive(true);
    }

    [Fact]
    public void TalkingToGiverFreezesPlayerAndAssignsQuest()
    {
        QuestScene();
        // The player is walking when the talk starts. The asserts show that the trigger at once
        // disables input and clears the Moving flag.
        Engine.SetAxis("Vertical", 1);
        Run(0.5f);
        Send(giver, "OnTriggerEnter", Col(h.pm));
        Assert.False(h.input.enabled);
        Assert.False(h.anim.GetBool("Moving"));
        Run(1);
        Assert.Equal("Free them", tm.text.text);
        tm.OnNextButtonClicked();
        // Input returns only after the box closes, and the quest is then marked Assigned.
        Run(1);
        Assert.True(h.input.enabled);
        Assert.Equal(Quest.QuestState.Assigned, QuestManager.GetQuestStates("Free"));
    }

    [Fact]
    public void FreeingSlavesNeedsTheKillsFirst()
    {
        QuestScene();
        Talk(giver, "Free them");
        // An EnemyManager is built around the player for the guards. The sword is raised to 10
        // damage so that one hit is meant to kill.
        Manager(h.go);
        h.sword.AttackDamage = 10;
        System.Action kill = () =>
        {
            // Each guard is built asleep, so its QuestTrigger for "Free" exists before it wakes.
            // One step lets it start before the sword hits.
            ArcherEnemy guard = Enemy<ArcherEnemy>(new Vector3(0, 0, -15), null, false);
            guard.gameObject.AddComponent<QuestTrigger>().QuestName = "Free";
            guard.gameObject.SetActive(true);
            Engine.Step();
            Send(guard, "OnTriggerEnter", Col(h.sword));
            Run(0.1f);
        };
        kill();
        // With one of the two kills done, the slave must not open any dialogue.
        Send(slave, "OnTriggerEnter", Col(h.pm));
        Assert.False(tm.container.activeSelf);
        kill();
        // After the second kill, the giver still speaks the assigned line. Only talking to the
        // slave finishes the quest, and the finished line then repeats on every later talk.
        Talk(giver, "Hurry");
        Talk(slave, "We are free");
        Talk(giver, "Thanks");
        Talk(giver, "Thanks");
    }

    [Fact]
    public void EscortHealthShowsOnMainQuestLineUntilDeath()
    {
        GameObject go = Go("Flow");
        FlowManager flow = go.AddComponent<FlowManager>();
        Text line = go.AddComponent<UIFlowManager>().MainQuestText = Go("Line", go).AddComponent<Text>();
        // The line stays blank for the first 1.5 s. After TriggerQuest it shows "Escort", the text
        // that follows step 1's "Meet".
        flow.MainQuest = new FlowQuest { CurrentStep = 1, StepTexts = new[] { "", "Meet", "Escort" } };
        NPCHealth npc = Go("Npc", go).AddComponent<NPCHealth>();
        npc.MaxHealth = 8;
        go.SetActive(true);
        Run(1.5f);
        Assert.Equal("", line.text);
        flow.TriggerQuest(flow.MainQuest);
        Run(0.9f);
        Assert.Equal("Escort", line.text);
        Run(0.2f);
        // Once the escort line has shown, the line switches to the NPC's health in percent.
        Assert.Equal("100 %", line.text);
        Collider hit = Col(Weapon("EnemyWeapon", 1));
        // The player's weapon does no damage. One enemy hit of 1 on 8 health leaves 7/8 = 87.5,
        // shown at once without the sign; the sign comes back on the next timed update.
        Send(npc, "OnTriggerEnter", Col(Weapon("PlayerWeapon", 1)));
        Send(npc, "OnTriggerEnter", hit);
        Assert.Equal("87.5", line.text);
        Run(1);
        Assert.Equal("87.5 %", line.text);
        int deaths = 0;
        System.Action died = () => deaths++;
        // The static event is removed before the assert, so later tests never see this counter.
        PlayerManager.Event_PlayerDied += died;
        // Six more hits take health from 7 to 1 with no death. The seventh reaches 0 and raises
        // player-died exactly once.
        for (int i = 0; i < 6; i++) Send(npc, "OnTriggerEnter", hit);
        Assert.Equal(0, deaths);
        Send(npc, "OnTriggerEnter", hit);
        PlayerManager.Event_PlayerDied -= died;
        Assert.Equal(1, deaths);
    }

    GameObject player;
    MeshRenderer mesh;
    Transform[] targets;

    /// <summary>
    /// Builds a Player at the origin and a hidden, fully transparent arrow at height 5. Targets are
    /// inactive roots, and each test activates the one it wants considered.
    /// </summary>
    void Arrow(params Vector3[] spots)
    {
        player = Go("Player", null, "Player");
        player.SetActive(true);
        GameObject go = Go("Arrow");
        go.transform.position = new Vector3(0, 5, 0);
        mesh = go.AddComponent<MeshRenderer>();
        mesh.enabled = false;
        mesh.material.color = new Color(1, 1, 1, 0);
        targets = spots.Select(p => { GameObject t = Go("Target"); t.transform.position = p; return t.transform; }).ToArray();
        go.AddComponent<ArrowSystem>().arrayOfTargets = targets;
        go.SetActive(true);
    }

    /// <summary>
    /// Checks that the arrow shows at the given spot and faces the given way within one degree.
    /// </summary>
    void Points(Vector3 at, Vector3 forward)
    {
        Assert.True(mesh.enabled);
        Assert.Equal(at, mesh.transform.position);
        Assert.True(Vector3.Angle(forward, mesh.transform.forward) < 1);
    }

    [Fact]
    public void ArrowLeadsToFarTargetUntilClose()
    {
        Arrow(new Vector3(0, 0, 30), new Vector3(20, 0, 0));
        targets[1].gameObject.SetActive(true);
        // The arrow stays hidden for at least 1.9 s. By 2.3 s it stands 2.1 units from the player
        // toward the active target at (20,0,0), still fading in.
        Run(1.9f);
        Assert.False(mesh.enabled);
        Run(0.4f);
        Points(new Vector3(2.1f, 0, 0), Vector3.right);
        Assert.InRange(mesh.material.color.a, 0.01f, 0.5f);
        // Moving the player to x 14 leaves the target 6 units away. Within 0.8 s the arrow hides
        // and returns to height 5.
        player.transform.position = new Vector3(14, 0, 0);
        Run(0.8f);
        Assert.False(mesh.enabled);
        Assert.Equal(5, mesh.transform.position.y);
    }

    [Fact]
    public void ArrowSkipsNearTargetsAndLooksAgainOnceReached()
    {
        // A target 6 units away is never pointed at. Once it is swapped for one at (-20,0,0), the
        // arrow points left, 2.1 units from the player.
        Arrow(new Vector3(0, 0, 6), new Vector3(-20, 0, 0));
        targets[0].gameObject.SetActive(true);
        Run(2.2f);
        Assert.False(mesh.enabled);
        targets[0].gameObject.SetActive(false);
        targets[1].gameObject.SetActive(true);
        Run(2);
        Points(new Vector3(-2.1f, 0, 0), -Vector3.right);
        // Reaching a target hides the arrow within 0.6 s. It shows again within the next 2 s while
        // the far target is still active.
        ArrowSystem.Raise_OnTargetReached();
        Run(0.6f);
        Assert.False(mesh.enabled);
        Run(2);
        Assert.True(mesh.enabled);
    }
}
