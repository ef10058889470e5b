/*
 * Plays the game's features end to end through the host's text commands, each test starting at the
 * main menu that Host.Start opens. Do sends commands such as click, type, axis, mouse, key, pads
 * and slide and fails on any non-empty reply, Run advances simulated time, and Find and Get read
 * objects back from Engine.objects by name. Load reaches a level page by clicking Right and enters
 * both names, and Play then waits until MainScript reports that play has begun. A test that needs
 * a saved score writes it through Highscore before touching the menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of shared/jobs.md, played through the example's scenes and commands.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The seeded score's first argument, 2, matches the page that one click of Right reaches, the
    /// page labelled Level: 1, which is what Load(2) opens.
    /// </summary>
    [Fact]
    public void LevelBrowser()
    {
        var saved = new Highscore();
        saved.highScoreList.Add(new Score(2, 70, "Cy", "Di"));
        saved.SaveHighScore();

        Do("click Levels");
        Assert.Equal("Level: Tutorial", TextOf("LevelName"));
        Assert.Equal("LevelPicture0", Get<Image>("LevelPicture").sprite.name);
        Assert.False(Get<Button>("Left").enabled);
        Do("click Right");
        Assert.Equal("Level: 1", TextOf("LevelName"));
        Assert.Equal("LevelPicture1", Get<Image>("LevelPicture").sprite.name);
        // Each column is its own Text with one line per score, so a single row leaves a trailing
        // newline in each.
        Assert.Equal(new[] { "Cy\n", "Di\n", "70\n" }, new[] { TextOf("RabbitNames"), TextOf("EyeNames"), TextOf("Scores") });
        // Four more clicks reach the last page, Level: 5, which has no saved score and so shows an
        // empty list.
        Do("click Right", "click Right", "click Right", "click Right");
        Assert.Equal("Level: 5", TextOf("LevelName"));
        Assert.Equal(string.Empty, TextOf("Scores"));
        // Past the last page Right can't be clicked and the host replies with an error line;
        // Host.Execute is used because Do would fail on that reply.
        Assert.Equal("no clickable button Right\n", Host.Execute("click Right"));
        Do("click Back", "click Levels");
        Assert.Equal("Level: Tutorial", TextOf("LevelName"));
    }

    /// <summary>
    /// Submitting only the rabbit's name keeps the name panel up in the menu; both names are needed
    /// before NewGame loads build index 1.
    /// </summary>
    [Fact]
    public void PlayerProfile()
    {
        Do("click NewGame", "type RabbitName Ann", "click Submit", "run 0.1");
        Assert.Equal(0, Scene);
        Assert.True(Find("EnterNames").activeSelf);
        Do("type EyeName Bo", "click Submit", "run 0.1");
        Assert.Equal(1, Scene);
        // The held Pause axis opens the pause panel, whose Menu button returns to the menu, where
        // the profile shows both names.
        Do("axis Pause 1", "run 0.1", "click Menu", "run 0.1");
        Assert.Equal("Players: Ann & Bo", TextOf("Profile"));
        Do("click ResetProfile");
        Assert.Equal("Players: ", TextOf("Profile"));
        // After the reset NewGame asks for names again instead of loading a level.
        Do("click NewGame", "run 0.1");
        Assert.Equal(0, Scene);
        Assert.True(Find("EnterNames").activeSelf);
    }

    /// <summary>
    /// Opening Controls makes NewGame non-interactable and selects Return; Return undoes both.
    /// </summary>
    [Fact]
    public void ControlsPanel()
    {
        Do("click Controls");
        Assert.True(Find("ControlsPanel").activeSelf);
        Assert.False(Get<Button>("NewGame").interactable);
        Assert.Equal("Return", Selected);
        Do("click Return");
        Assert.False(Find("ControlsPanel").activeSelf);
        Assert.True(Get<Button>("NewGame").interactable);
        Assert.Equal("NewGame", Selected);

        Play(2);
        // In a level the panel is opened from the pause panel, and Return gives the selection back
        // to Controls, not to NewGame.
        Do("axis Pause 1", "run 0.1", "click Controls");
        Assert.True(Find("ControlsPanel").activeSelf);
        Assert.Equal("Return", Selected);
        Do("click Return");
        Assert.False(Find("ControlsPanel").activeSelf);
        Assert.Equal("Controls", Selected);
    }

    /// <summary>
    /// The pads command sets how many controllers the host reports: two show in green, one in red.
    /// </summary>
    [Fact]
    public void ControllerCount()
    {
        Do("pads 2", "run 0.02");
        Assert.Equal("2 Controller connected", TextOf("Controllers"));
        Assert.Equal(Color.green, Get<Text>("Controllers").color);
        Do("pads 1", "run 0.02");
        Assert.Equal("1 Controller connected", TextOf("Controllers"));
        Assert.Equal(Color.red, Get<Text>("Controllers").color);
    }

    [Fact]
    public void Volume()
    {
        // The menu slider's volume is kept across the load, so level sounds and explosions spawned
        // later also play at 0.4.
        Do("slide SliderSound 0.4");
        Assert.Equal(0.4f, Get<AudioSource>("MenuMusic").volume);
        Play(2);
        Assert.Equal(0.4f, Get<AudioSource>("keySound").volume);
        Assert.True(Fire(() => Find("Barrel").transform.position, () => Find("Barrel") == null, 5));
        var explosions = Engine.objects.Where(g => g.name == "Explosion").ToList();
        Assert.NotEmpty(explosions);
        Assert.All(explosions, e => Assert.Equal(0.4f, e.GetComponent<AudioSource>().volume));
    }

    [Fact]
    public void Credits()
    {
        Do("click Credits", "run 0.1");
        Assert.Equal(8, Scene);
        float y = Find("Credits").transform.position.y;
        Run(1);
        Assert.True(Find("Credits").transform.position.y > y + 0.9f);
        Do("key Escape", "run 0.1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void Quit()
    {
        // Quitting sets Engine.quit, and after that the host answers run with a message instead of
        // an empty string.
        Do("click Quit");
        Assert.True(Engine.quit);
        Assert.Equal("the game quit\n", Host.Execute("run 1"));
    }

    /// <summary>
    /// Load is used without Play so the fade-in can be watched: after one second the black screen
    /// is part way faded and play has not begun, and by six seconds play has begun and the black
    /// screen is off.
    /// </summary>
    [Fact]
    public void StartAndTimer()
    {
        Load(2);
        Image black = Get<Image>("BlackScreen");
        Run(1);
        Assert.InRange(black.color.a, 0.5f, 0.95f);
        Assert.False(MainScript.instance.gameStarted);
        Run(5);
        Assert.True(MainScript.instance.gameStarted);
        Assert.False(black.enabled);
        Assert.Equal(120, Camera.main.fieldOfView);
        // The prefix 08:1 accepts any second from 10 to 19, so the check does not depend on the
        // exact frame play began.
        Assert.StartsWith("08:1", TextOf("Timer"));
        Assert.Equal(Color.white, Get<Text>("Timer").color);

        // Setting timerInS jumps ahead: 100 frames of 0.02 s leave 28 s, shown as 00:2x, and the
        // text must be white at some frames and red at others, with no other colour.
        MainScript.instance.timerInS = 30;
        var colours = new System.Collections.Generic.HashSet<Color>();
        for (int i = 0; i < 100; i++) { Run(0.02f); colours.Add(Get<Text>("Timer").color); }
        Assert.StartsWith("00:2", TextOf("Timer"));
        Assert.Equal(new[] { Color.white, Color.red }.ToHashSet(), colours);
        // At 28 s left no warning has played; 6 s later, at 22 s left, it has played exactly once.
        Assert.Equal(0, Played("lowTimerSound"));
        Run(6);
        Assert.Equal(1, Played("lowTimerSound"));
        // 23 more seconds take the timer to about -1, by when the HUD is hidden, and within 5 s
        // more the game over panel shows.
        Run(23);
        Assert.False(Find("HUD").activeSelf);
        Run(5);
        Assert.True(Find("GameOverPanel").activeSelf);
    }

    [Fact]
    public void Pause()
    {
        // Pausing stops time: timeScale is 0 and timerInS keeps its value over a whole second.
        Play(2);
        Do("axis Pause 1", "run 0.1");
        Assert.True(Find("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        float timer = MainScript.instance.timerInS;
        Run(1);
        Assert.Equal(timer, MainScript.instance.timerInS);
        Do("axis Pause 0", "run 0.1", "axis Pause 1", "run 0.1");
        Assert.False(Find("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);

        // The crosshair value set in the pause panel reaches both HighscoreManagerScript and the
        // eye's crosshairSpeed, and Continue closes the panel.
        Do("axis Pause 0", "run 0.1", "axis Pause 1", "run 0.1", "slide CrosshairSlider 35", "click Continue", "run 0.1");
        Assert.False(Find("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(35, HighscoreManagerScript.Instance.crosshairSensibility);
        Assert.Equal(35, Get<EyeControllerScript>("Eye").crosshairSpeed);
    }

    [Fact]
    public void Rabbit()
    {
        Play(2);
        Run(5);
        // After half a second of up input and a release, the rabbit drifts more than 1 unit up
        // over the next second, and 4 s later it has stopped.
        Do("axis RabbitVertical 1", "run 0.5", "axis RabbitVertical 0");
        float y = RabbitTransform.position.y;
        Run(1);
        Assert.True(RabbitTransform.position.y > y + 1);
        Run(4);
        y = RabbitTransform.position.y;
        Run(0.5f);
        Assert.Equal(y, RabbitTransform.position.y);
        Do("axis RabbitHorizontal 1", "run 0.04", "axis RabbitHorizontal 0");
        Assert.False(Get<SpriteRenderer>("Rabbit").flipX);
        Do("axis RabbitHorizontal -1", "run 0.04", "axis RabbitHorizontal 0");
        Assert.True(Get<SpriteRenderer>("Rabbit").flipX);

        // The baseline is the climb in 0.2 s after 0.3 s of up input; with boost held and the
        // stick released the next 0.2 s must cover more than 1.4 times that.
        Do("axis RabbitVertical 1", "run 0.3");
        y = RabbitTransform.position.y;
        Run(0.2f);
        float normal = RabbitTransform.position.y - y;
        Do("axis RabbitBoost 1", "axis RabbitVertical 0");
        y = RabbitTransform.position.y;
        Run(0.2f);
        Assert.True(RabbitTransform.position.y - y > normal * 1.4f);
        Image cooldown = Get<Image>("BoostCDImage");
        // Waits up to 250 frames for the cooldown icon to turn red; it is still red 2.9 s later
        // and white by 3.1 s, so the cooldown lasts about 3 s from turning red.
        for (int i = 0; i < 250 && cooldown.color != Color.red; i++) Run(0.02f);
        Do("axis RabbitBoost 0", "run 2.9");
        Assert.Equal(Color.red, cooldown.color);
        Run(0.2f);
        Assert.Equal(Color.white, cooldown.color);

        // Zoom input far past either limit clamps the field of view to 120 or to 60 within 0.1 s.
        Do("axis RabbitZoom 100", "run 0.1");
        Assert.Equal(120, Camera.main.fieldOfView);
        Do("axis RabbitZoom -100", "run 0.1");
        Assert.Equal(60, Camera.main.fieldOfView);
    }

    [Fact]
    public void Eye()
    {
        Play(2);
        Transform eye = Find("Eye").transform, crosshair = Find("Crosshair").transform;
        // The eye moves relative to its parent; after 3 more seconds of pushing it is 2 to 4.5
        // units from local (0, 2, 0).
        Do("axis EyeHorizontal 1", "run 0.5");
        Assert.True(eye.localPosition.x > 0.3f);
        Run(3);
        Assert.InRange(Vector3.Distance(eye.localPosition, new Vector3(0, 2, 0)), 2, 4.5f);
        Assert.False(Find("speechBubble").activeSelf);
        // Mouse x 1000 on the 1280-pixel-wide screen lies right of centre and must put the
        // crosshair more than 10 units right of the camera.
        Do("axis EyeHorizontal 0", "mouse 1000 360", "run 0.1");
        Assert.True(crosshair.position.x > Camera.main.transform.position.x + 10);

        // With one pad the crosshair follows controller axes; held up for 2 s, it stays in the
        // upper half of the screen and within 10 units of the eye.
        Do("pads 1", "axis CrosshairVertical 1", "run 2");
        Vector3 screen = Camera.main.WorldToScreenPoint(crosshair.position);
        Assert.InRange(screen.y, 360, 720.01f);
        Assert.InRange(Vector2.Distance(crosshair.localPosition, eye.localPosition), 0, 10.01f);
        Do("axis CrosshairVertical 0", "axis EyeFire 1", "run 0.1", "axis EyeFire 0");
        ShotMoveScript shot = Get<ShotMoveScript>("PlayerShot");
        // The shot's direction must be within 0.2 of the unit vector from eye to crosshair.
        Assert.True(Vector3.Distance(shot.Dir, (crosshair.position - eye.position).normalized) < 0.2f);
        Assert.Equal(1, Played("playerShotSound"));
    }

    [Fact]
    public void Enemies()
    {
        Play(2);
        GameObject amoeba = Find("Amoeba");
        // With the rabbit at (8, 5) the amoeba must close in by more than 0.2 units in half a
        // second.
        Steer(new Vector3(8, 5, 0));
        float distance = Vector3.Distance(amoeba.transform.position, RabbitTransform.position);
        Run(0.5f);
        Assert.True(Vector3.Distance(amoeba.transform.position, RabbitTransform.position) < distance - 0.2f);
        // The kill gives 10 points and leaves an explosion, a splatter and one of three comic
        // words.
        Assert.True(Fire(() => amoeba.transform.position, () => amoeba == null, 5));
        Assert.Equal(10, Score);
        Assert.NotNull(Find("Explosion"));
        Assert.NotNull(Find("Splatter"));
        Assert.Contains(Engine.objects, g => g.name == "Boom" || g.name == "Pow" || g.name == "Splat");

        GameObject puke = Find("PukeAmoeba");
        Steer(new Vector3(-10, 6, 0));
        int shots = 0;
        for (int i = 0; i < 80; i++) { Run(0.02f); shots = System.Math.Max(shots, Engine.objects.Count(g => g.name == "EnemyShot")); }
        Assert.InRange(shots, 2, 3);
        Vector3 toRabbit = RabbitTransform.position - puke.transform.position;
        // eulerAngles.z lies in 0 to 360 while Atan2 gives -180 to 180, so subtracting 360 matches
        // a negative aim: -60 degrees reads as 300, and 300 - 360 = -60. The check therefore also
        // needs the rabbit to be below the amoeba.
        Assert.Equal(Mathf.Atan2(toRabbit.y, toRabbit.x) * Mathf.Rad2Deg, puke.transform.eulerAngles.z - 360, 1f);

        Transform spawner = Find("EnemySpawner").transform;
        // The spawner starts with 2 to 5 children and holds exactly 5 after 30 s.
        Assert.InRange(spawner.childCount, 2, 5);
        Run(30);
        Assert.Equal(5, spawner.childCount);
    }

    [Fact]
    public void BeingHit()
    {
        Play(2);
        GameObject amoeba = Find("Amoeba");
        // A hit drops lives from 4 to 3, hides the fourth life icon, freezes time, starts the
        // shake and makes the rabbit invincible; 0.4 s later time runs again and the sprite
        // blinks.
        Assert.True(Steer(() => amoeba.transform.position, () => MainScript.instance.PlayerLifes < 4));
        Assert.Equal(3, MainScript.instance.PlayerLifes);
        Assert.False(Get<Image>("Life4").enabled);
        Assert.Equal(0, Time.timeScale);
        Assert.True(ScreenShakeScript.Instance.shakeTime > 0);
        Assert.True(Get<RabbitControllerScript>("Rabbit").IsInvinsible);
        Run(0.4f);
        Assert.Equal(1, Time.timeScale);
        var blinks = Enumerable.Range(0, 20).Select(i => { Run(0.02f); return Get<SpriteRenderer>("Rabbit").enabled; }).ToList();
        Assert.Contains(true, blinks);
        Assert.Contains(false, blinks);

        // Steering to (-10, 6) for up to 20 s uses up the remaining lives; the loop then keeps the
        // peak alpha of each effect over up to 300 frames, and each must reach 1.
        Assert.True(Steer(() => new Vector3(-10, 6, 0), () => MainScript.instance.PlayerLifes == 0, 20));
        float flash = 0, planet = 0, crater = 0;
        bool exploded = false;
        for (int i = 0; i < 300 && !Find("GameOverPanel").activeSelf; i++)
        {
            Run(0.02f);
            flash = System.Math.Max(flash, Get<Image>("BrightFlash").color.a);
            planet = System.Math.Max(planet, Get<Image>("Planet").color.a);
            crater = System.Math.Max(crater, Get<Image>("Crater").color.a);
            exploded |= Find("PlanetExplosion").activeSelf;
        }
        Assert.All(new[] { flash, planet, crater }, a => Assert.True(a >= 1));
        Assert.True(exploded);
        Assert.True(Find("GameOverPanel").activeSelf);
        Assert.Equal("Retry", Selected);
        MainScript dead = MainScript.instance;
        // Retry reloads build index 2 with a new MainScript and 4 lives.
        Do("click Retry", "run 0.1");
        Assert.Equal(2, Scene);
        Assert.NotSame(dead, MainScript.instance);
        Assert.Equal(4, MainScript.instance.PlayerLifes);

        Run(4);
        // Four hits are dealt in one step without steering; 6 s later a Menu button can be clicked
        // and leads to build index 0.
        for (int i = 0; i < 4; i++) MainScript.instance.PlayerGotHit();
        Run(6);
        Do("click Menu", "run 0.1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void PickUps()
    {
        Play(2);
        // Each pick-up is steered to until its object is gone; the shield waits in the HUD until
        // the Shield input uses it.
        Assert.True(Steer(() => new Vector3(0, -6, 0), () => Find("PickUpShield") == null));
        Assert.True(Find("shieldUI").activeSelf);
        Do("axis Shield 1", "run 0.1");
        Assert.True(Find("RabbitShield").activeSelf);
        Assert.False(Find("shieldUI").activeSelf);

        Assert.True(Steer(() => new Vector3(3, -6, 0), () => Find("PickUpSuperShot") == null));
        Assert.True(Find("superShotUI").activeSelf);
        // The super shot must still be active 1.9 s after the press, counting the 0.1 s run, and
        // gone by 2.3 s; the speech bubble shows in between.
        Do("axis EyeSuperShot 1", "run 0.1");
        Assert.True(Find("SuperShot").activeSelf);
        Assert.False(Find("superShotUI").activeSelf);
        bool bubble = false;
        for (int i = 0; i < 90; i++) { Run(0.02f); bubble |= Find("speechBubble").activeSelf; }
        Assert.True(Find("SuperShot").activeSelf);
        Assert.True(bubble);
        Run(0.4f);
        Assert.False(Find("SuperShot").activeSelf);

        int score = Score;
        // At 4 lives the life pick-up leaves lives at 4 and adds 55 points; the three pick-ups so
        // far give three pick-up sounds.
        Assert.True(Steer(() => new Vector3(-3, -6, 0), () => Find("PickUpLife") == null));
        Assert.Equal(4, MainScript.instance.PlayerLifes);
        Assert.Equal(score + 55, Score);
        Assert.Equal(3, Played("itemPickUpSound"));

        // Two enemy shots in one step: the shield takes the first, its invincibility the second.
        GameObject shot = Get<EnemyPukeAmoebeControllerScript>("PukeAmoeba").shotPrefab;
        // Both shots are spawned right on the rabbit so they hit in the same step.
        for (int i = 0; i < 2; i++) Object.Instantiate(shot, RabbitTransform.position, Quaternion.identity);
        Run(0.02f);
        Assert.Equal(4, MainScript.instance.PlayerLifes);
        Assert.False(Find("RabbitShield").activeSelf);
    }

    /// <summary>
    /// Maps Atan2's -180 to 180 degrees onto 0 to 360 to compare with eulerAngles.z: -90 gives 270,
    /// and 45 gives 405 % 360 = 45.
    /// </summary>
    static float Angle(Vector3 from, Vector3 to) { return (Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg + 360) % 360; }

    [Fact]
    public void KeyAndExit()
    {
        Play(2);
        Transform key = Find("Key").transform, portal = Find("Portal").transform, arrow = Find("Arrow").transform;
        // The key and the portal each take one of two places, so either place passes.
        Assert.Contains(key.position, new[] { new Vector3(8, 2, 0), new Vector3(-2, 9, 0) });
        Assert.Contains(portal.position, new[] { new Vector3(18, 0, 0), new Vector3(-18, 0, 0) });
        Do("axis EyeArrow 1", "run 0.5");
        Assert.True(Get<SpriteRenderer>("Arrow").color.a > 0.3f);
        Assert.Equal(Angle(arrow.position, key.position), arrow.eulerAngles.z, 1f);

        Do("axis EyeArrow 0");
        Assert.True(Steer(() => key.position, () => Get<RabbitControllerScript>("Rabbit").keyInInventory));
        Assert.Same(RabbitTransform, key.parent);
        Assert.Equal(1, Played("keySound"));
        Do("axis EyeArrow 1", "run 0.1", "axis EyeArrow 0");
        // Once the rabbit carries the key, the arrow points at the portal instead.
        Assert.Equal(Angle(arrow.position, portal.position), arrow.eulerAngles.z, 1f);

        // The wobble stays at 0 during play, rises once the rabbit enters the portal and is 0.8
        // three seconds later.
        Material wobble = Get<ScreenWobbleScript>("Main Camera").wobbleMat;
        Assert.Equal(0, wobble.GetFloat("_Magnitude"));
        Assert.True(Steer(() => portal.position, () => Find("HighscorePanel").activeSelf, 15));
        Assert.True(wobble.GetFloat("_Magnitude") > 0);
        Run(3);
        Assert.Equal(0.8f, wobble.GetFloat("_Magnitude"));
        // timeBonus is twice the whole seconds left, so reading timerInS three seconds later
        // matches only if the timer stopped when the level ended.
        int bonus = (int)MainScript.instance.timerInS * 2;
        Assert.Equal(bonus, MainScript.instance.timeBonus);
        Assert.Equal(Score + "\n", TextOf("Scores"));
        Assert.Equal("Ann & Bo", TextOf("CurrentTeam"));
        Assert.Contains("<scoreValue>" + Score + "</scoreValue>", File.ReadAllText("highscore.xml"));
        Do("click Next", "run 0.1");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void Barrel()
    {
        Play(2);
        // The barrel's green explosion at scale 4 removes the ExplosiveAmoeba and the Tentacle but
        // not the Amoeba, for 30 points in all.
        Assert.True(Fire(() => Find("Barrel").transform.position, () => Find("Barrel") == null, 5));
        GameObject boom = Find("Explosion");
        Assert.Equal(new Color(66 / 255f, 181 / 255f, 0, 1), boom.GetComponent<SpriteRenderer>().color);
        Assert.Equal(4, boom.transform.localScale.x);
        Assert.Null(Find("ExplosiveAmoeba"));
        Assert.Null(Find("Tentacle"));
        Assert.NotNull(Find("Amoeba"));
        Assert.Equal(30, Score);
    }

    [Fact]
    public void DestructibleWall()
    {
        Play(2);
        Run(4);
        Do("axis RabbitBoost 1");
        // Boosting into the wall disables its collider and hides its sprite, gives 30 points and
        // one break sound.
        Assert.True(Steer(() => new Vector3(10, -6, 0), () => !Get<BoxCollider2D>("DestructibleWall").enabled, 5));
        Do("axis RabbitBoost 0");
        Assert.False(Get<SpriteRenderer>("WallSprite").enabled);
        Assert.Equal(30, Score);
        Assert.Equal(1, Played("breakSound"));
        // A brick flies off, stays opaque after 1 s and is part way faded by 6 s.
        GameObject brick = Find("Brick");
        Vector3 start = brick.transform.position;
        Run(1);
        Assert.True(brick.activeSelf);
        Assert.NotEqual(start, brick.transform.position);
        Assert.Equal(1, brick.GetComponent<SpriteRenderer>().color.a);
        Run(5);
        Assert.InRange(brick.GetComponent<SpriteRenderer>().color.a, 0.5f, 0.99f);
    }

    [Fact]
    public void Tutorial()
    {
        // The intro shows its second line after 5.1 s, and play begins between 11.1 and 12.3 s
        // after the load, which fits the 12.5 s that Play(1) waits.
        Load(1);
        Assert.StartsWith("Welcome to ", TextOf("GodText"));
        Run(5.1f);
        Assert.Equal("This is a two player local Co-Op Game! ", TextOf("GodText"));
        Run(6);
        Assert.False(MainScript.instance.gameStarted);
        Run(1.2f);
        Assert.True(MainScript.instance.gameStarted);

        Assert.True(Steer(new Vector3(5, -3, 0)));
        Assert.True(Steer(new Vector3(0, 0, 0)));
        Assert.True(Steer(new Vector3(5, -3, 0)));
        // Waits until about 22.5 s after the load, subtracting the 12 s intro and the seconds that
        // steering took off the 500-second timer: 4 s of steering leaves a 6.5 s wait.
        Run(22.5f - 12 - (500 - MainScript.instance.timerInS));
        Assert.True(Find("RabbitBubble").activeSelf);
        Assert.Equal("Boost through the wall!", TextOf("RabbitText"));
        Run(3);
        Assert.DoesNotContain(new[] { "GodBubble", "EyeBubble", "RabbitBubble" }, n => Find(n).activeSelf);
    }

    [Fact]
    public void CameraAndEffects()
    {
        Load(2);
        Material wobble = Get<ScreenWobbleScript>("Main Camera").wobbleMat;
        // At the start the wobble is near 0.8 and the field of view widens to 120 within 4 s, by
        // when the wobble is 0.
        Assert.InRange(wobble.GetFloat("_Magnitude"), 0.7f, 0.8f);
        Run(2);
        Assert.InRange(Camera.main.fieldOfView, 61, 119);
        Run(2);
        Assert.Equal(120, Camera.main.fieldOfView);
        Assert.Equal(0, wobble.GetFloat("_Magnitude"));
        Do("axis RabbitHorizontal 1", "run 1", "axis RabbitHorizontal 0", "run 1");
        // After moving right the camera trails the rabbit by at most 2 units and keeps z at -20.
        Assert.InRange(Camera.main.transform.position.x, RabbitTransform.position.x - 2, RabbitTransform.position.x);
        Assert.Equal(-20, Camera.main.transform.position.z);

        GameObject amoeba = Find("Amoeba");
        Assert.True(Fire(() => amoeba.transform.position, () => amoeba == null, 5));
        Assert.True(ScreenShakeScript.Instance.shakeTime > 0);
        GameObject explosion = Find("Explosion"), splatter = Find("Splatter");
        GameObject comic = Engine.objects.First(g => g.GetComponent<ComicTexteParticleScript>() != null);
        // After the kill the splatter is gone by 0.6 s, when the shake has ended; the explosion is
        // gone by 1.1 s and the comic word by 3.1 s.
        Run(0.6f);
        Assert.True(splatter == null && explosion != null);
        Assert.Equal(0, ScreenShakeScript.Instance.shakeTime);
        Run(0.5f);
        Assert.True(explosion == null && comic != null);
        Run(2);
        Assert.True(comic == null);

        GameObject cloud = Find("Cloud");
        float x = cloud.transform.position.x;
        Run(1);
        // A cloud drifts 1 to 5 units right in one second and is gone within 21 s.
        Assert.InRange(cloud.transform.position.x - x, 1, 5);
        Run(20);
        Assert.True(cloud == null);
    }

    [Fact]
    public void Sorting()
    {
        Load(2);
        Run(0.1f);
        SpriteRenderer rabbit = Get<SpriteRenderer>("Rabbit");
        Assert.Equal(("Player", 7), (rabbit.sortingLayerName, rabbit.sortingOrder));
        var islands = Engine.objects.Where(g => g.name == "Island").Select(g => g.GetComponent<MeshRenderer>()).ToList();
        Assert.All(islands, r => Assert.Equal(("Foreground", 0), (r.sortingLayerName, r.sortingOrder)));
        // With the islands' sorting changed, setting sort makes IslandSortingScript restore it in
        // one frame and clear the flag.
        foreach (MeshRenderer r in islands) { r.sortingLayerName = "Default"; r.sortingOrder = 3; }
        IslandSortingScript script = Get<IslandSortingScript>("IslandSorting");
        script.sort = true;
        Run(0.02f);
        Assert.All(islands, r => Assert.Equal(("Foreground", 0), (r.sortingLayerName, r.sortingOrder)));
        Assert.False(script.sort);
    }

    [Fact]
    public void BossFight()
    {
        Load(1);
        SceneManager.LoadScene("boss");
        Run(0.1f);
        CameraControllerScript camera = Get<CameraControllerScript>("Main Camera");
        GameObject boss = Find("Boss");
        Run(4.2f);
        // The camera targets the boss 4.3 s after the load, the laugh plays by 6.8 s, and by 8.8 s
        // the camera is back on the rabbit.
        Assert.Same(boss.transform, camera.target);
        Run(2.5f);
        Assert.Equal(1, Played("hahahaSound"));
        Run(2);
        Assert.Same(RabbitTransform, camera.target);
        var equipment = Engine.objects.Where(g => g.name == "Equipment").ToList();
        Assert.All(equipment, e => Assert.True(e.activeSelf && e.transform.parent == null && e.GetComponent<Rigidbody2D>().velocity != Vector2.zero));
        RabbitControllerScript rabbit = Get<RabbitControllerScript>("Rabbit");
        Assert.False(rabbit.gameStart);
        Run(3.2f);
        // The rabbit's gameStart turns on between 8.8 and 12 s after the load.
        Assert.True(rabbit.gameStart);

        Slider bar = Get<Slider>("BossLifeBar");
        var places = new System.Collections.Generic.HashSet<Vector3>();
        float barWhenSpawnerOn = -1;
        bool pickUp = false, superAttack = false;
        // The rabbit sidesteps the boss's shots that come at it, as a player would, and else goes back to its start.
        Vector3 last = RabbitTransform.position;
        // For up to 150 s, each frame also notes the boss's place, the bar value when the boss
        // spawner first turns on, and whether a pick-up or a super attack has occurred.
        Assert.True(Fire(() => boss.transform.position, () => boss == null, 150, () =>
        {
            Vector3 wanted = (new Vector3(0, -5, 0) - RabbitTransform.position) * 2;
            foreach (ShotMoveScript shot in Object.FindObjectsOfType<ShotMoveScript>().Where(s => s.gameObject.layer == 13))
            {
                Vector3 away = RabbitTransform.position - shot.transform.position, path = shot.Dir.normalized;
                // along is how far ahead of the shot the rabbit is along its path, and side is the
                // offset off that path. For away (1, 3) and path (0, 1), along is 3 and side is
                // (1, 0), within 2.5, so the rabbit is sent along +x at 12. Shots with along of 0
                // or less are ignored.
                float along = away.x * path.x + away.y * path.y;
                Vector3 side = away - along * path;
                if (along > 0 && side.magnitude < 2.5f) wanted = (side.magnitude < 0.01f ? new Vector3(1, 0) : side.normalized) * 12;
            }
            Accelerate(wanted, ref last);
            places.Add(boss.transform.position);
            if (barWhenSpawnerOn < 0 && Find("BossEnemySpawner").activeSelf) barWhenSpawnerOn = bar.value;
            pickUp |= Find("ItemSpawnpoint").transform.childCount > 0;
            superAttack |= boss.GetComponent<Animator>().GetBool("isSuperAttacking");
        }));
        // The boss must stand in at least three places and switch on its spawner with the bar at
        // 0.32 to 0.34, and it dies with the bar at 0 and its fill hidden.
        Assert.True(places.Count >= 3);
        Assert.InRange(barWhenSpawnerOn, 0.32f, 0.34f);
        Assert.True(pickUp);
        Assert.True(superAttack);
        Assert.Equal(0, bar.value, 3);
        Assert.False(Find("Fill").GetComponent<Image>().enabled);
        Assert.Equal(1, Played("deathSound"));
        Assert.InRange(Score, 1000, 1100);
        Assert.InRange(MainScript.instance.PlayerLifes, 1, 4);
        Run(2);
        Assert.True(Find("HighscorePanel").activeSelf);
    }

    [Fact]
    public void BossLoad()
    {
        // Play(6) opens the last page of the browser; after Next the scene stays at 6 for half a
        // second while the black screen fades, and by 2.5 s index 7 with the boss is loaded.
        Play(6);
        MainScript.instance.LevelComplete();
        Do("run 0.1", "click Next", "run 0.5");
        Assert.Equal(6, Scene);
        Assert.True(Get<Image>("BlackScreen").enabled);
        Assert.InRange(Get<Image>("BlackScreen").color.a, 0.1f, 0.99f);
        Run(2);
        Assert.Equal(7, Scene);
        Assert.NotNull(Find("Boss"));
    }
}
