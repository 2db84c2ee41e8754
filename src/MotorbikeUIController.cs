using UnityEngine;

/// <summary>
/// The on-screen controls: the buttons set throttle and lean, which the bike reads on mobile.
/// </summary>
public class MotorbikeUIController : MonoBehaviour
{
    public float throttle;
    public float lean;

    public void SetThrottle(float value)
    {
        throttle = value;
    }

    public void SetLean(float value)
    {
        lean = value;
    }
}
