using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code because the engine's scene files are not part of the source.
/// Each builder wires the public fields the way the engine's inspector would. Art is blank.
/// Layers: 8 players, 9 walls, 10 enemies, 12 player shots, 13 enemy shots, 15 pickups,
/// 18 speech-bubble zones.
/// </summary>
public static class Scenes
{
    public static readonly string[] Names = { "menu", "tutorial", "level1", "level2", "level3", "level4", "level5", "boss", "credits" };

    public static void Register()
    {
        Engine.AddScene(Names[0], Menu);
        for (int i = 1; i <= 6; i++)
        {
            int index = i;
            Engine.AddScene(Names[i], () => Level(index));
        }
        Engine.AddScene(Names[7], Boss);
        Engine.AddScene(Names[8], Credits);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { layer = layer, tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Make<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Make<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button Click(string name, Transform parent, Action onClick)
    {
        Button b = Make<Button>(name, parent);
        b.onClick.AddListener(onClick);
        return b;
    }

    static AudioSource Sound(string name, Transform parent) { return Make<AudioSource>(name, parent); }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody2D Body(GameObject go, float drag, bool kinematic = false)
    {
        Rigidbody2D body = go.AddComponent<Rigidbody2D>();
        body.drag = drag;
        body.isKinematic = kinematic;
        return body;
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = new Sprite(go.name);
        return sr;
    }

    static List<Sprite> Pictures(string name, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(new Sprite(name + i));
        return list;
    }

    static GameObject Shot(string name, string tag, int layer, float speed, float lifeTime)
    {
        GameObject shot = Make(name, null, 0, 0, layer, tag);
        Sprite(shot);
        shot.AddComponent<TrailRenderer>();
        Box(shot, 0.5f, 0.5f, true);
        Body(shot, 0);
        ShotMoveScript move = shot.AddComponent<ShotMoveScript>();
        move.speed = speed;
        move.lifeTimeMax = lifeTime;
        return Engine.Prefab(shot);
    }

    static GameObject Plain(string name, Action<GameObject> add = null)
    {
        GameObject go = Make(name);
        Sprite(go);
        if (add != null) add(go);
        return Engine.Prefab(go);
    }

    static GameObject PickUp(string tag, float x, float y)
    {
        GameObject pickUp = Make(tag, null, x, y, 15, tag);
        Sprite(pickUp);
        Box(pickUp, 1, 1, true);
        return pickUp;
    }

    static GameObject Amoeba(string name, float x, float y, string tag = "Untagged")
    {
        GameObject amoeba = Make(name, null, x, y, 10, tag);
        Sprite(amoeba);
        Box(amoeba, 1.2f, 1.2f, false);
        Body(amoeba, 2);
        amoeba.AddComponent<EnemyAmoebeControllerScript>();
        return amoeba;
    }

    static GameObject PukeAmoeba(string name, float x, float y, GameObject shotPrefab)
    {
        GameObject puke = Make(name, null, x, y, 10);
        Sprite(puke);
        Box(puke, 1.2f, 1.2f, false);
        Body(puke, 2);
        puke.AddComponent<Animator>();
        Sound("shotSounds", puke.transform);
        EnemyPukeAmoebeControllerScript script = puke.AddComponent<EnemyPukeAmoebeControllerScript>();
        script.shotPrefab = shotPrefab;
        script.shotPos = Make("ShotPos", puke.transform, 1.2f, 0).transform;
        return puke;
    }

    static EnemySpawnerScript Spawner(string name, float x, float y, GameObject shotPrefab)
    {
        EnemySpawnerScript spawner = Make(name, null, x, y).AddComponent<EnemySpawnerScript>();
        spawner.EnemyPrefabs.Add(Engine.Prefab(Amoeba("Amoeba", 0, 0)));
        spawner.EnemyPrefabs.Add(Engine.Prefab(PukeAmoeba("PukeAmoeba", 0, 0, shotPrefab)));
        return spawner;
    }

    static void Menu()
    {
        Make("HighscoreManager").AddComponent<HighscoreManagerScript>();
        Make("SoundManager").AddComponent<SoundManagerScript>();
        EventSystem es = Make("EventSystem").AddComponent<EventSystem>();
        Sound("MenuMusic", null);
        Transform canvas = Make("Canvas").transform;
        GameObject selectorObject = Make("LevelSelector", canvas);
        LevelSelectorScript selector = selectorObject.AddComponent<LevelSelectorScript>();
        ButtonScripts buttons = selectorObject.AddComponent<ButtonScripts>();
        selector.es = buttons.es = es;

        Transform main = Make("MainMenu", canvas).transform;
        selector.newGame = Click("NewGame", main, selector.StartLevel);
        selector.levels = Click("Levels", main, selector.ToggleLevelSelectionScreen);
        selector.controls = Click("Controls", main, selector.Controls);
        selector.credits = Click("Credits", main, buttons.Credits);
        selector.quit = Click("Quit", main, buttons.ExitGame);
        selector.resetProfile = Click("ResetProfile", main, selector.ResetProfile);
        selector.sound = Make<Slider>("SliderSound", main);
        selector.profileText = Label("Profile", main, "Players: ");
        selector.connectedControllers = Label("Controllers", main);

        GameObject levels = Make("LevelSelection", canvas);
        selector.levelSelectionPanel = levels;
        selector.levelSpritePics = Pictures("LevelPicture", 6);
        selector.levelPicture = Make<Image>("LevelPicture", levels.transform);
        selector.textLevelName = Label("LevelName", levels.transform);
        selector.buttonLeft = Click("Left", levels.transform, selector.DecreaseLevel);
        selector.buttonRight = Click("Right", levels.transform, selector.IncreaseLevel);
        selector.levelStart = Click("LevelStart", levels.transform, selector.StartLevel);
        Click("Back", levels.transform, selector.ToggleLevelSelectionScreen);
        selector.rabbitNamesText = Label("RabbitNames", levels.transform);
        selector.eyeNamesText = Label("EyeNames", levels.transform);
        selector.scoresText = Label("Scores", levels.transform);
        levels.SetActive(false);

        GameObject names = Make("EnterNames", canvas);
        selector.enterNamesPanel = names;
        UserNameInputScript input = names.AddComponent<UserNameInputScript>();
        input.rabbitName = Make<InputField>("RabbitName", names.transform);
        input.eyeName = Make<InputField>("EyeName", names.transform);
        selector.submit = Click("Submit", names.transform, input.SaveNamesAndStartGame);

        GameObject controls = Make("ControlsPanel", canvas);
        selector.controlsPanel = buttons.controlsPanel = controls;
        selector.returnButton = buttons.returnButton = Click("Return", controls.transform, selector.Controls);
        buttons.startButton = selector.newGame;
        controls.SetActive(false);
    }

    /// <summary>What the levels and the boss share: MainScript with its UI, the camera, the rabbit and the eye.</summary>
    class Core
    {
        public MainScript main;
        public Transform canvas, hud;
        public GameObject rabbit, enemyShot;
        public Button next;
    }

    static Core BuildCore()
    {
        var core = new Core();
        EventSystem es = Make("EventSystem").AddComponent<EventSystem>();
        GameObject mainObject = Make("Main");
        Transform sounds = Make("Sounds", mainObject.transform).transform;
        Sound("lowTimerSound", sounds);
        Sound("levelCompleteSound", sounds);
        MainScript main = core.main = mainObject.AddComponent<MainScript>();
        ButtonScripts buttons = mainObject.AddComponent<ButtonScripts>();
        buttons.es = es;

        main.explosionPrefab = Plain("Explosion", go => { go.AddComponent<AudioSource>(); go.AddComponent<ExplosionScript>(); });
        main.comicTexteParticlePrefab = new List<GameObject>();
        foreach (string word in new[] { "Boom", "Pow", "Splat" })
            main.comicTexteParticlePrefab.Add(Plain(word, go => go.AddComponent<ComicTexteParticleScript>()));
        main.splatterPrefab = Plain("Splatter", go => go.AddComponent<SplatterEffectScript>());
        main.doubleKillParticleSystem = Plain("DoubleKill");
        main.trippleKillParticleSystem = Plain("TripleKill");
        foreach (string tag in new[] { "PickUpLife", "PickUpShield", "PickUpSuperShot" })
            main.pickUpsList.Add(Engine.Prefab(PickUp(tag, 0, 0)));
        core.enemyShot = Shot("EnemyShot", "Enemy", 13, 6, 4);

        Transform canvas = core.canvas = Make("Canvas").transform;
        Transform hud = core.hud = Make("HUD", canvas).transform;
        main.HUD = hud.gameObject;
        main.UITimerText = Label("Timer", hud, "08:20");
        main.LifePanel = new List<Image>();
        for (int i = 1; i <= 4; i++) main.LifePanel.Add(Make<Image>("Life" + i, hud));
        main.RabbitBoostSlider = Make<Slider>("BoostSlider", hud);
        main.rabbitNameUIText = Label("RabbitNameText", hud);
        main.eyeNameUIText = Label("EyeNameText", hud);
        main.highscoreUIText = Label("ScoreText", hud);
        main.highscoreUIText.gameObject.AddComponent<Animator>();
        Make<Image>("shieldUI", hud);
        Make<Image>("superShotUI", hud);

        GameObject pause = main.PausePanel = Make("PausePanel", canvas);
        Make<Slider>("CrosshairSlider", pause.transform);
        main.continueButtonPausePanel = Click("Continue", pause.transform, buttons.Continue).gameObject;
        Click("Menu", pause.transform, buttons.BacktoMainMenu);
        buttons.startButton = Click("Controls", pause.transform, buttons.Controls);
        buttons.controlsPanel = Make("ControlsPanel", pause.transform);
        buttons.returnButton = Click("Return", buttons.controlsPanel.transform, buttons.Controls);
        buttons.controlsPanel.SetActive(false);

        GameObject gameOver = main.GameOverPanel = Make("GameOverPanel", canvas);
        main.retryButtonGameOver = Click("Retry", gameOver.transform, buttons.RestartLevel).gameObject;
        Click("Menu", gameOver.transform, buttons.BacktoMainMenu);
        gameOver.SetActive(false);

        GameObject panel = main.highscorePanel = Make("HighscorePanel", canvas);
        HighscorePanelScript scores = panel.AddComponent<HighscorePanelScript>();
        scores.rabbitNamesText = Label("RabbitNames", panel.transform);
        scores.eyeNamesText = Label("EyeNames", panel.transform);
        scores.scoresText = Label("Scores", panel.transform);
        scores.currentScoreText = Label("CurrentScore", panel.transform);
        scores.currentTeamText = Label("CurrentTeam", panel.transform);
        main.nextlvlButton = Click("Next", panel.transform, buttons.StartNextLevel);
        core.next = main.nextlvlButton;

        GameObject end = main.endScreenPanel = Make("EndScreen", canvas);
        Make<Image>("EndBackground", end.transform);
        Label("EndText", end.transform);
        Make<Button>("Exit", end.transform);
        Make<Button>("Play", end.transform);
        end.SetActive(false);

        main.blackScreen = Make<Image>("BlackScreen", canvas);
        main.blackScreen.color = Color.black;
        main.brightImage = Make<Image>("BrightFlash", canvas);
        main.brightImage.color = new Color(1, 1, 1, 0);
        main.alphaBlendSpeedBright = 1;
        main.planetImage = Make<Image>("Planet", canvas);
        main.planetImage.color = new Color(1, 1, 1, 0);
        main.planetImage.transform.localScale = new Vector3(3, 3, 1);
        main.alphaBlendSpeedPlanet = 1;
        main.planetImageCrater = Make<Image>("Crater", canvas);
        main.planetImageCrater.color = new Color(1, 1, 1, 0);
        main.brightImageExplosion = Make<Image>("ExplosionFlash", canvas);
        main.brightImageExplosion.color = new Color(1, 1, 1, 0);
        main.planetExplosion = Make("PlanetExplosion", canvas);
        main.planetExplosion.AddComponent<Animator>();

        GameObject rabbit = core.rabbit = Make("Rabbit", null, 0, 0, 8, "Player");
        SpriteRenderer rabbitSprite = Sprite(rabbit);
        rabbit.AddComponent<SortingLayerScript>();
        Box(rabbit, 1.5f, 1.5f, false);
        Body(rabbit, 0);
        RabbitControllerScript rcs = rabbit.AddComponent<RabbitControllerScript>();
        rcs.speed = 3;
        rcs.rabbitSRs = new List<SpriteRenderer> { rabbitSprite };
        rcs.RabbitBoostCDImage = Make<Image>("BoostCDImage", hud);
        Sprite(Make("RabbitShield", rabbit.transform));
        Sprite(Make("BoostSprite", Make("BoostEffect", rabbit.transform, -1, 0).transform));
        Transform rabbitSounds = Make("Sounds", rabbit.transform).transform;
        Sound("itemPickUpSound", rabbitSounds);
        Sound("keySound", rabbitSounds);
        rcs.keyPos = Make("KeyPos", rabbit.transform, 0, 1).transform;

        GameObject eye = rcs.eye = Make("Eye", rabbit.transform, 0, 2, 8);
        Sprite(eye);
        Box(eye, 0.8f, 0.8f, false);
        Body(eye, 5);
        EyeControllerScript ecs = eye.AddComponent<EyeControllerScript>();
        ecs.eyeSprites = Pictures("Eye", 4);
        ecs.speed = 500;
        ecs.pushBackForce = 20;
        ecs.shotPrefab = Shot("PlayerShot", "Player", 12, 15, 2);
        ecs.eyePos = Make("EyePos", eye.transform, 0.5f, 0).transform;
        ecs.EyeAbilitySlider = Make<Slider>("EyeAbilitySlider", hud);
        ecs.eyeImageShotCDImage = Make<Image>("EyeShotCDImage", hud);
        ecs.eyeVisionCDImage = Make<Image>("EyeVisionCDImage", hud);
        GameObject beam = Make("SuperShot", Make("SuperShotContainer", eye.transform).transform, 10, 0, 12, "Player");
        Box(beam, 20, 1, true);
        Sprite(Make("EyeShield", eye.transform));
        Make("ShotFeedback", Make("EyeShotFeedbackContainer", eye.transform).transform).AddComponent<Animator>();
        Sound("playerShotSound", Make("Sounds", eye.transform).transform);
        GameObject bubble = Make("speechBubble", eye.transform, 2, 3);
        Sprite(bubble);
        bubble.AddComponent<PlayerBubbleScript>();

        GameObject crosshair = Make("Crosshair", rabbit.transform, 4, 0);
        Sprite(crosshair);
        crosshair.AddComponent<CrosshairScript>();
        ecs.crosshair = crosshair.transform;
        ecs.arrow = Make("Arrow", rabbit.transform, 0, -1.5f);
        Sprite(ecs.arrow);
        GameObject vein = Make("Vein", rabbit.transform, 0.36f, 0.3f);
        rcs.adernsSR = Sprite(vein);
        vein.AddComponent<EyeVeinScript>().eye = eye.transform;

        GameObject cameraObject = Make("Main Camera", null, 0, 0, 0, "MainCamera");
        cameraObject.transform.position = new Vector3(0, 0, -20);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraControllerScript>().target = rabbit.transform;
        cameraObject.AddComponent<ScreenShakeScript>();
        cameraObject.AddComponent<ScreenWobbleScript>().wobbleMat = new Material();
        return core;
    }

    /// <summary>Build indexes 1..6; 1 is the tutorial.</summary>
    static void Level(int index)
    {
        Core core = BuildCore();
        if (index == 6)
        {
            // The last selectable level fades out and loads the boss.
            core.next.onClick = new UnityEvent();
            core.next.onClick.AddListener(core.main.LoadBoss);
        }

        KeyAndPortalSpawnerScript keys = Make("KeyAndPortalSpawner").AddComponent<KeyAndPortalSpawnerScript>();
        keys.keyPrefab = Plain("Key", go => { go.tag = "Key"; Box(go, 1, 1, true); });
        keys.portalPrefab = Plain("Portal", go => { go.tag = "Exit"; Box(go, 2, 2, true); });
        keys.keySpawnPositions.Add(Make("KeySpawn1", null, 8, 2).transform);
        keys.keySpawnPositions.Add(Make("KeySpawn2", null, -2, 9).transform);
        keys.portalSpawnPositions.Add(Make("PortalSpawn1", null, 18, 0).transform);
        keys.portalSpawnPositions.Add(Make("PortalSpawn2", null, -18, 0).transform);

        Amoeba("Amoeba", 14, 12);
        PukeAmoeba("PukeAmoeba", -22, 14, core.enemyShot);
        Spawner("EnemySpawner", 70, -50, core.enemyShot);

        GameObject barrel = Make("Barrel", null, -12, -10, 9);
        Sprite(barrel);
        Box(barrel, 1.5f, 1.5f, false);
        barrel.AddComponent<BarrelScript>();
        Amoeba("ExplosiveAmoeba", -9, -12, "ExplosiveEnemy");
        GameObject tentacle = Make("Tentacle", null, -15, -12, 10, "ExplosiveEnemy");
        Sprite(tentacle);
        Box(tentacle, 1, 2, false);
        tentacle.AddComponent<TentacleScript>();

        GameObject wallSprite = Make("WallSprite", null, 10, -6);
        Sprite(wallSprite);
        GameObject wall = Make("DestructibleWall", wallSprite.transform, 0, 0, 9);
        Box(wall, 1, 4, false);
        Transform bricks = Make("Bricks", wall.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            GameObject brick = Make("Brick", bricks, 0, i - 1.5f);
            Sprite(brick);
            Body(brick, 0.5f);
        }
        Sound("breakSound", wall.transform);
        wall.AddComponent<DestructableWallScript>();

        CloudSpawnerScript clouds = Make("CloudSpawner", null, -40, 20).AddComponent<CloudSpawnerScript>();
        clouds.cloudPrefab = Plain("Cloud", go => go.AddComponent<CloudMoveScript>());
        clouds.cloudPrefabs = Pictures("Cloud", 2);
        clouds.startPos = Make("CloudStart", null, -40, 20).transform;
        clouds.endPos = Make("CloudEnd", null, -39, 20).transform;

        PickUp("PickUpLife", -3, -6);
        PickUp("PickUpShield", 0, -6);
        PickUp("PickUpSuperShot", 3, -6);

        Make("Island", null, 0, -20).AddComponent<MeshRenderer>();
        Make("Island", null, 20, 10).AddComponent<MeshRenderer>();
        GameObject sorting = Make("IslandSorting");
        sorting.AddComponent<IslandSortingManager>();
        sorting.AddComponent<IslandSortingScript>();

        if (index == 1)
        {
            Make("Tutorial").AddComponent<TutorialScript>();
            BubbleManagerScript bubbles = Make("BubbleManager").AddComponent<BubbleManagerScript>();
            bubbles.bubbleUIGodText = Label("GodText", Make("GodBubble", core.canvas).transform);
            bubbles.bubbleUIEyeText = Label("EyeText", Make("EyeBubble", core.canvas).transform);
            bubbles.bubbleUIRabbitText = Label("RabbitText", Make("RabbitBubble", core.canvas).transform);
            GameObject zone = Make("SpeechZone", null, 5, -3, 18);
            Box(zone, 3, 3, true);
            SpeechBubbleScript speech = zone.AddComponent<SpeechBubbleScript>();
            speech.talker = SpeechBubbleScript.talkingPerson.rabbit;
            speech.text = "Boost through the wall!";
            speech.shownDurationInS = 3;
        }
    }

    /// <summary>Build index 7: the level's core, the boss under a parent that holds the item spawn point.</summary>
    static void Boss()
    {
        Core core = BuildCore();
        core.rabbit.transform.position = new Vector3(0, -5, 0);
        Transform arena = Make("BossArena").transform;
        Make("ItemSpawnpoint", arena, 6, -5);

        GameObject bossObject = Make("Boss", arena, 0, 20, 10);
        Sprite(bossObject);
        Box(bossObject, 4, 4, false);
        bossObject.AddComponent<Animator>();
        BossControllerScript boss = bossObject.AddComponent<BossControllerScript>();
        Make("nebulaEffectsContainer", bossObject.transform);
        Transform sounds = Make("Sounds", bossObject.transform).transform;
        foreach (string sound in new[] { "deathSound", "hahahaSound", "pukeSound", "teleportSound", "bossShotSound" })
            Sound(sound, sounds);
        boss.shotPos = Make("ShotPos", bossObject.transform, 4, 0).transform;
        boss.lookDir = Make("LookDir", bossObject.transform, 6, 0).transform;
        boss.TeleportPositions = new List<Transform>
        {
            Make("Teleport1", arena, 0, 20).transform, Make("Teleport2", arena, 15, 15).transform, Make("Teleport3", arena, -15, 15).transform
        };
        for (int i = 0; i < 3; i++)
        {
            GameObject item = Make("Equipment", bossObject.transform, i - 1, -1);
            Sprite(item);
            Body(item, 1);
            boss.equipment.Add(item);
        }
        boss.enemySpawner = Spawner("BossEnemySpawner", 0, 40, core.enemyShot).gameObject;
        boss.shotPrefab = Shot("BossShot", "Enemy", 13, 8, 5);
        boss.superShotPrefab = Shot("BossSuperShot", "Enemy", 13, 8, 5);
        boss.superShotSprites = Pictures("BossSuperShot", 3);

        Slider lifeBar = boss.bossLifeBar = Make<Slider>("BossLifeBar", core.hud);
        lifeBar.value = 1;
        Make<Image>("Background", lifeBar.transform);
        Make<Image>("Fill", Make("FillArea", lifeBar.transform).transform);
    }

    static void Credits()
    {
        Label("Credits", null, "Thanks for playing!").gameObject.AddComponent<CreditsScript>();
    }
}
