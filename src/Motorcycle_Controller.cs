using UnityEngine;

/// <summary>
/// Rides the bike by throttle and lean, counts its flips and reports coins and the finish.
/// </summary>
public class Motorcycle_Controller : PlayerVehicle
{
    public bool forMobile;
    public MotorbikeUIController motorUIController;

    public float enginePower = 20.0f;
    public float leanSpeed = 3.0f;
    public float jumpForce = 5.0f;
    public AudioClip crowdCheering;

    private static bool isPaused = false;

    private GameController gameController;
    private Rigidbody motorBody;
    private float lastAngle;
    private float turnedAngle;

    void Awake()
    {
        motorBody = GetComponent<Rigidbody>();
    }

    public void SetGameController(GameController controller)
    {
        gameController = controller;
    }

    public static void Pause()
    {
        isPaused = true;
    }

    public static void Resume()
    {
        isPaused = false;
    }

    void FixedUpdate()
    {
        if (isPaused)
        {
            return;
        }
        float throttle = forMobile ? motorUIController.throttle : Input.GetAxis("Vertical");
        float lean = forMobile ? motorUIController.lean : Input.GetAxis("Horizontal");
        motorBody.AddForce(Vector3.right * (throttle * enginePower));
        // Leaning forward (positive) turns the nose down, clockwise.
        motorBody.angularVelocity = new Vector3(0, 0, -lean * leanSpeed);
    }

    /// <summary>
    /// Adds up the turn of the z angle: each full anticlockwise turn (nose up) is a back flip, each
    /// full clockwise turn a front flip.
    /// </summary>
    void Update()
    {
        float angle = transform.eulerAngles.z;
        turnedAngle += Mathf.DeltaAngle(lastAngle, angle);
        lastAngle = angle;
        if (turnedAngle >= 360)
        {
            turnedAngle -= 360;
            gameController.BackFlipDone();
        }
        else if (turnedAngle <= -360)
        {
            turnedAngle += 360;
            gameController.FrontFlipDone();
        }
    }

    public void Jump()
    {
        motorBody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
    }

    public void PlayCrowdCheering()
    {
        GetComponent<AudioSource>().PlayOneShot(crowdCheering);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Coin")
        {
            other.GetComponent<CoinRotator>().PickCoin();
            gameController.StarCollected();
        }
        else if (other.tag == "Finish")
        {
            gameController.OnLevelCompleted();
        }
    }

    public override Transform COM()
    {
        return transform.FindChild("body");
    }

    public override float CurrentSpeed()
    {
        return motorBody.velocity.magnitude;
    }
}
