/*
 * Three leaderboard time spans: today zero, week one, all time two.
 */
using UnityEngine;

public  enum GCBoardTimeSpan {
	
	
	TODAY			= 0,
	WEEK 			= 1,
	ALL_TIME 		= 2
}
