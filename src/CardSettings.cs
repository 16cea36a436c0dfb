/*
 * Serializable pair of strings that name a card style and a card back.
 */
using UnityEngine;

[System.Serializable]
public struct CardSettings {
	public string CardStyle;
    public string CardBack;
}	
