/*
 * Same three spans and numbers as GCBoardTimeSpan: today, week, all time.
 */
using UnityEngine;

public enum GPBoardTimeSpan {
	
	TODAY			= 0,
	WEEK 			= 1,
	ALL_TIME 		= 2
	
}
