/*
 * Four resolution outcomes, from success at zero to cancelled at three.
 */
using UnityEngine;

public  enum GADInAppResolution {

	RESOLUTION_SUCCESS 		= 0,
	RESOLUTION_FAILURE 		= 1,
	RESOLUTION_INVALID_PRODUCT= 2,
	RESOLUTION_CANCELLED 		= 3
	
}
