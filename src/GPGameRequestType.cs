/*
 * Two game request kinds, gift and wish, numbered from one, not zero.
 */
using UnityEngine;

public enum GPGameRequestType {
	TYPE_GIFT 			= 1,
	TYPE_WISH 			= 2
}
