/*
 * Offers the same Facebook login, logout and link-share wrappers as FacebookScript, plus a
 * canShare flag that UpdateUI turns into the share button's state.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShareFBLink : MonoBehaviour
{
    public bool canShare;

    public Button shareButton;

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

    /// <summary>
    /// Only clears the flag; UpdateUI must run afterward for the button to change.
    /// </summary>
    public void HideShareFB()
    {
        canShare = false;
    }

    /// <summary>
    /// The disabled state also sets the image alpha to 0, which makes the button invisible as well
    /// as non-interactive.
    /// </summary>
    public void UpdateUI()
    {
        if (canShare)
        {
            shareButton.interactable = true;
            shareButton.image.color = new Color(1, 1, 1, 1);
        }
        else
        {
            shareButton.interactable = false;
            shareButton.image.color = new Color(1, 1, 1, 0);
        }
    }
}
