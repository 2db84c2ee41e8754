/*
 * Drives the game through the host's text commands and checks what the player sees and what gets
 * saved. The constructor gives each test a fresh session: it clears saved prefs and static
 * counters, then starts the host. Tests feed command lines through Do and read state back by
 * looking objects up by path. Because that state is static and shared, the assembly turns off
 * parallel test runs. Game, Bike and Score are properties rather than fields, so each use looks
 * the object up again after a scene load rebuilds it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test a job, then the rules they rest on.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Path prefix for objects under the spawned level.
    /// </summary>
    private const string Level = "Level1(Clone)/";
    /// <summary>
    /// Coin is finished with a digit, so Coin + 1 touches the bike to coin1.
    /// </summary>
    private const string Coin = "touch Bike(Clone) Level1(Clone)/coins/coin";
    private const string Pass = "touch Bike(Clone) Level1(Clone)/checkpoints/Checkpoint";
    private const string Finish = "touch Bike(Clone) Level1(Clone)/checkpoints/finish/finish trigger";
    /// <summary>
    /// Crash touches the bike's body trigger to the ground.
    /// </summary>
    private const string Crash = "touch Bike(Clone)/body/body_trigger Level1(Clone)/ground";

    public GameTests()
    {
        // xUnit builds a new instance for every test, so this reset runs before each one. Without
        // it, money, the crash count, input axes or a changed time scale from one test would carry
        // into the next.
        PlayerPrefs.DeleteAll();
        LevelSelector.SELECTED_LEVEL = 0;
        GameController.CRASH_COUNT = 0;
        Input.axes.Clear();
        Time.timeScale = 1;
        Host.Start(false);
    }

    private static GameController Game => GameObject.Find("GameController").GetComponent<GameController>();
    private static Transform Bike => GameObject.Find("Bike(Clone)").transform;
    private static Score Score => GameController.score;

    /// <summary>
    /// Runs the commands in order; any non-empty reply from Host.Do fails the test at that command.
    /// </summary>
    private static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Assert.Equal("", Host.Do(line));
    }

    [Fact]
    public void StartSpawnsLevelBikeAndMarkers()
    {
        Assert.Equal("3", Game.lblLivesCount.text);
        Assert.Equal("L1", Game.levelLabel.text);
        Assert.False(Game.dialogLoading.activeSelf);
        Assert.Equal(new Vector3(0, 1, 0), Bike.position);
        Assert.Equal(80, GameObject.Find(Level + "coins/coin1").GetComponent<CoinRotator>().coinIndicator.transform.localPosition.x);
    }

    [Fact]
    public void ThrottleRidesAndJumpLifts()
    {
        // One second at full throttle, then a jump and another second, leaves the bike near x 40
        // and y 6, compared to whole units.
        Do("axis Vertical 1", "run 1", "send GameController OnJumpClicked", "run 1");
        Assert.Equal(40, Bike.position.x, 0);
        Assert.Equal(6, Bike.position.y, 0);
    }

    [Fact]
    public void TimerAndSliderFollowTheRun()
    {
        // 61 seconds shows as 01:01, and the slider follows the body's x divided by 200, to three
        // decimals.
        Do("run 60", "axis Vertical 1", "run 1");
        Assert.Equal("01:01", Game.lblLevelTime.text);
        Assert.Equal(Bike.FindChild("body").position.x / 200, GameObject.Find("Canvas/progress").GetComponent<Slider>().value, 3);
    }

    [Fact]
    public void CoinIsPickedAndCounted()
    {
        GameObject coin = GameObject.Find(Level + "coins/coin1");
        Do(Coin + 1);
        Assert.False(coin.activeSelf);
        Assert.False(coin.GetComponent<CoinRotator>().coinIndicator.activeSelf);
        Assert.Equal(1, Score.collectedStarsCount);
    }

    [Fact]
    public void FullTurnsCountBackAndFrontFlips()
    {
        // 2.2 seconds leaning left gives one back flip; 2.4 seconds leaning right then adds one
        // front flip.
        Do("axis Horizontal -1", "run 2.2");
        Assert.Equal((1, 0), (Score.backFlipsCount, Score.frontFlipsCount));
        Do("axis Horizontal 1", "run 2.4");
        Assert.Equal((1, 1), (Score.backFlipsCount, Score.frontFlipsCount));
    }

    [Fact]
    public void CheckpointRecordsPositionAndScoreCopy()
    {
        Do(Coin + 1, Pass);
        // The saved score is a separate object, so later pickups leave it unchanged.
        Assert.Equal(100, Checkpoint.GetLastPosition().x);
        Assert.Equal(1, Checkpoint.scoreAtLastPoint.collectedStarsCount);
        Assert.NotSame(Score, Checkpoint.scoreAtLastPoint);
    }

    [Fact]
    public void CrashRespawnsOnceAtCheckpointWithItsScore()
    {
        // The second Crash must not cost another life. No life is lost by 2.9 seconds, but one is
        // by 3.1. Respawning restores the checkpoint's one-star score, so coin1 stays gone and
        // coin2 comes back.
        Do(Coin + 1, Pass, Coin + 2, Crash, Crash, "run 2.9");
        Assert.Equal("3", Game.lblLivesCount.text);
        Do("run 0.2");
        Assert.Equal("2", Game.lblLivesCount.text);
        Assert.Equal(new Vector3(100, 1, 0), Bike.position);
        Assert.Equal(1, Score.collectedStarsCount);
        Assert.Null(GameObject.Find(Level + "coins/coin1"));
        Assert.NotNull(GameObject.Find(Level + "coins/coin2"));
    }

    [Fact]
    public void FourthCrashFailsAndPaidContinueCostsMoreEachTime()
    {
        // Four crashes, each followed by 3.1 seconds, use up three lives. The first continue costs
        // 100, leaving 150 and 0 lives. The second asks 200, more than 150, so the money stays.
        PrefsHelper.AddMoney(250);
        for (int i = 0; i < 4; i++)
            Do(Crash, "run 3.1");
        Assert.True(Game.dialogLevelFailed.activeSelf);
        Assert.Equal(("250", "($100)"), (Game.lblCurrentMoney.text, Game.lblContinueAtCost.text));
        Do("send GameController OnContinueFromCheckpointClicked", "run 0.1");
        Assert.Equal(150, PrefsHelper.GetMoney());
        Assert.False(Game.dialogLevelFailed.activeSelf);
        Assert.Equal("0", Game.lblLivesCount.text);
        Do(Crash, "run 3.1", "send GameController OnContinueFromCheckpointClicked");
        Assert.Equal("($200)", Game.lblContinueAtCost.text);
        Assert.Equal("Ups! Not enough money to do this!", Game.dialogLblMessage.text);
        Assert.Equal(150, PrefsHelper.GetMoney());
    }

    [Fact]
    public void FinishShowsResultsAndSaves()
    {
        // Results appear between 1.9 and 2.1 seconds after Finish. Money starts at 0 after
        // DeleteAll, so all 450 is paid in; a best time of 1 second, one star and level 1 unlocked
        // are saved.
        Do("run 1", Coin + 1, Finish, "run 1.9");
        Assert.False(Game.dialogLevelCompleted.activeSelf);
        Do("run 0.2");
        Assert.True(Game.dialogLevelCompleted.activeSelf && Game.highscoreMark.activeSelf);
        Assert.Equal("TOTAL: $450", Game.lblTotalScore.text);
        Assert.Equal(450, PrefsHelper.GetMoney());
        Assert.Equal(1, PrefsHelper.GetLevelTime(0));
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("level_stars_0"), PlayerPrefs.GetInt("level_unlocked_1")));
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        // The paused second is not added to the timer.
        Do("run 1", "send GameController OnPauseClicked", "run 1");
        Assert.True(Game.dialogLevelPaused.activeSelf);
        Assert.Equal("00:01", Game.lblLevelTime.text);
        Do("send GameController OnResumeClicked", "run 1");
        Assert.Equal("00:02", Game.lblLevelTime.text);
    }

    [Fact]
    public void RestartNextLevelAndMenu()
    {
        // Each action needs a short run before its effect shows. Restart clears the crash count
        // and lives, Next goes from L1 to L2, and Menu loads the Menu scene.
        Do(Crash, "run 3.1", "send GameController OnRestartClicked", "run 0.02");
        Assert.Equal(0, GameController.CRASH_COUNT);
        Assert.Equal("3", Game.lblLivesCount.text);
        Do("send GameController OnNextLevelClicked", "run 0.02");
        Assert.Equal("L2", Game.levelLabel.text);
        Assert.NotNull(GameObject.Find("Level2(Clone)"));
        Do("send GameController OnMenuClicked", "run 0.02");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CameraFollowsTheRespawnedBike()
    {
        // The bike respawns at the checkpoint at x 100, and after 5 seconds the camera is within 2
        // units of it.
        Do(Pass, Crash, "run 5");
        Assert.InRange(Camera.main.transform.position.x, 98, 102);
    }

    [Fact]
    public void CoinsSpin()
    {
        // One second of spin turns the coin to 60 degrees about y.
        Do("run 1");
        Assert.Equal(60, GameObject.Find(Level + "coins/coin1").transform.eulerAngles.y, 1);
    }

    [Fact]
    public void RearWheelSnapsThePlank()
    {
        GameObject plank = GameObject.Find(Level + "plank");
        // The plank needs 0.1 seconds before the rear wheel leaves it. It is then hidden with its
        // collider off, and 70 particles are emitted from its position.
        Do("run 0.1", "leave " + Level + "plank Bike(Clone)/rear_wheel");
        Assert.False(plank.activeSelf || plank.GetComponent<Collider>().enabled);
        ParticleSystem emitter = GameObject.Find("snap_emitter").GetComponent<ParticleSystem>();
        Assert.Equal((70, plank.transform.position), (emitter.particleCount, emitter.transform.position));
    }

    [Fact]
    public void AnimationEventsHideTheMessage()
    {
        GameObject message = Game.dialogLblMessage.gameObject;
        message.SetActive(true);
        message.SendMessage("StopAnimation");
        message.SendMessage("Deactivate");
        Assert.False(message.activeSelf);
    }

    [Fact]
    public void FastOvertakeCountsOnce()
    {
        // Three seconds at full throttle count a single overtake.
        Do("axis Vertical 1", "run 3");
        Assert.Equal(1, Score.overtakesCount);
    }

    [Fact]
    public void SlowerFinishKeepsTheBestTime()
    {
        // The stored best time is 1 second, so the slower finish keeps it and shows no highscore
        // mark.
        PrefsHelper.SetLevelTime(0, 1);
        Do("run 1.5", Finish, "run 2.1");
        Assert.Equal(1, PrefsHelper.GetLevelTime(0));
        Assert.False(Game.highscoreMark.activeSelf);
    }

    [Fact]
    public void NextLevelAfterTheLastLoadsTheMenu()
    {
        // With the selected level index at 35, Next loads the Menu scene.
        LevelSelector.SELECTED_LEVEL = 35;
        Do("send GameController OnNextLevelClicked", "run 0.02");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RespawnWithoutCheckpointStartsOverFresh()
    {
        // Throttle is released before waiting so the respawned bike stays at x 0. With no
        // checkpoint, the score and coin1 reset.
        Do("axis Vertical 1", Coin + 1, "run 1", Crash, "axis Vertical 0", "run 3.1");
        Assert.Equal(0, Bike.position.x);
        Assert.Equal(0, Score.collectedStarsCount);
        Assert.NotNull(GameObject.Find(Level + "coins/coin1"));
    }

    [Fact]
    public void MobileRidesOnTheOnScreenControlsOnly()
    {
        // Restarts the host in mobile mode: the keyboard axis leaves the bike at x 0, while
        // SetThrottle and SetLean move and tilt it.
        Host.Start(true);
        Do("axis Vertical 1", "run 1");
        Assert.Equal(0, Bike.position.x);
        Do("send GameController SetThrottle 1", "send GameController SetLean -1", "run 1");
        Assert.True(Bike.position.x > 0 && Bike.eulerAngles.z > 0);
    }
}
