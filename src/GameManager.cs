/*
 * Runs one card-game session: it picks Spider or Solitaire round logic from the active scene name,
 * deals a seeded deck, forwards card input to the active round, times play, saves the board on
 * focus loss, pause or quit, and submits achievements and scores on a win. OnStartRound calls
 * UpdateMap, then PrepareNewRound, which resumes a saved board if there is one, then
 * CreateNewRound, then the interstitial step, whose callback StartGameAfterAd calls StartRound.
 * FinishRound must run before a new round is built, because it destroys the old round component
 * and clears the seed, the saved board and the per-round counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Linq;
using System;
using SA.Analytics.Google;

public class GameManager : SingletonBehaviour<GameManager> {
	public bool ERASE_DATA_0N_START;
	public int tutorialSeed = 0;

	public DeckGenerator deckGenerator;

	/// <summary>
	/// Index 0 is the standard layout and index 1 the compact landscape layout; StartRound and
	/// UpdateMap keep only maps[currentMapIndex] active.
	/// </summary>
	public Map[] maps;

	public AnimatedMenu winPanel;
	public GameObject cardBlockingPanel;
	[SerializeField] AnimatedMenu promoScreen;

	//Game logic
	static GameRound currentRound;    //active instance of the game class
	/// <summary>
	/// A value of -1 means no seed has been chosen yet: CreateNewRound then draws a random one, and
	/// FinishRound sets it back to -1. OnRestartRound carries it across FinishRound so the same
	/// deal is replayed.
	/// </summary>
	int currentSeed = -1;
	static int currentMapIndex = 0;
	SavedGame savedGame;
	public static GameStatistics currentStatistics;
	/// <summary>
	/// Reset to 0 by FinishRound, restored from a save by PrepareNewRound and written by SaveRound;
	/// a Solitaire win with 100 or more earns an achievement.
	/// </summary>
	public int moves;
	/// <summary>
	/// Seconds of play, grown in Update only while a round runs and no menu is open; it is compared
	/// against 300 and 120 for the Solitaire speed achievements.
	/// </summary>
	public float gameTime;
	bool isGameRunning;
	bool isMenuOpen = true;
	/// <summary>
	/// Per-round flags, set by the undo and hint buttons and cleared in FinishRound; a win where a
	/// flag stayed false raises the matching no-undo or no-hint count.
	/// </summary>
	bool didUseHint, didUseUndo;
	/// <summary>
	/// Stays true until the first StartRound; while it is true no interstitial is requested, so the
	/// first round starts at once.
	/// </summary>
	bool isFirstSession = true;
	public static int GamesPlayedThisSession = 0;
	

	///////////////////
	//LAYOUT AND SIZE//
	///////////////////
	[HideInInspector]
	public Vector2 currentCardSize = Vector2.zero;
	[HideInInspector]
	public GameObject DraggedCardsRoot;		//root object that gives cards proper depth to be displayed
	public static GameObject itemBeingDragged;

	//events
	public static event System.Action<Vector2> OnCardSizeChange;  //dictates size of card
	public static event System.Action OnCardFontChange; //changes font used for card
	public Canvas RootCanvas;

	//layout
	public UnityEngine.UI.AspectRatioFitter menuBarAspectRatioFitter;


	/// <summary>
	/// Sets single-touch input and a 30 frame-per-second target, and replaces the statistics, so
	/// the streaks and counts kept here start over each time this component wakes.
	/// </summary>
	void Awake () {
		//reset data on restart
		if(GameManager.Instance.ERASE_DATA_0N_START) {
			PlayerPrefs.DeleteAll ();
		}
		Input.multiTouchEnabled = false;
		Application.targetFrameRate = 30;
		//reset certain statistics
		currentStatistics = new GameStatistics();
		itemBeingDragged = null;
	}

	// Use this for initialization
	void Start () {
		GamesPlayedThisSession = 0;
		SettingsManager.Instance.InitSettings();
		// PrepareNewRound and OnRoundFinished switch the blocking panel and its canvas together,
		// so both are turned off here.
		if(winPanel.GetComponent<Canvas>().enabled) {
			winPanel.SetMenuActive(false);
		}
		cardBlockingPanel.SetActive(false);
		cardBlockingPanel.GetComponent<Canvas>().enabled = false;
		savedGame = new SavedGame();

		DraggedCardsRoot = maps[currentMapIndex].gameObject;
		UpdateGameLayout(Screen.orientation);

		currentMapIndex = SettingsManager.Instance.CurrentSettings.LandscapeCompact && Screen.orientation != ScreenOrientation.Portrait ? 1 : 0;
	}

	/// <summary>
	/// Each subscription here is undone in OnDisable. isMenuOpen starts true, so the clock stays
	/// still until OnPlayGame or StartGameAfterAd clears it.
	/// </summary>
	void OnEnable() {
		GameRound.OnRoundShouldBeSaved += SaveRound;
		SettingsManager.SettingWasChanged += HandleSettingChanged;
		SettingsMenu.OnIsMenuOpen += OnIsSettingsOpen;
		isMenuOpen = true;
	}

	void OnDisable () {
		GameRound.OnRoundShouldBeSaved -= SaveRound;
		SettingsManager.SettingWasChanged -= HandleSettingChanged;
		SettingsMenu.OnIsMenuOpen -= OnIsSettingsOpen;
	}

	// Update is called once per frame
	void Update () {
		UpdateGameLayout(Screen.orientation);

		if (isGameRunning && !isMenuOpen)
		{
			gameTime += Time.deltaTime;
		}
	}

	void OnApplicationFocus(bool isInFocus) {
		if(!isInFocus) {
			SaveRound();
		}
	}

	void OnApplicationPause(bool isPaused) {
		if(isPaused) {
			SaveRound();
		}
	}

	void OnApplicationQuit() {
		SaveRound();
    }

    //BUTTON FUNCTIONS

    //GAME!!! 

    public void OnStartRound() {
		// UpdateMap runs first so that PrepareNewRound hands the round the map for the current
		// orientation; the round is built before any interstitial, but StartRound waits for the ad
		// callback.
		UpdateMap(Screen.orientation);
		PrepareNewRound();

		OnTryShowInterstitials();
	}
	
	public void OnPlayGame() {
		if(currentRound == null)
			OnNewGame();
		else {
			isGameRunning = true;
			isMenuOpen = false;
		}
	}

	/// <summary>
	/// A won round goes straight to a new game; otherwise the given prompt menu is opened instead.
	/// </summary>
	public void OnNewGame(AnimatedMenu prompt) {
		if(currentRound.IsVictory()) {
			OnNewGame();
		}
		else {
			prompt.SetMenuActive(true);
		}
	}

	public void OnNewGame() {

		if (currentRound != null && !currentRound.DidWinRound)
        {
			currentStatistics.DidWinLastRound = false;
			currentStatistics.RoundsWonInARow = 0;
			currentStatistics.RoundTypesWinInARow = 0;
		}
		FinishRound ();
		OnStartRound ();
		Manager.Client.SendEventHit("NewGame", "no_action", string.Empty, -1, false);
	}

	public void OnRestartRound() {
        if(currentRound != null) 
        {
			if (!currentRound.DidWinRound)
			{
				currentStatistics.DidWinLastRound = false;
				currentStatistics.RoundsWonInARow = 0;
				currentStatistics.RoundTypesWinInARow = 0;
			}
        }
		else currentStatistics.DidWinLastRound = false;


		// FinishRound resets currentSeed to -1, so the seed is copied first and written back
		// afterwards: 12345 becomes -1 and then 12345 again, and CreateNewRound deals the same
		// deck. FinishRound also clears the saved board, so PrepareNewRound keeps this seed.
		int seed = currentSeed;

		FinishRound ();
		
		currentSeed = seed;
		
		OnStartRound ();
		Manager.Client.SendEventHit("Restart", "Tapped", string.Empty, -1, false);
	}

	/// <summary>
	/// The branch is chosen by currentRound.DidWinRound. A win shows the win panel over the
	/// blocking panel, clears the undo history, stops the clock and updates the statistics before
	/// achievements and scores are sent.
	/// </summary>
	public void OnRoundFinished(bool victory) {

		if (currentRound.DidWinRound)
		{
			// Clearing the saved board keeps PrepareNewRound from resuming a finished deal and
			// lets OnTryShowInterstitials request an ad.
			savedGame.CardsInfo = null;
			//Winning happens here
			winPanel.SetMenuActive(true);
			cardBlockingPanel.SetActive(true);
			cardBlockingPanel.GetComponent<Canvas>().enabled = true;
			StateRecorder.Instance.ClearHistory();


			
			isGameRunning = false;



			//statistics


			currentStatistics.RoundsWon += 1;

			if (!didUseUndo)
			{
				currentStatistics.RoundsWonWithoutUndo++;
			}
			if (!didUseHint)
			{
				currentStatistics.RoundsWonWithoutHint++;
			}

			//reward a round of specific type
			string sceneName = SceneManager.GetActiveScene().name;
			if (sceneName == "Spider")
			{
			
				// Counts a 1, 2, 4-suit series in that order: 0 with one suit becomes 1, a
				// two-suit win makes 2 and a four-suit win makes 3, which
				// CheckWinnableAchievements rewards; any other win, including any win once it is
				// 3, resets it to 0.
				if ((currentStatistics.RoundTypesWinInARow == 0  //play first with 1 suit --> statistics.RoundTypesWinInARow resets during runtime, no with ++
					&& SettingsManager.Instance.CurrentSettings.NumberOfSuits == 1) 
					|| (currentStatistics.RoundTypesWinInARow == 1	//play second with 2 suits --> statistics.RoundTypesWinInARow resets during runtime, no with ++
					&& SettingsManager.Instance.CurrentSettings.NumberOfSuits == 2)
					|| (currentStatistics.RoundTypesWinInARow == 2	//play third with 4 suits --> statistics.RoundTypesWinInARow resets during runtime, no with ++
					&& SettingsManager.Instance.CurrentSettings.NumberOfSuits == 4))
					{
						currentStatistics.RoundTypesWinInARow++;
					}
                else
                {
					currentStatistics.RoundTypesWinInARow = 0;
				}
						
				//submit achievements for each max class
				 if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 1)
				{
					SocialManager.instance.SubmitCompletedAchievement("SPIDER_1_SUIT_ACHIEVEMENT_ID");

				} else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 2)
				{
					SocialManager.instance.SubmitCompletedAchievement("SPIDER_2_SUITS_ACHIEVEMENT_ID");

				}
				else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 4)
				{
					SocialManager.instance.SubmitCompletedAchievement("SPIDER_4_SUITS_ACHIEVEMENT_ID");
				}
				
			}
			else if (sceneName == "Solitaire")			
            {

				//reward a round of specific type for 1 & 3 suits
				if (SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
				{
					SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_DRAW_1_ACHIEVEMENT_ID");
                }
				else if (SettingsManager.Instance.CurrentSettings.DrawNumber == 3)
				{
					SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_DRAW_3_ACHIEVEMENT_ID");
				}
			}
			

			// The streak is raised after the suit series step and before CheckWinnableAchievements
			// reads it, so a third straight win is seen as 3.
			currentStatistics.RoundsWonInARow += 1;
			currentStatistics.DidWinLastRound = true;


			//solitaire achievements
			CheckWinnableAchievements();
			SubmitScores();
			Manager.Client.SendEventHit("Win", "no_action", string.Empty, -1, false);
        }	
		else 
		{ 
			currentStatistics.RoundsWonInARow = 0;
			currentStatistics.RoundTypesWinInARow = 0;
		}
		// Runs on every finish, win or loss. RoundsPlayed does not yet count this round here.
		CheckRegularAchievements();
		// A won round is counted now, as it is not saved and may be left without FinishRound.
		if (currentRound.DidWinRound)
			currentStatistics.RoundsPlayed += 1;

	}

	//CARD BUTTONS

	public void OnCardButtonPressed(Card card) {
		// This method and the drop and draw methods below call currentRound directly, so they
		// require a round to exist.
		currentRound.ProcessCardAction(card);
	}

	/// <summary>
	/// An ad is requested only after the first round, when ads are enabled and no saved board is
	/// waiting; StartGameAfterAd is handed to AdManager as the callback. Otherwise the round starts
	/// at once with a Success status. Returns true only when an ad was requested.
	/// </summary>
	public bool OnTryShowInterstitials() {
        print("Ads enabled: " + SettingsManager.Instance.CurrentSettings.AdsEnabled);
        if(!isFirstSession && SettingsManager.Instance.CurrentSettings.AdsEnabled && (savedGame == null || savedGame.CardsInfo == null)) {
			AdManager.Instance.LoadInterstitial(StartGameAfterAd);
			return true;
		}
		else StartGameAfterAd(AdManager.InterstitialStatus.Success);

		return false;
	}

	/// <summary>
	/// A RoundsWon count of 1 always shows the screen; a count of 4 shows it only if the last round
	/// was won.
	/// </summary>
	public void TryShowPromoScreen()
	{
		
        if (
			(currentStatistics.RoundsWon == 1)
			|| (currentStatistics.RoundsWon == 4 && currentStatistics.DidWinLastRound)
			)
        {
			promoScreen.SetMenuActive(true);
			
        }		
    }
	
	public void OnForceFinishGame() {
		FinishRound ();
	}

	public void ProcessDrop(Card dropped, Card receiving) {
		currentRound.CardDrop (dropped, receiving);
	}

	public void ProcessDrop(Card dropped, PileProperties receiving) {
		currentRound.CardDrop (dropped, receiving);
	}

	public void DrawCards() {
		currentRound.DrawCardsFromStock ();
	}

	/// <summary>
	/// Ignored when there is no round or it is won. Setting didUseUndo stops a later win from
	/// counting as won without undo.
	/// </summary>
	public void UndoButton() {

		if (currentRound == null || currentRound.IsVictory())
			return;
		currentRound.Undo();
        didUseUndo = true;

	}

	public void HintButton() {

		if (currentRound == null || currentRound.IsVictory())
			return;
		
		
		// Set before the hint is played, as a hint that plays the last card finishes the round.
		didUseHint = true;
		currentRound.Hint();
		Manager.Client.SendEventHit("Hint", "Tapped", string.Empty, -1, false); 

	}
	
	public void OpenMenuButton() {
		isMenuOpen = true;
		Manager.Client.SendEventHit("MainMenu", "no_action", string.Empty, -1, false); 
	}

	//HELPER FUNCTIONS

	void SaveRound() {
		// Nothing is saved while dealing is still going on, so a half-built board is never written
		// to storage, nor once the round is won, so it is not offered again.
		if(currentRound == null || !currentRound.BoardIsReady || currentRound.DidWinRound)
			return;
		
		List<SavedCard> savedList;
		currentRound.SaveCardsToList(out savedList);

		//need to save: list of cards, score, time, moves, and if Solitaire draw number
		if(savedGame == null)
			savedGame = new SavedGame();

		savedGame.CardsInfo = savedList;
		// The seed, score, clock and move count are stored with the cards, so PrepareNewRound can
		// restore all of them.
		savedGame.DeckSeed = currentSeed;
		savedGame.Score = GameRound.CurrentScore;
		savedGame.Time = gameTime;
		savedGame.Moves = moves;
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "Solitaire")
		{
			// Only Solitaire stores a draw number, read from the SolitaireRound component; for
			// Spider, DrawNum keeps whatever value savedGame already held.
			savedGame.DrawNum = currentRound.GetComponent<SolitaireRound>().SaveDrawNumber();
		}
		savedGame.Save();
	}

	void StartRound() {
		//disable other maps
		for(int i = 0; i < maps.Length; i++) {
			if(currentMapIndex != i)
				maps[i].gameObject.SetActive(false);
		}

		currentRound.OnStartRound ();

		// A saved score overrides the starting score. OnStartRound has just saved the round, so
		// a new round keeps its own starting score.
		if(savedGame != null)
			GameRound.CurrentScore = savedGame.Score;
        isFirstSession = false;

	}

	/// <summary>
	/// The status is not inspected: any result restarts the clock, clears the menu flag and starts
	/// the round.
	/// </summary>
	void StartGameAfterAd(AdManager.InterstitialStatus status) {
		isGameRunning = true;
    	isMenuOpen = false;
		StartRound();
	}

	/// <summary>
	/// When savedGame holds cards, the round is resumed: the saved seed, time and moves are
	/// restored, so CreateNewRound does not pick a random seed. drawAmount is 0 only when savedGame
	/// itself is null.
	/// </summary>
	void PrepareNewRound() {

		RoundSettings settings = new RoundSettings();
		settings.theDeck = null;
		settings.map = maps[currentMapIndex];
		settings.cardSaves = savedGame == null ? null : savedGame.CardsInfo;
		settings.drawAmount = savedGame == null ? 0 : savedGame.DrawNum;
		if(savedGame != null && savedGame.CardsInfo != null) {
			currentSeed = savedGame.DeckSeed;	
			gameTime = savedGame.Time;
			moves = savedGame.Moves;
		}

		CreateNewRound(settings);
		
		// The blocking panel covers the cards only when a resumed board is already in a victory
		// state.
		cardBlockingPanel.SetActive(settings.cardSaves != null && currentRound.IsVictory());
		cardBlockingPanel.GetComponent<Canvas>().enabled = cardBlockingPanel.activeSelf; 
	}

	/// <summary>
	/// Adds the round component for the active scene to this GameObject; only Spider and Solitaire
	/// get one. The starting score is the round's own, or the saved score when a saved board
	/// exists.
	/// </summary>
	void CreateNewRound(RoundSettings settings) {

		//create appropiate round logic based on project
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "Spider")
        {
			currentRound = gameObject.AddComponent<SpiderRound>();
		}
        else if (sceneName == "Solitaire")
		{
			currentRound = gameObject.AddComponent<SolitaireRound>();
		} else print("Unrecognized scene");

		//load last saved score
		settings.startingScore = savedGame == null || savedGame.CardsInfo == null ? currentRound.StartingScore : savedGame.Score; 

		// Random.Range with int bounds excludes the maximum, so the result lies in 0 to
		// int.MaxValue-1 and never equals the -1 sentinel.
		if(currentSeed == -1)
			currentSeed = UnityEngine.Random.Range(0, int.MaxValue);


		// Passed by ref, so the deck built there is stored in settings.theDeck before the round
		// reads the settings.
		SetupDeckForSeed(ref settings.theDeck, currentSeed);
		
		currentRound.InitRoundWith(settings);
		UpdateGameLayout(Screen.orientation);
		currentRound.OnUpdateLayout(Screen.orientation,SettingsManager.Instance.CurrentSettings.LandscapeCompact);
	}

	/// <summary>
	/// Reads the type of currentRound, so it must run after the round component is added. A null
	/// deck is created and filled with the suit setting and Spider deck size, or with 4 suits and
	/// the Solitaire size; an existing deck is reshuffled with the seed.
	/// </summary>
	void SetupDeckForSeed(ref Deck deck, int seed) {
		if(deck == null) {
			deck = new Deck();
			deck.FillDeck(deckGenerator, currentRound is SpiderRound ? SettingsManager.Instance.CurrentSettings.NumberOfSuits : 4, seed, currentRound is SpiderRound ? CONSTANTS.SPIDER_DECK_SIZE : CONSTANTS.SOLITAIRE_DECK_SIZE);
		}
		else {
			deck.ShuffleWithSeed(seed);
		}
	}

	//puts all cards in deck in the same location
	void SnapDeckToPosition(Deck deck, Transform point) {
		for (int i = 0; i < deck.GetCurrentSize(); i++)
		{
			iTween.Stop(deck.GetCardForDeckIndex(i));
			deck.GetCardForDeckIndex(i).GetComponent<Card>().SnapToObject (point, Vector3.zero, 0.0f, iTween.EaseType.linear, -500.0f);
		}
	}

	void FinishRound() {
		
		// The seed is cleared first; a caller that wants the same deal must keep it, as
		// OnRestartRound does.
		currentSeed = -1;

		if(currentRound != null) {
			// A won round is already counted in OnRoundFinished, so only an unwon round is counted
			// here and each round counts once.
			if (!currentRound.DidWinRound)
				currentStatistics.RoundsPlayed += 1;
			
			currentRound.DestroyRound ();
			currentRound = null;
			
			// Clearing the saved board makes the next PrepareNewRound deal a new deck instead of
			// resuming.
			if(savedGame != null && savedGame.CardsInfo != null)
				savedGame.CardsInfo = null;
		}
		moves = 0;
		gameTime = 0.0f;
        didUseUndo = false;
        didUseHint = false;
        // The clock stays stopped until the next round has started.
        isGameRunning = false;
		cardBlockingPanel.SetActive(false);
		cardBlockingPanel.GetComponent<Canvas>().enabled = false;
	}

	//EVENT HANDLERS

	void HandleSettingChanged(string shortCode) {
		// Any setting code other than these five triggers a relayout of the cards and the round.
		if(shortCode != "card_back" &&
				shortCode != "background" &&
				shortCode != "card_style" &&
                shortCode != "number_suits" &&
				shortCode != "scoring") {
			UpdateGameLayout(Screen.orientation);
			if(currentRound != null)
				currentRound.OnUpdateLayout(SettingsManager.Instance.CurrentSettings.LandscapeCompact);
		}

		// Font settings only raise OnCardFontChange; landscape_mode also switches maps, and it
		// logs the landscape style when the screen is not in portrait.
		if(shortCode == "card_font" || shortCode == "font_size") {
			if(OnCardFontChange != null) {
				OnCardFontChange();
            }

        }
        else if(shortCode == "landscape_mode") {
			UpdateGameLayout(Screen.orientation);
			UpdateMap(Screen.orientation);

			if (Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
				Manager.Client.SendEventHit("Landscape" + (SettingsManager.Instance.CurrentSettings.LandscapeCompact ? "Compact" : "Standard"), "no_action", string.Empty, -1, false); 
		}	
	}

	/// <summary>
	/// Index 1 is used only with the compact setting in LandscapeLeft or LandscapeRight. The new
	/// map is activated and handed to the round before the old one is deactivated, and it becomes
	/// the drag root.
	/// </summary>
	void UpdateMap(ScreenOrientation orientation) {
		int oldMapIndex = currentMapIndex;
		currentMapIndex = SettingsManager.Instance.CurrentSettings.LandscapeCompact && (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight) ? 1 : 0;
		maps[currentMapIndex].gameObject.SetActive(true);

		if(currentRound != null)
			currentRound.OnSwitchToMap(maps[currentMapIndex]);
		DraggedCardsRoot = maps[currentMapIndex].gameObject;

		if(oldMapIndex != currentMapIndex)
			maps[oldMapIndex].gameObject.SetActive(false);
	}

	//LAYOUT

	Vector2 GetCardSizeSolitaire() {
		// Portrait uses width/8.25; landscape uses (width-40)/12, or /11 when compact. The width
		// is truncated and scaled by CardSize, the height is the truncated width*1.4, and both are
		// divided by the canvas scale factor. A 1080-pixel portrait screen with multiplier 1 and
		// scale factor 2 gives 130.9, truncated to 130, height 182, result 65 by 91.
		bool isLandscape = Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown;

		float cardWidth = 0.0f;
		if(isLandscape)
		{
			if(SettingsManager.Instance.CurrentSettings.LandscapeCompact) {
				cardWidth = (Screen.width - 40) / 11.0f;
			}
			else {
				cardWidth = (Screen.width - 40) / 12.0f;
			}
		}
		else
			cardWidth = Screen.width / 8.25f;

		float cardHeight = cardWidth * 1.4f;

		float multiplier = SettingsManager.Instance.CurrentSettings.CardSize;
		cardWidth = (int)cardWidth * multiplier;
		cardHeight = (int)(cardWidth * 1.4f);
 
		return new Vector2(cardWidth, cardHeight) / RootCanvas.scaleFactor;
	}

	/// <summary>
	/// Same steps as the Solitaire sizing with Spider divisors: width/10 in portrait,
	/// (width-40)/10.5 in landscape, /11 when compact. A 1080-pixel portrait screen with multiplier
	/// 1 gives 108 wide and 151 high before the scale factor.
	/// </summary>
	Vector2 GetCardSizeSpider()
    {
		bool isLandscape = Screen.orientation != ScreenOrientation.Portrait && Screen.orientation != ScreenOrientation.PortraitUpsideDown;

		float cardWidth = 0.0f;
		if (isLandscape)
		{
			if (SettingsManager.Instance.CurrentSettings.LandscapeCompact)
			{
				cardWidth = (Screen.width - 40) / 11.0f;
			}
			else
			{
				cardWidth = (Screen.width - 40) / 10.5f;
			}
		}
		else
			cardWidth = Screen.width / 10f;

		float cardHeight = cardWidth * 1.4f;

		float multiplier = SettingsManager.Instance.CurrentSettings.CardSize;
		cardWidth = (int)cardWidth * multiplier;
		cardHeight = (int)(cardWidth * 1.4f);

		return new Vector2(cardWidth, cardHeight) / RootCanvas.scaleFactor;
	}

	//checks if cards need resizing based on orientation and re-sizes them
	void UpdateGameLayout(ScreenOrientation orientation) {
		// Scenes other than Spider use the Solitaire sizing. Everything below runs only when the
		// size has changed, since Update calls this method every frame.
		Vector2 oldCardSize = currentCardSize;
		
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "Spider")
		{
			currentCardSize = GetCardSizeSpider();

        }
        else
        {
			currentCardSize = GetCardSizeSolitaire();
        }
		if(oldCardSize != currentCardSize) {
			if(OnCardSizeChange != null)
				OnCardSizeChange(currentCardSize);				
			

			Manager.Client.SendEventHit(orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown ? "Portrait" : "Landscape" + (SettingsManager.Instance.CurrentSettings.LandscapeCompact ? "Compact" : "Standard"), "no_action", string.Empty, -1, false); 

			
			if(currentRound != null) {
				UpdateMap(orientation);
				currentRound.OnUpdateLayout(SettingsManager.Instance.CurrentSettings.LandscapeCompact);
			}			
			
			menuBarAspectRatioFitter.aspectRatio = orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown ? 11.6f : 19f;
		}
	}

    #region Google Play Achievements
	/// <summary>
	/// The goals are nested: the 5000 goal gets progress while RoundsPlayed is at most 5000, and
	/// each smaller goal only while the count is within it. With 300, progress goes to 5000, 1000
	/// and 500 but not 100; above 5000 nothing is sent.
	/// </summary>
	void CheckRegularAchievements()
    {
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "Solitaire")
		{
			if (currentStatistics.RoundsPlayed <= 5000)
			{
				SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_PLAYED_5000_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 5000);
				if (currentStatistics.RoundsPlayed <= 1000)
				{
					SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_PLAYED_1000_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 1000);
					if (currentStatistics.RoundsPlayed <= 500)
                    {
						SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_PLAYED_500_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 500);
						if (currentStatistics.RoundsPlayed <= 100)
						{
							SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_PLAYED_100_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 100);
						}
					}
				}
			}
		}
		else if (sceneName == "Spider")
        {
			if (currentStatistics.RoundsPlayed <= 5000)
			{
				SocialManager.instance.SubmitIncrementalAchievement("SPIDER_PLAYED_5000_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 5000);
				if (currentStatistics.RoundsPlayed <= 1000)
				{
					SocialManager.instance.SubmitIncrementalAchievement("SPIDER_PLAYED_1000_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 1000);
					if (currentStatistics.RoundsPlayed <= 500)
					{
						SocialManager.instance.SubmitIncrementalAchievement("SPIDER_PLAYED_500_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 500);
						if (currentStatistics.RoundsPlayed <= 100)
						{
							SocialManager.instance.SubmitIncrementalAchievement("SPIDER_PLAYED_100_ACHIEVEMENT_ID", currentStatistics.RoundsPlayed, 100);
						}
                    }
                }
            }
        }
    }
	/// <summary>
	/// Called only from the winning branch of OnRoundFinished, after RoundsWon and the streaks were
	/// updated for this win.
	/// </summary>
	void CheckWinnableAchievements()
    {
		string sceneName = SceneManager.GetActiveScene().name;
		if (sceneName == "Solitaire")
		{
			//reward from submenu
			if (SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
			{
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_DRAW_1_ACHIEVEMENT_ID");
			}
			else if (SettingsManager.Instance.CurrentSettings.DrawNumber == 3)
			{
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_DRAW_3_ACHIEVEMENT_ID");
			}
			//any other round special rewards
			if (gameTime < 300f) // fastest round in less than 5 minutes (300 seconds)
			{
				// gameTime is in seconds: a 100-second win earns both speed achievements, a
				// 200-second win only this one.
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_FAST_5_ACHIEVEMENT_ID");
				if (gameTime < 120f) // fastest round in less than 2 minutes (120 seconds)
				{
					SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_FAST_2_ACHIEVEMENT_ID");
				}
			}

			//3 wins in a row
			if (currentStatistics.RoundsWonInARow >= 3)
            {
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_3_IN_A_ROW_ACHIEVEMENT_ID");
				if (currentStatistics.RoundsWonInARow >= 5)
                {
					SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_5_IN_A_ROW_ACHIEVEMENT_ID");
					if (currentStatistics.RoundsWonInARow >= 10)
                    {
						SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_10_IN_A_ROW_ACHIEVEMENT_ID");
					}
				}
            }


			//rounds won or incremental achievement
			if(currentStatistics.RoundsWon <= 500)
            {
				// With RoundsWon at 60, progress goes to the 500 and 100 goals, not to the 50 or
				// 25 goals.
				SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_WINS_500_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 500);
				if (currentStatistics.RoundsWon <= 100)
				{
					SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_WINS_100_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 100);
					if (currentStatistics.RoundsWon <= 50)
					{
						SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_WINS_50_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 50);
						if (currentStatistics.RoundsWon <= 25)
						{
							SocialManager.instance.SubmitIncrementalAchievement("SOLITAIRE_WINS_25_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 25);
						}
					}
				}
			}

			//10 wins without using hint
			if (currentStatistics.RoundsWonWithoutHint >= 10)
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_NO_HINT_ACHIEVEMENT_ID");

			//win no undo
			if (!didUseUndo)
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_NO_UNDO_ACHIEVEMENT_ID");


			//win with 100 moves or more
			if (moves >= 100)
				SocialManager.instance.SubmitCompletedAchievement("SOLITAIRE_MOVES_ACHIEVEMENT_ID");

		}
		else if (sceneName == "Spider")
		{ //Assumes a win is guaranteed
			//submit achievements for each max class
			if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 1)
			{
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_1_SUIT_ACHIEVEMENT_ID");
			}

			else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 2)
			{
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_2_SUITS_ACHIEVEMENT_ID");
			}

			else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 4)
			{
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_4_SUITS_ACHIEVEMENT_ID");
			}

			//wins in a row starting with max suit
			if (currentStatistics.RoundTypesWinInARow == 3)
            {
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_SUIT_SERIES_ACHIEVEMENT_ID");
            }

			//5 wins in a row
			if (currentStatistics.RoundsWonInARow >= 5)
			{
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_5_IN_A_ROW_ACHIEVEMENT_ID");
			}

			//rounds won or incremental achievement
			if (currentStatistics.RoundsWon <= 500)
			{
				SocialManager.instance.SubmitIncrementalAchievement("SPIDER_500_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 500);
				if (currentStatistics.RoundsWon <= 100)
				{
					SocialManager.instance.SubmitIncrementalAchievement("SPIDER_WINS_100_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 100);
					if (currentStatistics.RoundsWon <= 50)
					{
						SocialManager.instance.SubmitIncrementalAchievement("SPIDER_WINS_50_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 50);
						if (currentStatistics.RoundsWon <= 25)
						{
							SocialManager.instance.SubmitIncrementalAchievement("SPIDER_WINS_25_ACHIEVEMENT_ID", currentStatistics.RoundsWon, 25);
						}
					}
				}
			}

			//10 wins without using hint
			if (currentStatistics.RoundsWonWithoutHint >= 10)
            {
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_NO_HINT_ACHIEVEMENT_ID");
			}

			//5 wins without undo
			if (currentStatistics.RoundsWonWithoutUndo >= 5)
			{
				SocialManager.instance.SubmitCompletedAchievement("SPIDER_NO_UNDO_ACHIEVEMENT_ID");

			}

		}
        
    }

	/// <summary>
	/// A score goes only to the leaderboard for the current suit count or draw number; other
	/// values, or scoring switched off, send nothing.
	/// </summary>
	void SubmitScores()

    {
		if (SettingsManager.Instance.CurrentSettings.ScoringEnabled)
		{
			string sceneName = SceneManager.GetActiveScene().name;
			if (sceneName == "Spider")
			{
				if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 1)
				{
					SocialManager.instance.SubmitScore("SPIDER_1_SUIT_LEADERBOARD_ID", GameRound.CurrentScore);

				}
				else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 2)
				{
					SocialManager.instance.SubmitScore("SPIDER_2_SUITS_LEADERBOARD_ID", GameRound.CurrentScore);
				}
				else if (SettingsManager.Instance.CurrentSettings.NumberOfSuits == 4)
				{
					SocialManager.instance.SubmitScore("SPIDER_4_SUITS_LEADERBOARD_ID", GameRound.CurrentScore);
				}
			}
			else if (sceneName == "Solitaire")
			{
				if (SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
				{
					SocialManager.instance.SubmitScore("SOLITAIRE_DRAW_1_LEADERBOARD_ID", GameRound.CurrentScore);
				}
				else if (SettingsManager.Instance.CurrentSettings.DrawNumber == 3)
				{
					SocialManager.instance.SubmitScore("SOLITAIRE_DRAW_3_LEADERBOARD_ID", GameRound.CurrentScore);
				}
			}
		}
		else
		{
			print("Scoring not enabled!");
		}
	
	}
    #endregion

	/// <summary>
	/// An open settings menu stops the clock; closing it sets isGameRunning back to true.
	/// </summary>
	void OnIsSettingsOpen(bool isOpen) {
		isGameRunning = !isOpen;
	}
}
