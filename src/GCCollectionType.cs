/*
 * Picks friends (zero) or global (one) as the collection scope.
 */
using UnityEngine;

public enum GCCollectionType {
	FRIENDS 				= 0,
	GLOBAL 				= 1
}
