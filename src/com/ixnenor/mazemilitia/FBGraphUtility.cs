using System;
using System.Collections.Generic;
using Facebook.Unity;
using MovementEffects;
using UnityEngine;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Loads Facebook pictures: through a Graph query, or from a picture address. Every callback
    /// gets the texture, or null when there is none, so callers always hear back.
    /// </summary>
    public class FBGraphUtility
    {
        private static FBGraphUtility _instance;

        public static FBGraphUtility instance
        {
            get
            {
                if (_instance == null)
                    _instance = new FBGraphUtility();
                return _instance;
            }
        }

        /// <summary>
        /// A picture query such as "/{id}/picture?g&width=50". Graph answers with the image
        /// itself, or with its address (redirect=false, or a "picture" field), which is then
        /// downloaded.
        /// </summary>
        public void LoadImgFromGraphURL(string graphQuery, Action<Texture> callback)
        {
            FB.API(graphQuery, HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {
                    DebugHelper.LogError("Picture query failed: " + result.Error);
                    Answer(callback, null);
                    return;
                }
                if (result.Texture != null)
                {
                    Answer(callback, result.Texture);
                    return;
                }
                LoadImgFromURL(DeserializePictureURL(result.ResultDictionary), callback);
            });
        }

        /// <summary>
        /// Downloads the image at the address; null for no address or a failed download.
        /// </summary>
        public void LoadImgFromURL(string url, Action<Texture> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                Answer(callback, null);
                return;
            }
            Timing.RunCoroutine(DownloadImage(url, callback));
        }

        /// <summary>
        /// The address in a Graph answer: {"picture":{"data":{"url":...}}} for a picture field,
        /// {"data":{"url":...}} for a picture edge asked with redirect=false. Null without one.
        /// </summary>
        public string DeserializePictureURL(IDictionary<string, object> result)
        {
            if (result == null)
                return null;
            IDictionary<string, object> picture;
            if (Facebook.Unity.Utilities.TryGetValue(result, "picture", out picture))
                result = picture;
            IDictionary<string, object> data;
            string url;
            if (Facebook.Unity.Utilities.TryGetValue(result, "data", out data) && Facebook.Unity.Utilities.TryGetValue(data, "url", out url))
                return url;
            return null;
        }

        IEnumerator<float> DownloadImage(string url, Action<Texture> callback)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
                yield return Timing.WaitForOneFrame;
            if (!string.IsNullOrEmpty(www.error))
            {
                DebugHelper.LogError("Picture not downloaded from " + url + ": " + www.error);
                Answer(callback, null);
            }
            else
            {
                Answer(callback, www.texture);
            }
        }

        static void Answer(Action<Texture> callback, Texture texture)
        {
            if (callback != null)
                callback(texture);
        }
    }
}
