using UnityEngine;

/// <summary>
/// Marks the jack-in-the-box spring "Molla". GameControllerPupazzo finds it by name and stretches,
/// animates and resets the spring itself.
/// </summary>
public class ControllerMolla : MonoBehaviour {
}
