using UnityEngine;

/// <summary>
/// A vehicle the player drives, as an Overtaker sees it.
/// </summary>
public abstract class PlayerVehicle : MonoBehaviour
{
    /// <summary>
    /// The centre of mass, where the side rays start.
    /// </summary>
    public abstract Transform COM();

    public abstract float CurrentSpeed();
}
