/*
 * Drives the example's scenes through text commands and checks them by the console lines they
 * print, the objects the scenes hold and the saved PlayerPrefs. Load resets all shared state
 * (saved preferences, the Random seed and the captured console) before loading a scene, so tests
 * must run one at a time, as the assembly attribute below enforces. Commands such as "wait",
 * "touch", "press", "move" and "gyro" pass through Program.Run. Throw and Play build the usual
 * swipe and game setup on top of them. Said and Count read back lines like "sound: Throw".
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, then the rules they rest on, driven through the example's
// scenes and commands.
public class JobTests
{
    /// <summary>
    /// A static constructor runs once for the type, so scene registration happens once per test
    /// run, although xUnit builds a new JobTests for each test.
    /// </summary>
    static JobTests() => Scenes.Register();
    /// <summary>
    /// Each test instance gets its own writer, but Load still clears it, because a test that loads
    /// twice must only count what the latest scene printed.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    void Load(int scene)
    {
        // Preferences are wiped and Random is reseeded with 1 before the scene loads, so its
        // startup code sees no saved bests and the same random sequence in every test.
        PlayerPrefs.DeleteAll();
        Random.InitState(1);
        output.GetStringBuilder().Clear();
        // Console is redirected before Engine.Load so that lines printed while the scene loads are
        // captured too.
        Console.SetOut(output);
        Engine.Load(scene);
    }

    static void Run(params string[] commands)
    {
        // Commands run in the order given, each finishing before the next starts.
        foreach (string c in commands) Program.Run(c);
    }

    string Said() => output.ToString();
    /// <summary>
    /// Matches whole trimmed lines, so a line such as "sound: Beep Low" counts only itself and
    /// never a longer line that starts with it. Trim also drops a trailing '\r'.
    /// </summary>
    int Count(string text) => Said().Split('\n').Count(l => l.Trim() == text);
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Every GameObject has a Transform, so searching Transforms finds any object by name. The
    /// result is null when none exists, which lets tests check that an object was removed.
    /// </summary>
    static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == name)?.gameObject;
    /// <summary>
    /// Swipes up from y 240 to y. In the tests below, 1450 and 1700 hit the leader, 1250 strikes
    /// its body, and 1000 lands on the floor.
    /// </summary>
    static void Throw(int y = 1400) => Run("touch Began 540 240", $"touch Moved 540 {y}", $"touch Ended 540 {y}");

    // The game without AR, after its countdown, with the leader held still at the play area's centre.
    void Play()
    {
        // Scene 2 is the game without AR, as the menu test shows through LoadNoAR. The 4.5 seconds
        // outlast the countdown, which enables the launcher by about 4.1 seconds. Pausing the
        // spawner and centring the leader make fixed swipes land the same way each time.
        Load(2);
        Run("wait 4.5");
        Find<RandomTimeCircleSpawner>().PauseSpawner();
        Find<LeaderBrain>().transform.position = Find<CircleSpawner>().transform.position;
    }

    [Fact]
    public void MenuShowsBestsCreatingMissingKeysSwapsPanelsAndStartsBothGames()
    {
        Load(0);
        // Set after Load, which wipes preferences, and before any frame runs. The test expects the
        // menu to read it during the wait that follows.
        PlayerPrefs.SetInt("HighScore", 7);
        Run("wait 0.1");
        Assert.Contains("[High Score] 7", Said());
        Assert.Contains("[Best Streak] 0", Said());
        // DeleteAll removed every key, yet the test expects Best Streak to show 0 and the key to
        // exist afterwards.
        Assert.True(PlayerPrefs.HasKey("Streak"));
        var menu = Find<MainMenuNavigation>();
        Run("press MainMenuNavigation.MainOptionsSwap");
        Assert.False(menu.MainMenu.activeSelf);
        Assert.True(menu.Options.activeSelf);
        Run("press MainMenuNavigation.LoadWithAR");
        Assert.Equal(1, Engine.scene);
        // The test reloads the menu, because LoadWithAR has already moved it to scene 1.
        Load(0);
        Run("press MainMenuNavigation.LoadNoAR");
        Assert.Equal(2, Engine.scene);
    }

    [Fact]
    public void TitleMarblesSpawnTenEverySevenAndAHalfSecondsAndExpire()
    {
        Load(0);
        Run("wait 0.1");
        var first = Object.FindObjectsOfType<TitleMarbles>();
        Assert.Equal(10, first.Length);
        Assert.All(first, m => Assert.NotNull(m.GetComponent<Renderer>().material));
        // Ten distinct rotations show that each marble gets its own random rotation.
        Assert.Equal(10, first.Select(m => m.transform.rotation.w).Distinct().Count());
        Run("wait 7.5");
        Assert.Equal(20, Object.FindObjectsOfType<TitleMarbles>().Length);
        Run("wait 2.3");
        // A marble asserts as true while it exists and as false once destroyed. The first ten are
        // alive after 0.1 + 7.5 + 2.3 = 9.9 seconds and gone after 15.0 seconds.
        Assert.All(first, m => Assert.True(m));
        Run("wait 5.1");
        Assert.All(first, m => Assert.False(m));
    }

    [Fact]
    public void ArPlacementScansPlacesMovesAndPlays()
    {
        Load(1);
        // On the first frame the session is still initializing. After the next frame it tracks, so
        // the scan prompt gives way to the placement prompt.
        Run("wait 0.03");
        Assert.Contains("[Text Box] Scan Surfaces", Said());
        Run("wait 0.03", "touch Began 540 1900");
        Assert.Contains("[Text Box] Tap to place play area", Said());
        Run("touch Began 540 700");
        var area = Find<CircleSpawner>().transform;
        Assert.Same(Find<ARSessionOrigin>().transform, area.parent);
        Assert.Contains("[Play Button] Play", Said());
        float placed = area.position.z;
        // Touching higher up the screen moves the area at least 0.3 farther along z, while a touch
        // at 1900 leaves it where it is.
        Run("touch Began 540 1100");
        Assert.True(area.position.z > placed + 0.3f);
        float moved = area.position.z;
        Run("touch Began 540 1900");
        Assert.Equal(moved, area.position.z);
        Run("press GameStateManager.PlayButton");
        // Pressing Play is expected to parent the floor to the area, switch off plane detection
        // and remove every plane before the countdown starts.
        Assert.Same(area, Named("Floor").transform.parent);
        Assert.False(Find<ARPlaneManager>().enabled);
        Assert.Empty(Object.FindObjectsOfType<ARPlane>());
        Assert.Contains("[Text Box] 3", Said());
    }

    [Fact]
    public void CountdownBeepsAndCountsThenStartsPlay()
    {
        Load(2);
        Run("wait 0.03");
        Assert.Contains("[Text Box] 3", Said());
        // One low beep with the 3. By 3.13 seconds there are three low beeps and one high beep for
        // GO, and the launcher is enabled by 4.13 seconds.
        Assert.Equal(1, Count("sound: Beep Low"));
        Assert.False(Find<MarbleLauncher>().enabled);
        Run("wait 1");
        Assert.Contains("[Text Box] 2", Said());
        Run("wait 1");
        Assert.Contains("[Text Box] 1", Said());
        Run("wait 1.1");
        Assert.Contains("[Text Box] GO!", Said());
        Assert.Equal(3, Count("sound: Beep Low"));
        Assert.Equal(1, Count("sound: Beep High"));
        Run("wait 1");
        Assert.True(Find<MarbleLauncher>().enabled);
        Assert.NotNull(Find<LeaderBrain>());
        Assert.NotNull(Find<Score>());
        Assert.Contains("[Timer] 59.", Said());
        Assert.Contains("sound: Music", Said());
    }

    [Fact]
    public void ASwipeThrowsTheHeldMarbleThenReloadsANewOne()
    {
        Play();
        Marble held = Find<Marble>();
        Assert.Equal(1, held.ID);
        // The held marble's collider stays off until it is thrown, and the throw switches it on
        // with an upward velocity.
        Assert.False(held.GetComponent<Collider>().enabled);
        Throw(1700);
        Assert.Contains("sound: Throw", Said());
        Assert.True(held.GetComponent<Collider>().enabled);
        Assert.True(held.GetComponent<Rigidbody>().velocity.y > 1);
        Run("wait 1.1");
        Marble next = Object.FindObjectsOfType<Marble>().Last();
        // The reload after about a second gives the new marble the next ID. The thrown marble is
        // gone about 5.1 seconds after its throw.
        Assert.Equal(2, next.ID);
        Assert.NotNull(next.GetComponent<Renderer>().material);
        Run("wait 4");
        Assert.False(held);
    }

    [Fact]
    public void AHitScoresTalksAndSparklesABodyHitFailsOnceAndAFloorLandingFails()
    {
        Play();
        var leader = Find<LeaderBrain>();
        Marble first = Find<Marble>();
        Throw(1450);
        Run("wait 1");
        Assert.Equal(1, Count("sound: Leader Success"));
        Assert.False(first);
        Assert.True(leader.speech.GetBool("Talking"));
        Assert.Equal(1, leader.twitter.particleCount);
        Assert.Contains("[Score] Score: 1", Said());
        Run("wait 2");
        Assert.False(leader.speech.GetBool("Talking"));

        // A shorter swipe strikes the body: the leader fails once and talks.
        Throw(1250);
        Run("wait 1");
        Assert.Equal(1, Count("sound: Leader Fail"));
        Assert.True(leader.speech.GetBool("Talking"));
        // The body leaves the resting marble and comes back: no second fail.
        leader.transform.position += new Vector3(0, 0, 0.05f);
        Run("wait 0.03");
        leader.transform.position -= new Vector3(0, 0, 0.05f);
        Run("wait 0.1");
        Assert.Equal(1, Count("sound: Leader Fail"));

        Run("wait 2");
        // A floor landing fails without making the leader talk.
        Throw(1000);
        Run("wait 1");
        Assert.Equal(2, Count("sound: Leader Fail"));
        Assert.False(leader.speech.GetBool("Talking"));
        Run("move 0 0.03 2.1");
        Run("wait 0.1");
        Assert.Equal(2, Count("sound: Leader Fail"));
    }

    [Fact]
    public void HitsInOrderBuildAStreakShownOnEvenStreaks()
    {
        Play();
        Throw(1450);
        Run("wait 1.5");
        Throw(1450);
        Run("wait 1");
        // Each hit adds the current streak: the first hit adds 1 and the second in order adds 2,
        // giving 3.
        Assert.Contains("[Score] Score: 3", Said());
        Assert.Contains("[Streak] 2 Streak", Said());
        var animator = Find<TextMeshProUGUI>().GetComponent<Animator>();
        // The streak animator runs for about a second after an even streak is shown.
        Assert.True(animator.enabled);
        Run("wait 1");
        Assert.False(animator.enabled);
    }

    [Fact]
    public void ThePlayAreaIsSizedFromItsRadiusAndTheLeaderGlidesAndSpinsOnIt()
    {
        Load(2);
        Run("wait 0.1");
        Transform area = Find<CircleSpawner>().transform;
        Assert.Equal(1.25f, Named("Play Area Floor").transform.localScale.x, 3);
        // The boundary stands 10 high, and its centre at 5 puts its base on the area's floor.
        Assert.Equal(10, Named("Boundary").transform.localScale.y);
        Assert.Equal(5, Named("Boundary").transform.localPosition.y);
        Run("wait 3.8");
        // The leader appears between 3.9 and 4.2 seconds. It then stays within 0.5 of the centre
        // for 20 seconds while its x position and rotation keep changing.
        Assert.Null(Find<LeaderBrain>());
        Run("wait 0.3");
        Transform leader = Find<LeaderBrain>().transform;
        var seen = Enumerable.Range(0, 40).Select(_ =>
        {
            Run("wait 0.5");
            Assert.True(Vector3.Distance(leader.position, area.position) <= 0.5f);
            return (leader.position.x, leader.rotation.w);
        }).ToList();
        Assert.True(seen.Select(s => s.x).Distinct().Count() > 20);
        Assert.True(seen.Select(s => s.w).Distinct().Count() > 20);
    }

    [Fact]
    public void TheHairOpensAndCloses()
    {
        Play();
        Animator hair = Find<OpenCloseHair>().hair;
        var seen = Enumerable.Range(0, 100).Select(_ =>
        {
            Run("wait 0.2");
            return hair.GetBool("Open");
        }).ToList();
        // Counts changes between neighbouring samples taken over 20 seconds. At least three
        // changes means the hair both opened and closed.
        Assert.True(seen.Zip(seen.Skip(1)).Count(p => p.First != p.Second) >= 3);
    }

    [Fact]
    public void InArAPlayerInsideTheBoundaryIsWarnedAndCannotThrow()
    {
        Load(1);
        Run("wait 0.1", "touch Began 540 1100", "press GameStateManager.PlayButton", "wait 4.5");
        // The area is placed from a touch at 1100. The player then stands 1.4 above its centre,
        // inside the boundary.
        Vector3 inside = Find<CircleSpawner>().transform.position + new Vector3(0, 1.4f, 0);
        Run($"move {inside.x} {inside.y} {inside.z}", "wait 0.1");
        Assert.Contains("[Boundary Warning] Step out of the play area", Said());
        Throw();
        Assert.Equal(0, Count("sound: Throw"));
        Run("move 0 1.4 0", "wait 0.1");
        Assert.Contains("[Boundary Warning] (gone)", Said());
        Throw();
        Assert.Equal(1, Count("sound: Throw"));

        // Play clears the output, so the later count of 1 only covers the game without AR, which
        // shows no warning even near the area.
        Play();
        Run("move 0 1.4 1.6", "wait 0.1");
        Assert.DoesNotContain("Boundary Warning", Said());
        Throw();
        Assert.Equal(1, Count("sound: Throw"));
    }

    // A game without AR with one hit, played to its end.
    void PlayToTheEndWithAHit()
    {
        Play();
        // Creating the key lets the end of the game save the streak, since the Theory shows the
        // streak is only saved when its key already exists.
        PlayerPrefs.SetInt("Streak", 0);
        Throw(1450);
        // Sixty more seconds run the game timer down to zero.
        Run("wait 60");
    }

    [Fact]
    public void AtZeroTheGameStopsOntoTheScoreScreenAndSavesTheBests()
    {
        PlayToTheEndWithAHit();
        Assert.Contains("sound stopped: Music", Said());
        Assert.False(Find<MarbleLauncher>().enabled);
        Assert.Contains("[Your Score] 1", Said());
        Assert.Contains("[Best Score] 1", Said());
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal(1, PlayerPrefs.GetInt("Streak"));
    }

    [Fact]
    public void BackInTheMenuTheNewBestsShow()
    {
        PlayToTheEndWithAHit();
        Run("press ScoreScreen.ReturnToMenu", "wait 0.1");
        Assert.Equal(0, Engine.scene);
        Assert.Contains("[High Score] 1", Said());
        Assert.Contains("[Best Streak] 1", Said());
    }

    [Fact]
    public void WithoutArTheCameraFollowsTheGyroscopeIfThereIsOne()
    {
        var forward = new Vector3(0, 0, 1);
        Load(2);
        Run("gyro 90 0 0", "wait 0.1");
        Assert.Equal(1, (Camera.main.transform.rotation * forward).z, 3);
        Run("gyro 55 0 0", "wait 0.1");
        Assert.Equal(-0.574f, (Camera.main.transform.rotation * forward).y, 3);
        // Device support is static and survives Load. The finally restores it and leaves a known
        // gyro reading for whichever test runs next.
        SystemInfo.supportsGyroscope = false;
        try
        {
            Load(2);
            Run("gyro 90 0 0", "wait 0.1");
            // With no gyroscope the camera ignores the 90 reading and keeps the view the 55
            // reading gave.
            Assert.Equal(-0.574f, (Camera.main.transform.rotation * forward).y, 3);
        }
        finally
        {
            SystemInfo.supportsGyroscope = true;
            Run("gyro 55 0 0");
        }
    }

    [Fact]
    public void PlayOnceRemovesItsObjectAfterItsDelay()
    {
        Load(2);
        // The sparkles exist at 9.9 seconds and are gone by 10.2 seconds.
        Run("wait 9.9");
        Assert.NotNull(Named("Start Sparkles"));
        Run("wait 0.3");
        Assert.Null(Named("Start Sparkles"));
    }

    [Fact]
    public void AStreakGrowsOnlyWithIdsInOrderAndTheBestIsKept()
    {
        Play();
        var score = Find<Score>();
        score.AddToScore(1);
        score.AddToScore(2);
        score.AddToScore(3);
        Run("wait 0.03");
        // Streaks 1, 2 and 3 add 1 + 2 + 3 = 6, and only the even streak of 2 is shown.
        Assert.Equal(6, score.GetScore());
        Assert.Contains("[Streak] 2 Streak", Said());
        Assert.DoesNotContain("3 Streak", Said());
        // ID 4 is skipped, so the streak restarts at 1: the score becomes 7 and the best streak
        // stays 3.
        score.AddToScore(5);
        Assert.Equal(7, score.GetScore());
        Assert.Equal(1, score.scoreStreak);
        Assert.Equal(3, score.GetStreak());
    }

    [Theory]
    [InlineData(5, 3, 5, 3)]
    [InlineData(2, 1, 3, 2)]
    [InlineData(2, null, 3, null)]
    public void BestsAreSavedOnlyWhenBeatenAndTheStreakOnlyWhenItsKeyExists(int high, int? streak, int savedHigh, int? savedStreak)
    {
        // IDs 1 then 2 score 3 with a streak of 2. So a high of 5 and a streak of 3 are kept, a
        // high of 2 and a streak of 1 become 3 and 2, and an absent streak key stays absent.
        Play();
        PlayerPrefs.SetInt("HighScore", high);
        if (streak.HasValue) PlayerPrefs.SetInt("Streak", streak.Value);
        Find<Score>().AddToScore(1);
        Find<Score>().AddToScore(2);
        Find<GameStateManager>().EndGame();
        Run("wait 0.03");
        Assert.Equal(savedHigh, PlayerPrefs.GetInt("HighScore"));
        Assert.Contains($"[Best Score] {savedHigh}", Said());
        Assert.Equal(savedStreak.HasValue, PlayerPrefs.HasKey("Streak"));
        Assert.Equal(savedStreak ?? 0, PlayerPrefs.GetInt("Streak"));
    }

    [Fact]
    public void TouchesAreIgnoredWhileReloading()
    {
        Play();
        Throw(1700);
        // A second swipe straight away, and another after 0.5 seconds, hit no held marble and are
        // ignored. By 0.9 seconds the reload has finished.
        Throw(1700);
        Run("wait 0.5");
        Throw(1700);
        Assert.Equal(1, Count("sound: Throw"));
        Run("wait 0.4");
        Throw(1700);
        Assert.Equal(2, Count("sound: Throw"));
    }

    [Fact]
    public void TheRandomTimerPausesAndRestarts()
    {
        Load(2);
        Run("wait 0.1");
        var timer = Find<RandomRangeTimer>();
        timer.TimeRemaining = 0.05f;
        // Loop is called directly with no frames in between. While paused it returns false and
        // leaves the remaining time at 0.05.
        timer.PauseTimer();
        Assert.False(timer.Loop());
        Assert.Equal(0.05f, timer.TimeRemaining);
        timer.StartTimer();
        Assert.False(timer.Loop());
        // After the restart the second Loop reports expiry and draws a new time within MinimumTime
        // to MaximumTime.
        Assert.True(timer.Loop());
        Assert.InRange(timer.TimeRemaining, timer.MinimumTime, timer.MaximumTime);
    }
}
