/*
 * Runs a Facebook share as a chain of SDK callbacks. Setup starts the SDK if it is not yet
 * initialized. OnInit then activates the app and asks for publish permission. OnLogin shares once
 * the user is logged in, and OnShare sends a social hit to Google Analytics when a share succeeds.
 * Calling Share while logged out goes back to Setup, so one Share call ends in a share once login
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class FacebookManager : SingletonBehaviour<FacebookManager>
{
    public string AppID;

    public string ShareLinkUrl;
    public string ShareLinkTitle;
    public string ShareLinkDescription;

    public void Setup()
    {
        print("Facebook: Setup");
        if (!FB.IsInitialized)
        {
            FB.Init(AppID, null, true, true, true, false, true, null, "en_US", null, OnInit);
        }
        else
        {
            RequestLogin();
        }
    }

    protected void OnInit()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            print("Facebook: Initialized SDK");
            RequestLogin();
        }
        else
        {
            print("Facebook: Failed to initialize SDK");
        }
    }

    public void RequestLogin()
    {
        print("Facebook: RequestLogin");
        FB.LogInWithPublishPermissions(new List<string>()
        {
            "publish_actions"
        }, OnLogin);
    }

    protected void OnLogin(ILoginResult loginResult)
    {
        print("Facebook: OnLogin");

        if (loginResult.Error == null)
        {
            // An error-free login result can still leave FB.IsLoggedIn false, and then the chain
            // stops without printing anything.
            if (FB.IsLoggedIn)
            {
                print("Facebook: Logged in");
                Share();
            }
        }
        else
        {
            print(string.Format("Facebook: Failed to login with error: {0}", loginResult.Error));
        }
    }

    public void Share()
    {
        if (FB.IsLoggedIn)
        {
            // ShareLinkUrl must hold an absolute URI, because new Uri throws on null or relative
            // text before the share starts.
            FB.ShareLink(new Uri(ShareLinkUrl), ShareLinkTitle, ShareLinkDescription, null, OnShare);
            print(ShareLinkDescription);
        }
        else
        {
            Setup();
        }
    }

    protected void OnShare(IShareResult shareResult)
    {
        if (string.IsNullOrEmpty(shareResult.Error))
        {
            // A share the user cancelled does not count as a social hit.
            if (!shareResult.Cancelled)
            {
                SA.Analytics.Google.Manager.Client.SendSocialHit("Share", "Facebook", string.Empty);
            }
        }
        else
        {
            print(string.Format("Facebook: Failed to share with error: {0}", shareResult.Error));
        }
    }
}
