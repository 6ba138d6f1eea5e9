using UnityEngine;

public class LookAtMe : MonoBehaviour {
    private Transform cam;

    void Start() {
        cam = GameObject.Find("LookAtTarget").GetComponent<Transform>();
    }

    /// <summary>
    /// Runs in LateUpdate so it faces the target after that object has moved this frame.
    /// </summary>
    void LateUpdate() {
        transform.LookAt(cam, Vector3.up);
    }
}
