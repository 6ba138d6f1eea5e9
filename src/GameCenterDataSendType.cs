/*
 * Chooses reliable (zero) or unreliable (one) sending of data.
 */
using UnityEngine;

public enum GameCenterDataSendType {
	RELIABLE 				= 0,
	UNRELIABLE 				= 1
}
