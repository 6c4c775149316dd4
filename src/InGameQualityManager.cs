/*
 * Takes the low-memory path when it is forced or when the device reports less graphics or system
 * memory than the thresholds (SystemInfo gives both in megabytes), then hands WorldDirector the
 * matching environment array.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Utils/InGameQualityManager")]
public class InGameQualityManager : MonoBehaviour {
	
	public int lowGfxMemory;
	public int lowSystemMemory;
	public bool forceLowMemory = false;
	/// <summary>
	/// Stays true until Awake runs; UIState.ButtonOnLowMemory reads it.
	/// </summary>
	public static bool lowMemoryDevice = true;
	
	public Environment[] fullEnvironments;
	public Environment[] lowMemoryEnvironments;
		
	void Awake () {
		QualityOnAndroid();
	}

	void QualityOnAndroid() {
		lowMemoryDevice =  forceLowMemory || 
			SystemInfo.graphicsMemorySize < lowGfxMemory ||
			SystemInfo.systemMemorySize < lowSystemMemory;
		
		Debug.Log(string.Format("{0}.QualityOnAndroid: low memory <{1}> ({2}/{3}, {4}/{5}){6}",
															this,
															lowMemoryDevice,
															SystemInfo.graphicsMemorySize, lowGfxMemory,
															SystemInfo.systemMemorySize, lowSystemMemory,
															forceLowMemory?" FORCE ":string.Empty));
	
		if(lowMemoryDevice) {
			WorldDirector.instance.environments = lowMemoryEnvironments;
		}
		else {
			WorldDirector.instance.environments = fullEnvironments;
		}
	}
	
}
