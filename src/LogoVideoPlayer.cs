/*
 * At startup on a device build, requests the OBB fetch, then waits one second. If no language has
 * been stored yet, it shows the language selection box; otherwise it picks a loading screen.
 * Picking one chooses a random set, stores it in player prefs, shows the loading panel and, half a
 * second later, enables the internet time object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class LogoVideoPlayer : MonoBehaviour
{
    public LoadingPanel loadingScreen;
    public List<int> loadingIndex = new List<int>() { 2, 3, 1, 5, 4, 6 };

    public GameObject internetTime;
    public GameObject languageSelectionBox;
    public DownloadObbExample obbDownloader;

    private bool _isLogoRevealPlayed = false;
    IEnumerator Start()
    {
        if (!Application.isEditor)
         {
            obbDownloader.OnFetchObbClicked();
        }
        yield return new WaitForSeconds(1);

        // A missing key reads as 0, so a first launch shows the language box instead of a loading
        // screen.
        if (PlayerPrefs.GetInt("languageSelected", 0) == 0)
        {
            languageSelectionBox.SetActive(true);
        }
        else
        {
            DecideLoadingScreen();
        }

        
    }

    public void DecideLoadingScreen()
    {
        // With int arguments, Random.Range excludes the upper bound, so the set number is 1 to 6.
        int currentLoadingIndex = Random.Range(1, 7);
        PlayerPrefs.SetInt("loadingIndexOnFirstScreen", currentLoadingIndex);
        loadingScreen.loadingSetNo = currentLoadingIndex;
        loadingScreen.gameObject.SetActive(true);
        this.InvokeAction(GetTime, 0.5f);
    }

    private void GetTime()
    {
        // If no internet time object is assigned, this call does nothing.
        if (internetTime != null)
        {
            internetTime.SetActive(true);
            return;
        }
    }

    private void LoadNextScene()
    {
        Utility.LoadScene("Mainmenu", false);
    }

    private void OnApplicationPause(bool isPaused)
    {
        if(!isPaused && _isLogoRevealPlayed)
        {
            DecideLoadingScreen();
        }
    }
}
