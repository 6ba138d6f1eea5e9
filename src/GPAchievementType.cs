/*
 * Marks an achievement as standard (zero) or incremental (one).
 */
using UnityEngine;

public enum GPAchievementType {
	
	TYPE_STANDARD 	= 0,
	TYPE_INCREMENTAL 	= 1
	
}
