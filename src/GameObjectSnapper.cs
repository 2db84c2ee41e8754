/*
 * When a collider tagged rear_wheel stops touching this object, bursts particles, plays snapSound
 * and hides snappingGameObject.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class GameObjectSnapper : MonoBehaviour
{
    public AudioClip snapSound;
    public GameObject snappingGameObject;
    public ParticleSystem emitter;

    void Start()
    {
        // Replaces any inspector value with the scene object named snap_emitter.
        emitter = GameObject.Find("snap_emitter").GetComponent<ParticleSystem>();
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        if (collisionInfo.transform.tag == "rear_wheel")
        {
            if (emitter != null)
            {
                emitter.transform.position = snappingGameObject.transform.position;
                emitter.Emit(70);
            }
            // Disabling the collider keeps a later exit from firing the effect again.
            GetComponent<Collider>().enabled = false;
            GetComponent<AudioSource>().PlayOneShot(snapSound);
            snappingGameObject.SetActive(false);
        }
    }
}
