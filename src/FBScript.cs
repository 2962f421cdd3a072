/*
 * Runs the Facebook invite flow. Invite plays a click and initializes the SDK, then SetInit posts
 * through SocialNetworks at once if a user is logged in or asks for login first. AuthCallback
 * posts only after a successful login, and game time is paused while Facebook's UI hides the game.
 */
using UnityEngine;
using Facebook;

public class FBScript : MonoBehaviour
{
    public static FBScript instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public void FBInit()
    {
        FB.Init(SetInit, OnHideUnity);
    }

    void SetInit()
    {
        Debug.Log("FB Init");
        if (FB.IsLoggedIn)
        {
            Debug.Log("Logged in");
            InviteFriend();
        }
        else
        {
            FBLogin();
        }
    }

    /// <summary>
    /// A timeScale of 0 stops scaled time while the game is hidden, and 1 restores normal speed.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    void FBLogin()
    {
        // Requests the two listed permissions; the result arrives in AuthCallback.
        FB.Login("user_about_me, user_birthday", AuthCallback);
    }

    void AuthCallback(FBResult result)
    {

        if (FB.IsLoggedIn)
        {
            Debug.Log("FB login worked");
            InviteFriend();
        }
        else
        {
            Debug.Log("FB login fail");
        }

    }

    void InviteFriend()
    {
        SocialNetworks.instance.PostFacebook();
    }

    public void Invite()
    {
        GameSounds.instance.Click();
        // Every tap calls FB.Init and runs the SetInit check again.
        FBInit();
    }
}
