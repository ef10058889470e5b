/*
 * Exercises game rules through the GameTest helpers: Play or Load start a level, Run advances
 * time, Do feeds input lines, and Find, Get and TextOf look up scene objects. Each test reads the
 * results back from singletons such as MainScript.instance and HighscoreManagerScript.Instance.
 * The highscore test also reads and writes the stored file through Highscore, in the per-test
 * folder set up by TestBase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void KillChainMultiplierRunsToThreeAndResetsAfterAPause()
    {
        Play(2);
        HighscoreManagerScript scores = HighscoreManagerScript.Instance;
        var gains = new List<int>();
        // Records the score change of one AddScore(10) call, so the chain multiplier shows up as
        // 10, 20 or 30.
        void Kill() { int before = Score; scores.AddScore(10, Vector3.zero); gains.Add(Score - before); }
        // The fourth kill in a row scores 10 again, so the chain stops at three and starts over.
        Kill(); Kill(); Kill(); Kill();
        Run(0.3f);
        Kill();
        // A 0.3 s gap still continues the chain (20), but a 0.8 s gap breaks it (10), so the
        // cutoff lies between them.
        Run(0.8f);
        Kill();
        Assert.Equal(new[] { 10, 20, 30, 10, 20, 10 }, gains);
        Assert.NotNull(Find("DoubleKill"));
        Assert.NotNull(Find("TripleKill"));
    }

    /// <summary>
    /// Writes exactly the given entries as the stored highscores. The asserted counts depend on
    /// each save replacing the previous set.
    /// </summary>
    static void SaveScores(params (int level, float score)[] entries)
    {
        var saved = new Highscore();
        foreach (var (level, score) in entries) saved.highScoreList.Add(new Score(level, score, "X", "Y"));
        saved.SaveHighScore();
    }

    /// <summary>
    /// Loads the stored highscores back and counts them, so a test can see whether
    /// EvaluateHighscores added the current run.
    /// </summary>
    static int Stored()
    {
        var loaded = new Highscore();
        loaded.ManageHighScoreFiles();
        return loaded.highScoreList.Count;
    }

    [Fact]
    public void HighscoresQualifyUnderFiveEntriesOrByBeatingOne()
    {
        HighscoreManagerScript scores = HighscoreManagerScript.Instance;
        // An empty first name is rejected and leaves no profile.
        Assert.False(scores.SaveNames(string.Empty, "Bo"));
        Assert.False(scores.profileCreated);
        Play(2);
        // The run's score ends up beating the stored 10 but none of the stored 100 to 500.
        scores.AddScoreItem(40);

        SaveScores((2, 100), (2, 200), (2, 300));
        scores.EvaluateHighscores();
        // With three level-2 entries the run is added, because the level has fewer than five.
        Assert.Equal(4, Stored());

        SaveScores((2, 100), (2, 200), (2, 300), (2, 400), (2, 500));
        scores.EvaluateHighscores();
        // With five level-2 entries that all beat the run, nothing is added.
        Assert.Equal(5, Stored());

        SaveScores((3, 900), (3, 900), (3, 900), (3, 900), (3, 900));
        scores.EvaluateHighscores();
        // Five level-3 entries do not fill level 2, so the run is still added: five plus one makes
        // six.
        Assert.Equal(6, Stored());

        SaveScores((2, 10), (2, 200), (2, 300), (2, 400), (2, 500));
        scores.EvaluateHighscores();
        // Beating the stored 10 lets the run in. The list grows to six and nothing is removed.
        Assert.Equal(6, Stored());
    }

    [Fact]
    public void MainScriptTimerLivesDefeatAndTimeBonus()
    {
        Play(2);
        MainScript main = MainScript.instance;
        main.timerInS = 125.7f;
        Run(0.52f);
        // 125.7 minus 0.52 is 125.18 s, shown as whole minutes and seconds: 2 min 5 s.
        Assert.Equal("02:05", TextOf("Timer"));

        main.PlayerGotHit();
        Run(0.4f);
        main.PlayerGotHit();
        bool[] Icons() { return Enumerable.Range(1, 4).Select(i => Get<Image>("Life" + i).enabled).ToArray(); }
        Assert.Equal(new[] { true, true, false, false }, Icons());
        main.PlayerLifeUp();
        Assert.Equal(new[] { true, true, true, false }, Icons());
        main.PlayerLifeUp();
        int score = Score;
        main.PlayerLifeUp();
        // At four lives, a further life-up adds 50 points instead of a life.
        Assert.Equal((4, score + 50), (main.PlayerLifes, Score));
        Assert.Equal(new[] { true, true, true, true }, Icons());

        main.timerInS = 37.9f;
        main.LevelComplete();
        Run(0.02f);
        // 37.9 s left gives 74, which matches twice the whole seconds.
        Assert.Equal(74, main.timeBonus);
        for (int i = 0; i < 4; i++) main.PlayerGotHit();
        Run(6);
        // After LevelComplete, hits that would drain every life bring no game over.
        Assert.Equal(MainScript.GameState.Max, main.CurrentGameState);
        Assert.False(Find("GameOverPanel").activeSelf);

        main.timerInS = -1;
        main.LevelComplete();
        Run(0.02f);
        // A negative timer gives no bonus.
        Assert.Equal(0, main.timeBonus);
    }

    [Fact]
    public void BoostCooldownAndShield()
    {
        Play(2);
        Run(5);
        Slider boost = Get<Slider>("BoostSlider");
        Image cooldown = Get<Image>("BoostCDImage");
        Do("axis RabbitBoost 1");
        // Steps in 0.02 s ticks for at most 5 s, until the cooldown image turns red.
        for (int i = 0; i < 250 && cooldown.color != Color.red; i++) Run(0.02f);
        float value = boost.value;
        Do("axis RabbitVertical 1", "run 0.5");
        float y = RabbitTransform.position.y;
        Run(0.5f);
        // Half a second of upward input moves the rabbit 4 to 4.6 units, and the boost slider
        // stays where it was.
        Assert.InRange(RabbitTransform.position.y - y, 4, 4.6f);
        Assert.Equal(value, boost.value);
        Do("axis RabbitVertical 0", "axis RabbitBoost 0", "run 2.2");
        Assert.True(boost.value > value);

        RabbitControllerScript rabbit = Get<RabbitControllerScript>("Rabbit");
        GameObject shot = Get<EnemyPukeAmoebeControllerScript>("PukeAmoeba").shotPrefab;
        // Spawns an enemy shot on the rabbit and gives it one tick to hit.
        void Hit() { Object.Instantiate(shot, RabbitTransform.position, Quaternion.identity); Run(0.02f); }
        rabbit.SetShieldReady();
        Do("axis Shield 1", "run 0.1");
        Hit();
        Assert.Equal(4, MainScript.instance.PlayerLifes);
        // The shield absorbs the first hit and then switches off.
        Assert.False(Find("RabbitShield").activeSelf);
        Run(0.5f);
        Hit();
        // A second hit 0.5 s later still costs no life.
        Assert.Equal(4, MainScript.instance.PlayerLifes);
        Run(0.6f);
        Hit();
        // 1.1 s after the shield broke, a hit costs a life again.
        Assert.Equal(3, MainScript.instance.PlayerLifes);
    }

    [Fact]
    public void EyeOverheatBlocksShotsUntilCooled()
    {
        Play(2);
        Image heat = Get<Image>("EyeShotCDImage");
        var seen = new HashSet<GameObject>();
        // Keeps every shot ever seen in a set, so shots that are already gone still count.
        int Shots() { foreach (GameObject g in Engine.objects.Where(g => g.name == "PlayerShot")) seen.Add(g); return seen.Count; }
        Do("axis EyeFire 1");
        for (int i = 0; i < 1000 && heat.color != Color.red; i++) { Run(0.02f); Shots(); }
        Assert.Equal(Color.red, heat.color);
        int fired = Shots();
        Assert.InRange(fired, 15, 25);
        // While the heat image is red, no new shot appears.
        for (int i = 0; i < 100 && heat.color == Color.red; i++) { Run(0.02f); Assert.Equal(fired, Shots()); }
        Assert.Equal(Color.white, heat.color);
        Run(0.1f);
        // Once it has cooled, exactly one shot is fired within 0.1 s.
        Assert.Equal(fired + 1, Shots());
    }

    [Fact]
    public void BossHitDuringTeleportCostsALifeButKeepsTheState()
    {
        Load(1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("boss");
        Run(8.2f);
        GameObject boss = Find("Boss");
        Animator animator = boss.GetComponent<Animator>();
        Slider bar = Get<Slider>("BossLifeBar");
        GameObject shot = Get<EyeControllerScript>("Eye").shotPrefab;
        void Hit() { Object.Instantiate(shot, boss.transform.position, Quaternion.identity); Run(0.02f); }
        // Waits at most 4 s for a teleport to begin.
        for (int i = 0; i < 200 && !animator.GetBool("isTeleporting"); i++) Run(0.02f);
        Vector3 before = boss.transform.position;
        Hit();
        // The bar counts 60 hits, so one hit leaves 59/60. It drops even though gotHit stays
        // false.
        Assert.Equal(59 / 60f, bar.value, 4);
        Assert.False(animator.GetBool("gotHit"));
        Run(1.5f);
        // The teleport still completes and moves the boss.
        Assert.NotEqual(before, boss.transform.position);
        for (int i = 0; i < 250 && !animator.GetBool("isSuperAttacking"); i++) Run(0.02f);
        // Waits for a super attack to start and then to end, before hitting the boss outside any
        // special state.
        for (int i = 0; i < 250 && animator.GetBool("isSuperAttacking"); i++) Run(0.02f);
        Hit();
        Assert.Equal(58 / 60f, bar.value, 4);
        Assert.True(animator.GetBool("gotHit"));
    }

    [Fact]
    public void BossShotsReachARabbitThatStandsStill()
    {
        Load(1);
        UnityEngine.SceneManagement.SceneManager.LoadScene("boss");
        Run(12);
        Assert.True(Get<RabbitControllerScript>("Rabbit").gameStart);
        // Waits at most 60 s for the standing rabbit to lose one of its four lives.
        for (int i = 0; i < 3000 && MainScript.instance.PlayerLifes == 4; i++) Run(0.02f);
        Assert.Equal(3, MainScript.instance.PlayerLifes);
    }
}
