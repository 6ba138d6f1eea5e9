using UnityEngine;

/// <summary>
/// Language component on "zSystem/Core". NetworkGalvalixLogin only looks it up; no caller reads
/// anything from it yet.
/// </summary>
public class LanguageController : MonoBehaviour {
}
