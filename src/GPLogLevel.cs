using UnityEngine;

/// <summary>
/// Values rise with severity, from VERBOSE at 0 to ERROR at 3.
/// </summary>
public enum GPLogLevel {
	// Verbose log level.
	VERBOSE 				= 0,
	// Info log level.
	INFO 				= 1,
	// Warning log level.
	WARNING 				= 2,
	// Error log level.
	ERROR  				= 3
}
