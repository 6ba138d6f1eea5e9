/*
 * Global is zero and friends one, the reverse of GCCollectionType.
 */
using UnityEngine;

public enum GPCollectionType  {
	GLOBAL	= 0,
	FRIENDS 	= 1
}
