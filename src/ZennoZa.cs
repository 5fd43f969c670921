/*
 * Shares messages on Facebook and Twitter. Facebook posts open a feed dialog straight away when
 * logged in. Otherwise the message is held, a login is started, and Callback posts it once the
 * login succeeds. Twitter posts get the action link appended and go out only if the Twitter bridge
 * reports it is available.
 */
using UnityEngine;
using System;

public class ZennoZa : UnityEngine.Object
{

    public bool isInit;

    public string AppId = "YOUR_FACEBOOK_APP_ID";
 
    public string FeedToId = string.Empty;
    public string FeedLink = "http://m.studio.example/fingertip";
    public string FeedLinkName = "Fingertip Tennis";
    public string FeedLinkCaption = "Fingertip Tennis";
    public string FeedLinkDescription = string.Empty;
    public string FeedPicture = "http://m.studio.example/fingertip/fb.png";
    public string Redirect = "http://m.studio.example/redirect.html";
    public string FeedMediaSource = string.Empty;
    public string FeedActionName = "Play";
    public string FeedActionLink = "http://m.studio.example/fingertip";
    public string FeedReference = string.Empty;

    public static string AvatarBaseURL = "http://m.studio.example/fingertip/avatars/";

    public ZennoZa()
    {
        // Creating a ZennoZa starts Facebook initialisation; isInit turns true only in the
        // callback.
        FB.Init(OnInitComplete, OnHideUnity, null);
    }


    public void OnInitComplete()
    {
        Debug.Log("OnInitComplete");
        isInit = true;
    }
    public void OnHideUnity(bool isGameShown)
    {
        Debug.Log("OnHideUnity -> isGameShown -> " + isGameShown);
    }

    /// <summary>
    /// Holds the message waiting for a login, and empty means none. Callback also runs after each
    /// feed post, when this is already empty, so nothing is reposted.
    /// </summary>
    private string nextMensaje = string.Empty;
    public void Login()
    {
        FB.Login(string.Empty, Callback);
    }

    private void Callback(FBResult result)
    {
        Debug.Log("CALLBACK ->" + result.Error);
        if (FB.IsLoggedIn)
        {
            if (nextMensaje != string.Empty)
            {
                postFacebook(nextMensaje);
            }
        }
        else
        {
            Debug.Log("USUARIO NO AUTENTICADO CON FACEBOOK");
        }
    }

    /// <summary>
    /// Works like postFacebook(mensaje), except the feed picture is imageUrl.
    /// </summary>
    public void postFacebook(string mensaje, string imageUrl)
    {
        if (FB.IsLoggedIn)
        {
            nextMensaje = string.Empty;
            FB.Feed(string.Empty, FeedLink, FeedLinkName, FeedLinkCaption, mensaje, imageUrl, string.Empty, FeedActionName, FeedActionLink, string.Empty, null, Callback);
        }
        else
        {
            nextMensaje = mensaje;
            Login();
        }
    }

    public void postFacebook(string mensaje)
    {
        if (FB.IsLoggedIn)
        {
            nextMensaje = string.Empty;
            FB.Feed(string.Empty, FeedLink, FeedLinkName, FeedLinkCaption, mensaje, FeedPicture, string.Empty, FeedActionName, FeedActionLink, string.Empty, null, Callback);
        }
        else
        {
            nextMensaje = mensaje;
            Login();
        }
    }

    public void postTwitter(string mensaje)
    {
        // The link is appended before the availability check; if Twitter is unavailable, nothing
        // is posted or reported.
        mensaje = mensaje + " " + FeedActionLink;
        if (TwitterBridge.isTweeterAvailable())
        {
            TwitterBridge.showTwitterFeed(mensaje);
        }

    }

}
