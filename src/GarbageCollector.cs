/*
 * Unloads unused Unity assets and forces a garbage collection on every frame.
 */
using System;
using UnityEngine;

public class GarbageCollector : MonoBehaviour
{ 
	private void Start(){
	}
    
	private void Update()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
