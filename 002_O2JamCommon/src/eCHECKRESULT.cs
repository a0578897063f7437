/*
 * Check results: CHECK_NONE is 0, then MISS, GOOD, EXCELLENT take 1 to 3.
 */
using UnityEngine;

public enum eCHECKRESULT
{
	CHECK_NONE = 0,
	CHECK_MISS,
	CHECK_GOOD,
	CHECK_EXCELLENT,
}
