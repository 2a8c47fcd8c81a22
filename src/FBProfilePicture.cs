/*
 * Loads Facebook profile pictures as textures for a user id or URL. Each public static entry point
 * first checks FB.IsLoggedIn and then passes the request to the shared FBGraphUtility.instance
 * loader, which returns the texture through the caller's callback. When the check fails, the
 * callback is called at once with null, so callers must handle a null texture. A private nested
 * helper works in two steps: it asks the Graph API for the picture URL, then loads that URL.
 */
using com.ixnenor.mazemilitia;
using UnityEngine;
using Facebook.Unity;
using System;

public class FBProfilePicture
{
    /// <summary>
    /// Appended to a user id to form the Graph request; for example, uid "123" gives
    /// "123?fields=picture.fields(url)".
    /// </summary>
    private static string fbURL = "?fields=picture.fields(url)";
    private static Action<Texture> OnTexture;

    public static void GetProfilePicture(string uid, Action<Texture> callBack = null)
    {
        if (FB.IsLoggedIn)
        {
            DebugHelper.Log(MyFB.Instance.GetPictureQuery(uid));
            FBGraphUtility.instance.LoadImgFromGraphURL(MyFB.Instance.GetPictureQuery(uid), callBack);
        }
        else
        {
            if (callBack != null)
                callBack(null);
        }
    }

    /// <summary>
    /// Width and height are passed unchanged to the picture query builder, including when they are
    /// null.
    /// </summary>
    public static void GetProfilePictureBySize(string uid, Action<Texture> callBack = null, int? width = null,
        int? height = null)
    {
        if (FB.IsLoggedIn)
        {
            DebugHelper.Log(MyFB.Instance.GetPictureQuery(uid, width, height));
            FBGraphUtility.instance.LoadImgFromGraphURL(MyFB.Instance.GetPictureQuery(uid, width, height), callBack);
        }
        else
        {
            if (callBack != null)
                callBack(null);
        }
    }

    public static void GetProfilePictureByGraphUrl(string url, Action<Texture> callback)
    {
        // A null or empty URL is handled the same as being logged out: the callback gets null.
        if (FB.IsLoggedIn && !string.IsNullOrEmpty(url))
        {
            FBGraphUtility.instance.LoadImgFromGraphURL(url, callback);

        }
        else
        {
            if (callback != null)
                callback(null);
        }
    }

    public static void GetProfilePictureByWebUrl(string url, Action<Texture> callback)
    {
        if (FB.IsLoggedIn && !string.IsNullOrEmpty(url))
        {
            FBGraphUtility.instance.LoadImgFromURL(url, callback);
        }
        else
        {
            if (callback != null)
                callback(null);
        }
    }

    private class FbProfilePictureHelper
    {
        private Action<Texture> _onTexture;

        public void GetProfilePictureHelper(string uid, Action<Texture> callBack = null)
        {
            // A null callBack keeps whatever callback an earlier call on this instance stored.
            if (callBack != null)
            {
                _onTexture = callBack;
            }

            DebugHelper.Log("get profile picture call...");
            string apiURL = uid + fbURL;
            FB.API(apiURL, HttpMethod.GET, GetPlayerProfileCallback);
        }
        
        private void GetPlayerProfileCallback(IGraphResult result)
        {
            // On a Graph error this only logs and returns, so the stored callback is not called.
            if (result.Error != null)
            {
                DebugHelper.LogError(result.Error);
                return;
            }
        
            string url = FBGraphUtility.instance.DeserializePictureURL(result.ResultDictionary);
            FBGraphUtility.instance.LoadImgFromURL(url, _onTexture);
        }
    }
}
