/*
 * Runs one level session. Start spawns the chosen or test level and bike, wires the bike to the
 * UI, camera, progress bar and this controller, then resumes time. Events from the bike and
 * triggers update the shared static score, and Update adds elapsed time to it while IsGameRunning
 * is true. A crash costs a life. After respawnTime the bike either respawns at the last checkpoint
 * or, once lives run out, NativeHandler is called and OnGameBreakCallback shows the failed dialog.
 * Finishing pays money and saves stars, best time and the next unlock.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour, OvertakeListener
{
    /// <summary>
    /// Static, so it outlives scene reloads; LevelIndicatorsController builds its Find paths from
    /// this name, so it must be set before that component's Init.
    /// </summary>
    public static string CURRENT_LEVEL_NAME = null;
    /// <summary>
    /// Static across reloads; only OnRestartClicked and OnNextLevelClicked reset it to 0, which
    /// decides whether Start and OnMenuClicked go through NativeHandler.
    /// </summary>
    public static int CRASH_COUNT = 0;

    public bool isTesting = false;
    public int testBikeIndex = 0;
    public int testLevelIndex = 0;

    public bool isTestingDirectly = false;
    public GameObject levelPrefab;

    public float respawnTime = 3.0f;

    public bool IsMobile;
    public bool IsMobileTest;

    public int totalLives = 3;

    public GameObject[] motoPrefabs;
    public GameObject[] levelPrefabs;
    public Motorcycle_Controller motorcycleController;

    //UI dialogs
    public GameObject dialogLevelCompleted;
    public GameObject dialogLevelFailed;
    public GameObject dialogLevelPaused;
    public GameObject dialogAdPaused;
    public GameObject highscoreMark;

    //Labels
    public Text dialogLblMessage;
    public Text lblLivesCount;
    public Text lblStarsScore;
    public Text lblFrontFlipsScore;
    public Text lblBackFlipsScore;
    public Text lblLevelFinishedScore;
    public Text lblTotalScore;
    public Text lblCurrentMoney;
    public Text lblContinueAtCost;
    public Text lblLevelTime;
    public Text lblLevelFinishedTime;

    private MotorbikeUIController motorcycleUIController;
    private LevelIndicatorsController levelIndicatorsController;

    private BodyTrigger playerBodyTrigger;

    private bool IsGameOver = false;

    private int livesCount = 3;
    private int totalScore = 0;

    public int starCollectBonus = 250;
    public int frontFlipBonus = 300;
    public int backFlipBonus = 200;
    public int levelCompletedBonus = 200;

    /// <summary>
    /// Start and every respawn replace this instance; the counters and time below all write to the
    /// current one.
    /// </summary>
    public static Score score;

    private int selectedBikeIndex;

    public int checkpointContinueStartCost = 100;
    /// <summary>
    /// Starts at checkpointContinueStartCost and grows by 100 per paid continue: 100, 200, 300 with
    /// the default.
    /// </summary>
    private int continueCost;

    private bool IsLevelFailed = false;
    private bool IsGameRunning = false;

    public GameObject level;
    public Text levelLabel;

    public GameObject dialogLoading;

    // Use this for initialization
    void Awake()
    {
        // Cached in Awake so they are ready when Start calls InitMotorcycle.
        motorcycleUIController = transform.GetComponent<MotorbikeUIController>();
        levelIndicatorsController = transform.GetComponent<LevelIndicatorsController>();
    }

    void Start()
    {
        // Time.timeScale is global and survives scene loads, so a reload after PauseGame would
        // otherwise start frozen.
        Time.timeScale = 1;
        NativeHandler.EnableTestMode(gameObject);

        livesCount = totalLives;
        lblLivesCount.text = "" + livesCount;

        continueCost = checkpointContinueStartCost;

        score = new Score();


        if (isTesting)
        {
            LevelSelector.SELECTED_LEVEL = testLevelIndex;
        }

        if (isTestingDirectly)
        {
            // Not instantiated: the given object is used as is, and its name drives the Find
            // paths.
            level = this.levelPrefab;
            CURRENT_LEVEL_NAME = level.name;
        }
        else
        {
            level =
                Instantiate(levelPrefabs[LevelSelector.SELECTED_LEVEL],
                    levelPrefabs[LevelSelector.SELECTED_LEVEL].transform.position,
                    Quaternion.identity) as GameObject;

            // An instantiated copy's name carries Unity's "(Clone)" suffix, and that full name is
            // what gets stored.
            CURRENT_LEVEL_NAME = level.name;
        }


        // One-based label: index 0 shows "L1".
        levelLabel.text = "L" + (LevelSelector.SELECTED_LEVEL + 1);

        selectedBikeIndex = PrefsHelper.getCurrentBike();


        if (isTesting)
        {
            selectedBikeIndex = testBikeIndex;
        }

        GameObject clone =
            Instantiate(motoPrefabs[selectedBikeIndex], motoPrefabs[selectedBikeIndex].transform.position,
                Quaternion.identity) as GameObject;

        motorcycleController = clone.transform.
            GetComponent<Motorcycle_Controller>();
        InitMotorcycle();

        // Init runs after CURRENT_LEVEL_NAME is set and InitMotorcycle has assigned player, which
        // that component's Update reads.
        transform.GetComponent<LevelIndicatorsController>().enabled = true;
        transform.GetComponent<LevelIndicatorsController>().Init();

        ResumeGame();

        // With no crashes yet, the loading dialog stays up until OnGameEnterCallback runs;
        // otherwise the callback runs at once.
        if (CRASH_COUNT == 0)
        {
            dialogLoading.SetActive(true);
            NativeHandler.OnGameEnter();
        }
        else
        {
            OnGameEnterCallback();
        }
    }

    public void OnGameEnterCallback()
    {
        dialogLoading.SetActive(false);
        ResumeGame();
    }

    private void InitMotorcycle()
    {
        // Runs for the first bike and for every respawned clone, since each new instance needs the
        // same links; the bike prefab must have "body" and "body/body_trigger" children.
        motorcycleController.forMobile = IsMobile;
        motorcycleController.SetGameController(this);
        motorcycleController.motorUIController = this.motorcycleUIController;

        levelIndicatorsController.player = motorcycleController.transform.FindChild("body");

        playerBodyTrigger = motorcycleController.transform.FindChild("body/body_trigger").GetComponent<BodyTrigger>();
        playerBodyTrigger.gameController = this;

        Camera.main.GetComponent<SmoothFollow>().target = motorcycleController.COM();
        motorcycleController.GetComponent<Overtaker>().overtakeListener = this;
    }


    public void OnPlayerCrashed()
    {
        // Clearing IsGameRunning freezes the level timer during the respawn wait.
        IsGameRunning = false;
        IsGameOver = true;
        StartCoroutine(RestartAtCheckPoint());
    }

    private IEnumerator RestartAtCheckPoint()
    {
        // The life is taken before waiting: with totalLives 3, crashes leave 2, 1, 0, and the
        // fourth gives -1, which ends the run.
        livesCount--;

        // WaitForSeconds counts scaled time, so it would stall while timeScale is 0.
        yield return new WaitForSeconds(respawnTime);

        CRASH_COUNT++;

        if (livesCount < 0)
        {
            dialogLoading.SetActive(true);
            NativeHandler.OnGameBreak();
        }
        else
        {
            ResetFromLastCheckpoint(false);
        }
    }

    public void OnGameBreakCallback()
    {
        dialogLoading.SetActive(false);
        PauseGame();
        ShowLevelFailedMenu();
    }

    private void ResetFromLastCheckpoint(bool bonusLife)
    {
        // bonusLife lets a paid continue respawn even below zero lives; the label then shows 0.
        if (livesCount < 0 && !bonusLife)
        {
            IsLevelFailed = true;
            dialogLoading.SetActive(true);
            NativeHandler.OnGameBreak();
            return;
        }
        IsLevelFailed = false;
        lblLivesCount.text = livesCount < 0 ? "" + 0 : "" + livesCount;
        Destroy(motorcycleController.gameObject);

        Vector3 lastLevelPointPosition;

        // A zero position counts as no checkpoint reached, so the bike respawns at the start with
        // a fresh score; otherwise it takes GetACopy of the score saved at the checkpoint.
        if (Checkpoint.GetLastPosition() == Vector3.zero)
        {
            lastLevelPointPosition = motoPrefabs[selectedBikeIndex].transform.position;
            score = Score.CreateInstance();
        }
        else
        {
            lastLevelPointPosition = Checkpoint.GetLastPosition();
            score = Checkpoint.scoreAtLastPoint.GetACopy();
        }

        // Coin visibility is rebuilt from the restored star count.
        levelIndicatorsController.ResetToLastCheckpoint(score);

        // Only x comes from the checkpoint. Checkpoint (120, 8, 0) with the prefab at (0, 2, 0)
        // gives (120, 2, 0).
        Vector3 resetPosition = motoPrefabs[selectedBikeIndex].transform.position;
        resetPosition.x = lastLevelPointPosition.x;

        GameObject clone = Instantiate(motoPrefabs[selectedBikeIndex], resetPosition, Quaternion.identity) as GameObject;
        motorcycleController.gameObject.SetActive(false);
        Destroy(motorcycleController);
        motorcycleController = clone.transform.GetComponent<Motorcycle_Controller>();
        InitMotorcycle();
        ResumeGame();
    }

    private void ShowLevelFailedMenu()
    {
        lblCurrentMoney.text = "" + PrefsHelper.GetMoney();

        lblContinueAtCost.text = "($" + continueCost + ")";
        dialogLevelFailed.SetActive(true);
    }

    private void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    public void OnJumpClicked()
    {
        motorcycleController.Jump();
    }

    public void StarCollected()
    {
        score.collectedStarsCount++;
    }

    public void FrontFlipDone()
    {
        score.frontFlipsCount++;
    }

    public void BackFlipDone()
    {
        score.backFlipsCount++;
    }

    /// <summary>
    /// The speed argument is unused; each overtake adds one.
    /// </summary>
    public void OnOvertakeDone(float speed)
    {
        score.overtakesCount++;
    }

    private void PauseGame()
    {
        // Pause and Resume are called on the Motorcycle_Controller class, not on the current bike
        // instance.
        Motorcycle_Controller.Pause();
        Time.timeScale = 0;
        IsGameRunning = false;
    }

    private void ResumeGame()
    {
        Time.timeScale = 1;
        Motorcycle_Controller.Resume();
        IsGameRunning = true;
    }

    public void LevelCompleted()
    {
        lblStarsScore.text = "" + score.collectedStarsCount + "/3 x $" + starCollectBonus;
        lblFrontFlipsScore.text = "" + score.frontFlipsCount + " x $" + frontFlipBonus;
        lblBackFlipsScore.text = "" + score.backFlipsCount + " x $" + backFlipBonus;
        lblLevelFinishedScore.text = "$" + levelCompletedBonus;
        lblLevelFinishedTime.text = "" + MessageFormatter.FormatLevelTime((int) score.time);

        // With defaults, 2 stars, 1 front flip and 0 back flips give 500 + 300 + 0 + 200 = 1000.
        totalScore = (score.collectedStarsCount*starCollectBonus) +
                     (score.frontFlipsCount*frontFlipBonus) +
                     (score.backFlipsCount*backFlipBonus) +
                     levelCompletedBonus;

        PrefsHelper.AddMoney(totalScore);
        PrefsHelper.SetLevelStars(LevelSelector.SELECTED_LEVEL, score.collectedStarsCount);

        lblTotalScore.text = "TOTAL: $" + totalScore;

        var levelTime = PrefsHelper.GetLevelTime(LevelSelector.SELECTED_LEVEL);

        // A negative stored time means no record. A faster run is saved, cast down to whole
        // seconds.
        if (levelTime < 0 || score.time < levelTime)
        {
            highscoreMark.SetActive(true);
            PrefsHelper.SetLevelTime(LevelSelector.SELECTED_LEVEL, (int) score.time);
        }

        // Unlocks the next index, then Save runs once after all the writes above.
        PrefsHelper.UnlockLevel(LevelSelector.SELECTED_LEVEL + 1);
        PrefsHelper.Save();

        dialogLevelCompleted.SetActive(true);
    }

    public void OnLevelCompleted()
    {
        // The level timer stops at the finish line, not after the wait below.
        IsGameRunning = false;
        motorcycleController.PlayCrowdCheering();
        StartCoroutine(DisplayLevelCompletedMenu());
    }

    IEnumerator DisplayLevelCompletedMenu()
    {
        // Gives two seconds before the results dialog appears.
        yield return new WaitForSeconds(2.0f);
        IsGameRunning = false;
        LevelCompleted();
    }

    public void OnPauseClicked()
    {
        dialogLevelPaused.SetActive(true);
        PauseGame();
    }

    public void OnResumeClicked()
    {
        dialogLevelPaused.SetActive(false);
        ResumeGame();
    }

    public void OnMenuClicked()
    {
        // CRASH_COUNT values 1, 4, 7 and so on go straight to scene 0; others, such as 0 or 2,
        // call NativeHandler.OnGameExit.
        if (CRASH_COUNT%3 != 1)
        {
            NativeHandler.OnGameExit();
        }
        else
        {
            OnGameExitCallback();
        }
    }

    public void OnRestartClicked()
    {
        // Resetting makes the reloaded scene's Start take the CRASH_COUNT == 0 path.
        CRASH_COUNT = 0;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }

    public void OnContinueFromCheckpointClicked()
    {
        int money = PrefsHelper.GetMoney();

        // On too little money the dialog stays open and the cost is unchanged.
        if (money < continueCost)
        {
            dialogLblMessage.text = "Ups! Not enough money to do this!";
            dialogLblMessage.gameObject.SetActive(true);
            return;
        }

        PrefsHelper.DeductMoney(continueCost);
        lblLivesCount.text = "" + 0;
        continueCost += 100;
        // Restores time before respawning; ResetFromLastCheckpoint also calls ResumeGame.
        Time.timeScale = 1;
        dialogLevelFailed.SetActive(false);
        ResetFromLastCheckpoint(true);
    }

    public void OnNextLevelClicked()
    {
        // At index 35 this loads scene 0 instead of advancing.
        if (LevelSelector.SELECTED_LEVEL == 35)
        {
            SceneManager.LoadScene(0);
            return;
        }
        LevelSelector.SELECTED_LEVEL++;
        CRASH_COUNT = 0;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
    }


    void Update()
    {
        if (IsGameRunning)
        {
            MeasureTime();
        }
    }

    void MeasureTime()
    {
        // Adds scaled frame time; the label shows whole seconds, so 61.9 is passed as 61.
        score.time += Time.deltaTime;
        lblLevelTime.text = MessageFormatter.FormatLevelTime((int) score.time);
    }


    // ========================================= CALLBACKS ==================================== //

    public void OnGameExitCallback()
    {
        // Leaves to build index 0.
        SceneManager.LoadScene(0);
    }
}
