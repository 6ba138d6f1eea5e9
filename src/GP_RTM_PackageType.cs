/*
 * Same reliable and unreliable pair as GP_RTM_MessageType, in upper case.
 */
using UnityEngine;

public enum GP_RTM_PackageType  {
	RELIABLE = 0,
	UNRELIABLE = 1
}
