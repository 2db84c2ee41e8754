/*
 * Each frame, short rays are cast sideways from the player's centre of mass to find an adjacent
 * vehicle with the configured tag. If the player is faster than the threshold, the listener gets
 * the speed and the vehicle is marked so it counts once. A PlayerVehicle must be on this object,
 * and overtakeListener must be set before a pass is reported.
 */
using UnityEngine;

public class Overtaker : MonoBehaviour {

    [HideInInspector]public OvertakeListener overtakeListener; 

    private PlayerVehicle player;
    public string overtakenVehiclesTag;
    
    public float speedTreshold = 29;
    public float distance = 0.7f;

	// Use this for initialization
	void Start () {
        player = GetComponent<PlayerVehicle>();
    }
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;
        bool isOvertakable = false;
        // The right ray is cast only when the left one misses, so while anything is within
        // distance on the left, a vehicle on the right is not detected.
        if (Physics.Raycast(player.COM().position, Vector3.left, out hit, distance)) {
            isOvertakable = true;
        }
        else if (Physics.Raycast(player.COM().position, Vector3.right, out hit, distance)) {
            isOvertakable = true;
        }

        if (isOvertakable) {
            if (hit.collider.tag == overtakenVehiclesTag) {
                Overtakee overtakee = hit.collider.transform.GetComponent<Overtakee>();
                if (overtakee.isOvertaken) return;
                // The test is strictly greater, so at exactly 29 nothing fires. The vehicle stays
                // unmarked and can still count if the player speeds up while alongside.
                if (player.CurrentSpeed() > speedTreshold) {
                    overtakeListener.OnOvertakeDone(player.CurrentSpeed());
                    overtakee.isOvertaken = true;
                }
            }
        }
    }
}
