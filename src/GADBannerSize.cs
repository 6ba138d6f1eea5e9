using UnityEngine;

/// <summary>
/// Numbering starts at 1, so default(GADBannerSize) is 0, which is not a named size.
/// </summary>
public enum GADBannerSize {
	//320x50, Standard Banner for Phones and Tablets
	BANNER 			= 1,
	// Screen width x 32|50|90, Smart Banner for Phones and Tablets
	SMART_BANNER 		= 2,
	//468x60, IAB Full-Size Banner for Tablets
	FULL_BANNER 		= 3,
	//728x90, IAB Leaderboard for Tablets
	LEADERBOARD 		= 4,
	//300x250, IAB Medium Rectangle for Tablets and Desktops
	MEDIUM_RECTANGLE  = 5
}
