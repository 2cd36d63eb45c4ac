/*
 * Logs heap and process sizes in kilobytes and device memory in megabytes.
 */
using System;
using UnityEngine;

/*
================
MemoryFuncs
Memory figures for the debug menu.
================
*/
public static class MemoryFuncs
{
	public static void MemoryCheckCurrentPlaform()
	{
		// False reads the heap without forcing a collection.
		long managed = GC.GetTotalMemory(false);
		long process = Environment.WorkingSet;
		GeneratedPlugin.DebugLog("Memory: managed " + (managed / 1024) + " KB, process " + (process / 1024) + " KB, device " + SystemInfo.systemMemorySize + " MB");
	}
}
