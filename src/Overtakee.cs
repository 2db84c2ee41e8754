using UnityEngine;

/// <summary>
/// A vehicle the player can overtake; isOvertaken keeps it from counting twice.
/// </summary>
public class Overtakee : MonoBehaviour
{
    public bool isOvertaken;
}
