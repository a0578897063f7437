/*
 * Holds one shared static flag value, 2, which stays writable at runtime.
 */
using UnityEngine;

public class O2ToolConst 
{
	public static uint MG_FLAG_TEMP = 2;
}
