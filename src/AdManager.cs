/*
 * Shows interstitial ads through the Supersonic SDK and reports each outcome to one callback
 * supplied by the caller. Start starts the agent and initialises interstitials with the serialized
 * ad id. OnEnable and OnDisable add and remove handlers on the static SupersonicEvents events.
 * LoadInterstitial stores the callback, shows the loading panel and asks for a load. The ready
 * event then shows the ad, and the close, load-failure or show-failure event hides the panel and
 * hands Success or Fail to TriggerInterstitialCallback.
 */
using UnityEngine;

public class AdManager : SingletonBehaviour<AdManager> {

#region Public members
	
	[Header ("Misc.")]
	public GameObject loadingPanel;
	
	public enum InterstitialStatus
	{
		Success,
		Fail,
		Cancelled
	}

	public delegate void InterstitialCallbackFunction (InterstitialStatus adStatus);

	/// <summary>
	/// Holds the callback for the current request. TriggerInterstitialCallback clears it after one
	/// call, so later SDK events for the same request reach no one.
	/// </summary>
	InterstitialCallbackFunction CurrentInterstitialCallback;

	public int WaitTimeSecs = 20;
#endregion

#region Unity MonoBehaviour Methods
	
	/// <summary>
	/// Read in Start by initInterstitial, so SetAdID only takes effect if it runs before Start; a
	/// later change does not re-initialise the SDK.
	/// </summary>
	[SerializeField] string currentAdID = string.Empty;

	void Start()  
	{
        /******** Supersonic *********/
        Supersonic.Agent.start();
        Supersonic.Agent.shouldTrackNetworkState(true);
        
        // An empty id only prints a warning; initialisation still goes ahead with it.
        if(string.IsNullOrEmpty(currentAdID))
        {
            print("The ad id was not set! Make sure the build script was run successfully!");
        }
         
        Supersonic.Agent.initInterstitial(currentAdID,SystemInfo.deviceUniqueIdentifier);
        
	}

    void OnEnable()
    {
        /******** Supersonic *********/
        //Interstitial Ad events
        SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
        SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailEvent;
        SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
        SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent += InterstitialShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
        SupersonicEvents.onInterstitialClickEvent += InterstitialAdClickedEvent;
        SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
        SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
    }

    void OnDisable()
    {
        //remove listners and events handlers 

        SupersonicEvents.onInterstitialInitSuccessEvent -= InterstitialInitSuccessEvent;
        // Each removal must name the same method that OnEnable added; a handler missing here stays
        // subscribed after the component is disabled.
        SupersonicEvents.onInterstitialInitFailedEvent -= InterstitialInitFailEvent;
        SupersonicEvents.onInterstitialReadyEvent -= InterstitialReadyEvent;
        SupersonicEvents.onInterstitialLoadFailedEvent -= InterstitialLoadFailedEvent;
        SupersonicEvents.onInterstitialShowSuccessEvent -= InterstitialShowSuccessEvent;
        SupersonicEvents.onInterstitialShowFailedEvent -= InterstitialShowFailEvent;
        SupersonicEvents.onInterstitialClickEvent -= InterstitialAdClickedEvent;
        SupersonicEvents.onInterstitialOpenEvent -= InterstitialAdOpenedEvent;
        SupersonicEvents.onInterstitialCloseEvent -= InterstitialAdClosedEvent;
    }

    void OnApplicationPause(bool isPaused)
    {
        // Pausing the application forwards onPause to the agent, and returning to it forwards
        // onResume.
        if (isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            Supersonic.Agent.onResume();
        }
    }
    #endregion
	
	public void SetAdID (string id)
	{
		currentAdID = id;
	}
	
#region Supersonic Methods

	public void LoadInterstitial(InterstitialCallbackFunction callback)
	{
		// A new request overwrites any callback still pending, and that earlier callback is then
		// never called.
		CurrentInterstitialCallback = callback;

		// The panel stays on until a close, click, load-failure or show-failure event hides it.
		loadingPanel.SetActive(true);
		/******** Supersonic *********/
		Supersonic.Agent.loadInterstitial();

	}
	
	void TriggerInterstitialCallback(InterstitialStatus status)
	{
		// Once the callback has been consumed, a second outcome event for the same request does
		// nothing here.
		if (CurrentInterstitialCallback != null)
		{
			CurrentInterstitialCallback(status);
			CurrentInterstitialCallback = null;
		}
	}

    #region Intersitial supersonic event handlers

    /******** Supersonic *********/
    ///DOCS/////: those methods are called when interstitial event is trigerred see the implementation examples for reference
    /// 
    /************** Interstital *************/
    /// <summary>
    /// InterstitialInitSuccess
    /// </summary>
    void InterstitialInitSuccessEvent()
    {
        Debug.Log("InterstitialInitSuccessEvent");
    }

    /// <summary>
    /// InterstitialLoadFailed
    /// </summary>
    void InterstitialLoadFailedEvent(SupersonicError error)
    {
        Debug.Log("InterstitialLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
        // A load failure ends the request: the panel is hidden and the caller gets Fail.
        loadingPanel.SetActive(false);
        TriggerInterstitialCallback(InterstitialStatus.Fail);
    }


    /// <summary>
    /// InterstitialShowSuccess
    /// </summary>
    void InterstitialShowSuccessEvent() 
    {
        Debug.Log("InterstitialShowSuccessEvent");
    }

    /// <summary>
    /// InterstitialShowFail
    /// </summary>
    void InterstitialShowFailEvent(SupersonicError error)
    {
        Debug.Log("InterstitialShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
        // A failure to show also ends the request with Fail.
        loadingPanel.SetActive(false);
        TriggerInterstitialCallback(InterstitialStatus.Fail);
    }

    void ISAvailability(bool available)
    {

    }

    /// <summary>
    /// Invoked when the end user clicked on the interstitial ad  
    /// </summary>
    void InterstitialAdClickedEvent()
    {
        Debug.Log("InterstitialAdClickedEvent");
        // A click hides the panel but leaves the callback pending until the close event reports
        // Success.
        loadingPanel.SetActive(false);
    }

    void InterstitialAdClosedEvent()
    {
        Debug.Log("InterstitialAdClosedEvent");
        loadingPanel.SetActive(false);
        // This is the only place that reports Success, and only after the shown ad is closed.
        TriggerInterstitialCallback(InterstitialStatus.Success);
    }

    /// <summary>
    /// InterstitialInitFail
    /// </summary>
    void InterstitialInitFailEvent(SupersonicError error)
    {
        // An init failure is only logged; it neither hides the panel nor calls the callback.
        Debug.Log("InterstitialInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }


    /// <summary>
    /// Invoked when onInterstitialLoadSuccess event is available from the network 
    /// </summary>
    void InterstitialReadyEvent()
    {
        Debug.Log("InterstitialReadyEvent");
        // The ad is put on screen here, in response to the ready event, and not by
        // LoadInterstitial itself.
        loadingPanel.SetActive(true);
       
        print("Request interstitial");
        Supersonic.Agent.showInterstitial();

    }

    /// <summary>
    /// InterstitialAdOpened
    /// </summary>
    void InterstitialAdOpenedEvent()
    {
        Debug.Log("InterstitialAdOpenedEvent");
    }

    #endregion
   
#endregion
    
} //EOF
