/*
 * Maps level x positions onto a UI progress bar. Init finds the spawned level's coins, its single
 * checkpoint, the start and the finish by path under GameController.CURRENT_LEVEL_NAME, tags them,
 * and places one indicator per coin and checkpoint along handleSlideArea. Update sets the slider
 * to the player's progress each frame, and ResetToLastCheckpoint restores coins after a respawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIndicatorsController : MonoBehaviour
{
    public RectTransform handleSlideArea;

    //Level info
    public Transform levelStartPoint;
    public Transform levelEndPoint;
    public Transform player;
    public Transform[] coins;
    public Transform[] checkpoints;

    //Prefabs
    public RectTransform coinIndicatorPrefab;
    public RectTransform checkpointIndicatorPrefab;

    //Progress slider
    public Slider playerProgress;

    private RectTransform[] coinIndicators;
    private RectTransform[] checkpointIndicators;

    private void InitRefs()
    {
        // The coins are the direct children of "coins", in child order; that order is what
        // ResetToLastCheckpoint relies on.
        coins = GetChildren(GameObject.Find(GameController.CURRENT_LEVEL_NAME + "/coins").transform);
        checkpoints = new[]
        {
            GameObject.Find(GameController.CURRENT_LEVEL_NAME + "/checkpoints/Checkpoint")
                .transform
        };
        
        levelStartPoint = GameObject.Find(GameController.CURRENT_LEVEL_NAME + "/checkpoints/level_start").transform;
        levelEndPoint = GameObject.Find(GameController.CURRENT_LEVEL_NAME + "/checkpoints/finish").transform;
        levelEndPoint.tag = "Finish";
        levelEndPoint.FindChild("finish trigger").tag = "Finish";
    }

    public void Init()
    {
        InitRefs();
        coinIndicators = new RectTransform[coins.Length];
        checkpointIndicators = new RectTransform[checkpoints.Length];

        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].tag = "Coin";
            RectTransform coinIndicator = Instantiate<RectTransform>(coinIndicatorPrefab);
            coinIndicator.SetParent(handleSlideArea, false);
            coins[i].GetComponent<CoinRotator>().coinIndicator = coinIndicator.gameObject;

            // Start x 0, end 200, coin at 50 and width 400 give ratio 0.25, so 100 is added to the
            // template's local x.
            float x_diff = coins[i].position.x - levelStartPoint.position.x;
            float total = levelEndPoint.position.x - levelStartPoint.position.x;
            float ratio = x_diff/total;
            float distance = ratio*handleSlideArea.rect.width;

            Vector3 pos = coinIndicatorPrefab.localPosition;
            pos.x += distance;
            coinIndicator.localPosition = pos;

            coinIndicators[i] = coinIndicator;
        }
        // The templates are hidden after cloning so only the placed indicators show.
        coinIndicatorPrefab.gameObject.SetActive(false);

        for (int i = 0; i < checkpoints.Length; i++)
        {
            checkpoints[i].tag = "Checkpoint";
            
            RectTransform checkpoint = Instantiate<RectTransform>(checkpointIndicatorPrefab);
            checkpoint.SetParent(handleSlideArea, false);

            float x_diff = checkpoints[i].position.x - levelStartPoint.position.x;
            float total = levelEndPoint.position.x - levelStartPoint.position.x;
            float ratio = x_diff/total;
            float distance = ratio*handleSlideArea.rect.width;

            Vector3 pos = checkpointIndicatorPrefab.localPosition;
            pos.x += distance;
            checkpoint.localPosition = pos;
        }
        checkpointIndicatorPrefab.gameObject.SetActive(false);
    }


    void Update()
    {
        // Ratio is 0 at the start and 1 at the finish; the slider clamps values outside its range.
        float x_diff = player.position.x - levelStartPoint.position.x;
        float total = levelEndPoint.position.x - levelStartPoint.position.x;
        float ratio = x_diff/total;
        playerProgress.value = ratio;
    }

    private Transform[] GetChildren(Transform transform)
    {
        Transform[] transforms = new Transform[transform.childCount];
        for (int i = 0; i < transforms.Length; i++)
        {
            transforms[i] = transform.GetChild(i);
        }
        return transforms;
    }

    public void ResetToLastCheckpoint(Score checkpointScore)
    {
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].gameObject.SetActive(true);
            coinIndicators[i].gameObject.SetActive(true);
        }

        // Hides the first N coins in child order, where N is the saved star count: 2 hides
        // coins[0] and coins[1].
        for (int i = 0; i < checkpointScore.collectedStarsCount; i++)
        {
            coins[i].gameObject.SetActive(false);
            coinIndicators[i].gameObject.SetActive(false);
        }
    }
}
