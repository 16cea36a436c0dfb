/*
 * Awake starts tracking and sets the tracking ID from the inspector field; each Track method then
 * sends one event hit with a fixed category, the action no_action and an empty label.
 */
using SA.Analytics.Google;
using UnityEngine;

public class GoogleAnalyticsManager : SingletonBehaviour<GoogleAnalyticsManager> 
{
    public string TrackingID;
    void Awake()
    {
        Manager.StartTracking();
        Manager.SetTrackingId(TrackingID);
    }

    public void TrackViewedPromoApp()
    {
        // The action and label are the same in every hit, so only the first string tells these
        // events apart.
        Manager.Client.SendEventHit ("ViewedCrossPromotedApp", "no_action", string.Empty);
    }
    public void TrackViewedLeaderboardsAfterWin()
    {
        Manager.Client.SendEventHit ("ViewLeaderboardAfterWin", "no_action", string.Empty);
    }
    public void TrackExtrasMenuOpened()
    {
        Manager.Client.SendEventHit ("Extras", "no_action", string.Empty);
    }
    public void TrackTutorialMenuOpened()
    {
        Manager.Client.SendEventHit ("Tutorial", "no_action", string.Empty);
    }
    public void TrackLeaderboardsOpened()
    {
        Manager.Client.SendEventHit ("Leaderboard", "no_action", string.Empty);
    }
    public void TrackRateThisAppOpened()
    {
        Manager.Client.SendEventHit ("RateThisApp", "no_action", string.Empty);
    }
}
