/*
 * Serializable value type that carries only a string id field.
 */
using UnityEngine;

[System.Serializable]
public struct Achievement {
	public string id;
}	
