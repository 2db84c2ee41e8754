/*
 * Spins the coin about its y axis at speed degrees per second; PickCoin hides the coin and its
 * progress-bar indicator.
 */
using UnityEngine;

public class CoinRotator : MonoBehaviour
{
    public GameObject coinIndicator;
    public float speed = 60.0f;
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, speed * Time.deltaTime, 0);
    }

    public void PickCoin()
    {
        coinIndicator.SetActive(false);
        gameObject.SetActive(false);
    }
}
