/*
 * Names four profile image sizes in lowercase, numbered zero through three.
 */
using UnityEngine;

public enum FacebookProfileImageSize {
	
	large = 0,
	normal = 1,
	small = 2,
	square = 3
}
