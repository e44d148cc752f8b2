/*
 * Rotates the camera from the device gyroscope when one is supported. A new parent object with a
 * fixed rotation, together with rotfix applied to the attitude, maps the gyro's orientation onto
 * the camera.
 */
using UnityEngine;

public class GyroCamera : MonoBehaviour
{
    Gyroscope gyro;
    bool gyroSupported;
    Quaternion rotfix;
    void Start()
    {
        gyroSupported = SystemInfo.supportsGyroscope;
        GameObject camParent = new GameObject("CamParent");
        camParent.transform.position = transform.position;
        transform.parent = camParent.transform;

        if (gyroSupported)
        { 
            gyro = Input.gyro;
            gyro.enabled = true;
            camParent.transform.rotation = Quaternion.Euler(90, 180, 0);
            rotfix = new Quaternion(0, 0, 1, 0);
        }
    }

    void Update()
    {
        if(gyroSupported)
            transform.localRotation = gyro.attitude * rotfix;
    }
}
