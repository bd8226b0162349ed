/*
 * Tilts the camera with the device accelerometer, easing each frame toward a pitch and yaw offset
 * from the angles it had at start.
 */
using UnityEngine;

public class CamSensor : MonoBehaviour{
    private Transform camTransform;
    private Vector3 defAngle;
    
    void Start () {
        camTransform = transform;
        defAngle = camTransform.eulerAngles;
        // This minus 3 cancels the plus 3 in Update, so zero tilt maps back to the starting pitch.
        defAngle.x -= 3;
    }
    
    void Update () {
        // Example: acceleration y of -1 adds 7 degrees of pitch, and acceleration x of 1 adds 20
        // degrees of yaw.
        Vector3 mixAngle = new Vector3((defAngle.x + Input.acceleration.y * -7 + 3), (defAngle.y + Input.acceleration.x * 20), defAngle.z);
        Quaternion tmpAngle = new Quaternion();
        tmpAngle.eulerAngles = mixAngle;
        // The blend factor is deltaTime times 10, about 0.17 per frame at 60 fps.
        camTransform.localRotation = Quaternion.Lerp(camTransform.localRotation, tmpAngle, Time.deltaTime * 10);
    }
}
