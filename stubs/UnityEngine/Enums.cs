// Stand-in for the Unity engine: the enums that the scripts use, with Unity's values.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F1 = 282
	}

	public enum ScaleMode { StretchToFill }

	public enum TextAnchor { UpperLeft, MiddleCenter = 4, MiddleRight }

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3 }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
}
