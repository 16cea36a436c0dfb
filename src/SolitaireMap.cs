/*
 * Rearranges the sibling order of the pile groups and piles to follow the deck-side and draw-count
 * settings, then runs the base layout. Any setting change starts a full relayout.
 */
using UnityEngine;

public class SolitaireMap : Map 
{
	public GameObject stockDrawPiles;
	public GameObject foundationPiles;
	public GameObject stockPile;
	public GameObject drawPile;
	public GameObject dummyPile;
	
	void OnEnable()
	{
		// The subscription lasts only while enabled, matching the unsubscription in OnDisable.
		SettingsManager.SettingWasChanged += OnSettingChanged;
	}
	
	void OnDisable()
	{
		SettingsManager.SettingWasChanged -= OnSettingChanged;
	}
	
	public virtual void OnSettingChanged( string setting )
	{
		UpdateLayout( Screen.orientation, SettingsManager.Instance.CurrentSettings.LandscapeCompact );
	}
	
	public override void UpdateLayout( ScreenOrientation orientation, bool isCompact )
	{
		if(SettingsManager.Instance.CurrentSettings.DeckIsRight)
		{
			// The deck on the right puts the stock and draw group last and the foundations first.
			stockDrawPiles.transform.SetAsLastSibling();
			foundationPiles.transform.SetAsFirstSibling();
			
			if(SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
			{
				// Draw-one order: dummy, draw, stock.
				if(dummyPile)
					dummyPile.transform.SetSiblingIndex(0);
				if(drawPile)
					drawPile.transform.SetSiblingIndex(1);
				if(stockPile)
					stockPile.transform.SetSiblingIndex(2);
			}
			else
			{
				// Draw-three order: draw, dummy, stock, so the stock stays at the end.
				if(drawPile)
					drawPile.transform.SetSiblingIndex(0);
				if(dummyPile)
					dummyPile.transform.SetSiblingIndex(1);
				if(stockPile)
					stockPile.transform.SetSiblingIndex(2);
			}
		}
		else
		{
			stockDrawPiles.transform.SetAsFirstSibling();
			foundationPiles.transform.SetAsLastSibling();
			
			// On the left the order is stock, draw, dummy. Each pile that is missing is skipped.
			if(stockPile)
				stockPile.transform.SetSiblingIndex(0);
			if(drawPile)
				drawPile.transform.SetSiblingIndex(1);
			if(dummyPile)
				dummyPile.transform.SetSiblingIndex(2);
		}
		
		// Runs after reordering so the base layout sees the new sibling order.
		base.UpdateLayout(orientation, isCompact);
	}
}
