using UnityEngine;
//This object contains all the preferences that a card should use. This is used to save the
//state of the game when it closes, as well as to hold common card properties that all cards must use upon dealing them out.


[System.Serializable]
public class SavedCard
{
	
	/// <summary>
	/// Saved per card so a dealt layout can be rebuilt when the game is reopened.
	/// </summary>
	public int Index;
	public PileProperties CurrentPile;
	public int PositionInPile;
	
	public bool IsFaceUp, IsDraggable, CardDropEnabled;
}
