/*
 * Lists five build targets, numbered zero through four, starting with WebPlayer.
 */
using UnityEngine;

public enum BuildPlatform {

	WebPlayer = 0,
	Standalones = 1,
	IOS = 2,
	Android = 3,
	WP8 = 4
}
