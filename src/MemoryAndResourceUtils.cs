/*
 * Unloads unused Unity assets and forces a garbage collection, logging after each step;
 * ComplexClear runs both, assets first.
 */
using UnityEngine;
using Net.Galreto.Warbots.Logger;

public class MemoryAndResourceUtils{
	
	public static void ClearUnusedResources()
	{
		Resources.UnloadUnusedAssets();
		Log.Debug("unload unused resources complete");
	}
	
	public static void GcCollect()
	{
		System.GC.Collect();
		Log.Debug("gc collect complete");
	}
	
	public static void ComplexClear()
	{
		ClearUnusedResources();
		GcCollect();
	}
}
