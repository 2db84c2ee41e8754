/*
 * Public methods that hide this object or stop its Animator's playback.
 */
using UnityEngine;

public class DeactivateMe : MonoBehaviour
{
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void StopAnimation()
    {
        Animator anim = gameObject.GetComponent<Animator>();
        anim.StopPlayback();
    }
}
