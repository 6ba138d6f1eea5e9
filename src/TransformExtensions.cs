/*
 * Recursively puts a transform's hierarchy on a named layer. The root is skipped when it is on
 * layerOff, and descendants are skipped when on layer 9.
 */
using UnityEngine;

public static class TransformExtensions
{
	
	public static void ChangeLayersRecursively(this Transform trans , string name , int layerOff){
		if(trans.gameObject.layer != layerOff){
			trans.gameObject.layer = LayerMask.NameToLayer(name);
		}
		foreach (Transform child in trans){
			ChangeLayersRecursively(child , name , 9);
		}
	}
}
