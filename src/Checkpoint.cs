using UnityEngine;

/// <summary>
/// Records where the rider passed the level's checkpoint and the score at that moment.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public static Score scoreAtLastPoint;
    private static Vector3 lastPosition;

    /// <summary>
    /// A new level has no checkpoint reached; statics survive a reload, so this clears it.
    /// </summary>
    void Awake()
    {
        lastPosition = Vector3.zero;
    }

    void OnTriggerEnter(Collider other)
    {
        lastPosition = transform.position;
        scoreAtLastPoint = GameController.score.GetACopy();
    }

    public static Vector3 GetLastPosition()
    {
        return lastPosition;
    }
}
