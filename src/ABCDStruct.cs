/*
 * Holds four unsigned 32-bit words, A through D, as one value.
 */
using UnityEngine;

internal struct ABCDStruct {
	public uint A;
	public uint B;
	public uint C;
	public uint D;
}
