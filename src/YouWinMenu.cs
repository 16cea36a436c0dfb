/*
 * Menu button handlers for the win screen: open a store page chosen by index, send a bug-report
 * analytics event then open a support page, share via the Facebook manager, or show the
 * leaderboard when the local user is signed in.
 */
using UnityEngine;

public class YouWinMenu : MonoBehaviour {

	public void GameButton(int buttonInt)
    {
        string link = string.Empty;
        switch (buttonInt)
        {
            case 0:
            // Any index other than 1 to 4 falls through to the same page as 0.
            default:
                link = "https://play.google.com/store/apps/details?id=com.alrofen.spider&hl=en";
                break;
            case 1:
                link = "https://play.google.com/store/apps/details?id=com.alrofen.solitaire";
                break;
            case 2:
                link = "https://play.google.com/store/apps/details?id=com.alrofen.threePeaksFree";
                break;
            case 3:
                link = "https://play.google.com/store/apps/details?id=com.alrofen.freecell";
                break;
            case 4:
                link = "https://play.google.com/store/apps/details?id=com.alrofen.unitywar";
                break;
        }

        Application.OpenURL(link);
    }

    public void ReportABugButton()
    {
        // The analytics event is sent before the browser opens the support page.
        SA.Analytics.Google.Manager.Client.SendEventHit("BugReport", "no_action", string.Empty, -1, false);
        Application.OpenURL("http://games.example/support");
    }

    public void ShareOnFacebook()
    {
        FacebookManager.Instance.Share();
    }

    public void ViewLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            // Unauthenticated users get only a console message; no sign-in is attempted.
            print("Not authenticated!");
        }
    }
}
