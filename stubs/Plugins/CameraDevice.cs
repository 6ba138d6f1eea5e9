// Stand-in for Vuforia's CameraDevice (focus mode only): the stand-in camera takes every focus mode.
public class CameraDevice {
	public enum FocusMode {
		FOCUS_MODE_NORMAL,
		FOCUS_MODE_TRIGGERAUTO,
		FOCUS_MODE_CONTINUOUSAUTO
	}

	public static readonly CameraDevice Instance = new CameraDevice();

	/// <summary>The mode last set.</summary>
	public FocusMode focusMode = FocusMode.FOCUS_MODE_NORMAL;

	public bool SetFocusMode(FocusMode mode) {
		focusMode = mode;
		return true;
	}
}
