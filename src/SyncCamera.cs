/*
 * Copies projection matrix, clip planes and field of view from the assigned Vuforia camera onto
 * this camera once, 1.5 s after start; the synced flag makes later Sync calls do nothing.
 */
using UnityEngine;
using System.Collections;

public class SyncCamera : MonoBehaviour {

    public Camera vuforiaCamera;
    bool synced = false;

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(1.5f);
        Sync();
	}
    public void Sync()
    {
        if (!synced) {
            GetComponent<Camera>().projectionMatrix = vuforiaCamera.projectionMatrix;
            GetComponent<Camera>().nearClipPlane = vuforiaCamera.nearClipPlane;
            GetComponent<Camera>().farClipPlane = vuforiaCamera.farClipPlane;
            GetComponent<Camera>().fieldOfView = vuforiaCamera.fieldOfView;
            synced = true;
        }
    }

}
