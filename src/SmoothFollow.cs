using UnityEngine;

//Place the script in the Camera-Control group in the component menu
[AddComponentMenu("Camera-Control/Smooth Follow C#")]

public class SmoothFollow : MonoBehaviour
{

    // The target we are following
    public Transform target;
    // The distance in the x-z plane to the target
    public float distance = 10.0f;
    // the height we want the camera to be above the target
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public float xDistanceWhileDriving = 1.2f;

    public float yRotationWhileDriving = 11f;

    // Only called if this component's instance is enabled
    void LateUpdate()
    {
        // Early out if we don't have a target
        if (!target)
            return;
        // Yaw is a fixed angle and the target's rotation is never read, so the camera does not
        // swing when the bike flips.
        float wantedRotationAngle = yRotationWhileDriving;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance meters behind the target
        transform.position = target.position;
        // The offset uses the damped yaw, so the camera eases toward the fixed angle instead of
        // snapping to it.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        // Always look at the target
        transform.LookAt(target);

        // This is applied after LookAt, so the bike sits off-centre in view rather than the camera
        // re-aiming at it.
        transform.position += Vector3.right * xDistanceWhileDriving;
    }
}
