using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialManager : MonoBehaviour
{
	//Code for the Class implementation
	public enum ScoreType
	{
		timeAndroid,
		timeiOS
	}

	//Public Declarations
	public static SocialManager instance = null;
	public delegate void SocialCallback();
	public static event SocialCallback OnScoresLoaded;
	public ILeaderboard[] m_Leaderboards;
	public IAchievement[] m_AchievementsList;
	public GameObject m_AchievementsButton;

	//Private Declarations
	private Achievement[] achievementIDs;

	//===============================================================================
	//MonoBehaviour Functions
	void Awake()
	{
		//Don't destroy on load
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);    
			return;
		}
		DontDestroyOnLoad(gameObject);

		#if UNITY_ANDROID
		//Initialize and activate the Google Play Platform
		PlayGamesPlatform.Activate();
		
		//Authenticate the user
		Social.localUser.Authenticate((bool success) =>
		{
			//Process the Authention results
			ProcessAuthentication(success);
		});
		#endif
	}

	//===============================================================================
	//Public Functions
	public void ReloadScores()
	{
	}

	public void SubmitScore(string leaderboardID, long score)
	{
		if (Social.localUser.authenticated) 
		{
			//Report score
			Social.ReportScore (score, leaderboardID, (bool success) => 
			                    {
				//Process the submitted score
				ProcessSubmittedScore(success);
			});
		}
		else
		{
			print("Could not submit score to leaderboard " + leaderboardID + ", leaderboards are not initialized");
		}
	}


	public void SubmitCompletedAchievement(string achievementID)
	{
		if (Social.localUser.authenticated) 
		{
			Social.ReportProgress (achievementID, 100, (bool success) => 
			                       {
				ProcessSubmittedAchievement(success);
			});
		}
		else
		{
			print("Could not report progress for achievement " + achievementID + ", achievements are not initialized");
		}
	}

	public void SubmitIncrementalAchievement(string achievementID, double amount, int steps)
	{
		if (Social.localUser.authenticated)
		{
			#if UNITY_ANDROID
			PlayGamesPlatform lPlatform = (PlayGamesPlatform)Social.Active;
			lPlatform.IncrementAchievement (achievementID, 1, (bool success) => 
			                                {
				ProcessSubmittedAchievement(success);
			});
			#endif
		}
		else
		{
			print("Could not report progress on achievement " + achievementID + ", achievements are not initialized. Saving progress locally though.");
		}
	}

	public void EnableLeaderboardsUI()
	{
		//Show native leaderboard UI
		Social.ShowLeaderboardUI ();
	}

	public void EnableAchievementsUI()
	{
		//Show native achievement UI
		Social.ShowAchievementsUI ();
	}

	//===============================================================================
	//Private Functions
	void ProcessAuthentication(bool success)
	{
		//If user authenticated
		if (success) 
		{
			//prints the username
			print(Social.Active.localUser.userName);
			
			print("Authentication successful!");

			LoadLeaderBoards();
		}
		else
		{
			print("Authentication failed.");
		}
	}

	void LoadLeaderBoards()
	{
		Social.LoadAchievements(ProcessLoadedAchievements);
	}

	//Process loaded leaderboards score
	void ProcessLoadedScores(bool success)
	{
		if (success) 
		{
			if (OnScoresLoaded != null)
				OnScoresLoaded();
		}
		else
		{
			print ("Loading scores failed :(");
		}
	}

	//Process loaded achievements
	void ProcessLoadedAchievements(IAchievement[] achievements)
	{
		if (achievements.Length == 0)
			Debug.Log ("Error: no achievements found");
		else
		{
			Debug.Log ("Got " + achievements.Length + " achievements");
			
			m_AchievementsList = achievements;
		}
	}

	void ProcessSubmittedScore(bool success)
	{
		if (success)
		{
			print("Score reported successfully!");
		}
		else
		{
			print("Score was not submitted. :(");
		}
	}

	void ProcessSubmittedAchievement(bool success)
	{
		if (success)
		{
			print("Acehievement reported successfully!");
		}
		else
		{
			print("Acehievement was not submitted. :(");
		}
	}
}
