/*
 * Thin wrappers that Unity UI events can call to log in to Facebook with read permissions, log
 * out, or share a fixed store link with an empty title and description.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class FacebookScript : MonoBehaviour
{
    public void FacebookLogin()
    {
        List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(permissions);
    }

    public void FacebookLogout()
    {
        FB.LogOut();
    }

    public void ShareFB()
    {
        FB.ShareLink(new System.Uri("https://play.google.com/store/apps/details?id=com.ElmeTra.JumpSquad"), string.Empty, string.Empty, null);
    }
}
