/*
 * Eight hit types, from pageview at zero to timing at seven.
 */
using UnityEngine;

public enum GoogleAnalyticsHitType {
	PAGEVIEW = 0,
	APPVIEW = 1,
	EVENT = 2,
	TRANSACTION = 3,
	ITEM = 4,
	SOCIAL = 5,
	EXCEPTION = 6,
	TIMING = 7
}
