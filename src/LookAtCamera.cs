/*
 * Turns this object every frame to face the main camera, whose transform is cached at start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    private Transform cam;


    void Start() {
        cam = Camera.main.transform;
    }
    void Update() {
        transform.LookAt(cam);
    }
}
