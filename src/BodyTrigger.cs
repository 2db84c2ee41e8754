using UnityEngine;

/// <summary>
/// The rider's body: touching solid ground (a collider that is not a trigger) is a crash,
/// reported once for this bike.
/// </summary>
public class BodyTrigger : MonoBehaviour
{
    public GameController gameController;
    private bool hasCrashed;

    void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger && !hasCrashed)
        {
            hasCrashed = true;
            gameController.OnPlayerCrashed();
        }
    }
}
