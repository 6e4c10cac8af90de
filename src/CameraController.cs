/*
 * Each frame, turns CameraRotator about its local Y axis by rotationSpeed degrees while the
 * joystick is pushed left or right. It stops when the rotation's quaternion z component passes
 * limitRight or limitLeft.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
    public NGUIJoystick controller;
    public GameObject CameraRotator;
    public float limitRight;
    public float limitLeft;
    public float rotationSpeed;

    void Update() 
    { 
        if(controller.position.x < 0) 
        {   //rotate RIGHT
            if(CameraRotator.transform.localRotation.z  < limitRight) 
            {
                CameraRotator.transform.Rotate(0, rotationSpeed, 0);
            }
        }

        if(controller.position.x > 0) 
        {   // rotate LEFT
            if(CameraRotator.transform.localRotation.z > limitLeft) 
            {
                CameraRotator.transform.Rotate(0, -rotationSpeed, 0);
            }
        }
    }
}
