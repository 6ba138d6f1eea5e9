/*
 * Gender values: female zero, male one, unknown two.
 */
using UnityEngine;

public enum GoogleGenger {

	Female = 0,
	Male = 1,
	Unknown = 2

}
