/*
 * Turns this object to face the LookAtTarget object, with world up as the up direction.
 */
using UnityEngine;

public class LookAtMe : MonoBehaviour {
    private Transform target;

    void Start() {
        target = GameObject.Find("LookAtTarget").GetComponent<Transform>();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the target's movement in this frame is already
    /// applied.
    /// </summary>
    void LateUpdate() {
        transform.LookAt(target, Vector3.up);
    }
}
