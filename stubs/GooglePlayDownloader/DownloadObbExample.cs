// Stand-in for the Google Play OBB Downloader plug-in (its DownloadObbExample sample script).
using UnityEngine;

/// The game ships whole here, with no APK expansion (OBB) file, so there is nothing to fetch.
public class DownloadObbExample : MonoBehaviour
{
    public void OnFetchObbClicked()
    {
        Debug.Log("DownloadObbExample: no OBB expansion file to fetch; the game data is all present.");
    }
}
