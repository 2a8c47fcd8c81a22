/*
 * Gathers each player as the lobby server loads it into the game scene, then assigns lobby names
 * to the game players. The first arrival starts a timeout. When count reaches totalReadyplayer, or
 * the timeout ends first, CallInitialization waits two seconds and copies names one per frame.
 * Loading the LobbyScene resets all of this for the next match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Prototype.NetworkLobby;
using torrelio.ui.mazemilitia;
using Ixnenor.MazeMilitia.Gameplaycode;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Ixnenor.MazeMilitia.Communication;

public class PlayerLobbyHook : LobbyHook
{
    public int count;

    /// <summary>
    /// Kept parallel with playerNames: index i of each list belongs to the same player.
    /// </summary>
    private List<PlayerId> players = new List<PlayerId>();
    private List<string> playerNames = new List<string>();
    private bool _initializationCalled;
    private MovementEffects.CoroutineHandle timeOutCoroutine;

    #region UnityCallbacks

    void Start()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
    }

    void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
    }

    #endregion

    #region SceneLoadedCallbacks

    private void SceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (scene.name == "LobbyScene")
        {
            players.Clear();
            playerNames.Clear();
            count = 0;
            totalReadyplayer = 0;
            _initializationCalled = false;
        }
    }

    #endregion

    private IEnumerator<float> CallInitialization()
    {
        // Stops the timeout so it cannot start a second run after this one.
        MovementEffects.Timing.KillCoroutines(timeOutCoroutine);

        _initializationCalled = true;

        yield return MovementEffects.Timing.WaitForSeconds(2.0f);

        for (int i = 0; i < players.Count; i++)
        {
            players[i].PlayerName = playerNames[i];
            yield return 0.0f;
        }

        _initializationCalled = false;
    }

    private IEnumerator<float> InitializationTimeout()
    {
        // Waits one second per loop, so the timeout lasts timeOutForInitializationMessage seconds;
        // with 10 it fires after about 10 seconds.
        for (int i = 0; i < LobbyManager.s_Singleton.timeOutForInitializationMessage; i++)
        {
            yield return MovementEffects.Timing.WaitForSeconds(1.0f);
        }

        // Skipped while a run is already in progress; the count path kills this coroutine before
        // it gets here.
        if (!_initializationCalled)
        {
            DebugHelper.Log("Calling initialization after timeout");
            MovementEffects.Timing.RunCoroutine(CallInitialization());
        }
    }

    public override void OnLobbyServerSceneLoadedForPlayer(NetworkManager manager, GameObject lobbyPlayer,
        GameObject gamePlayer)
    {
        DebugHelper.Log("New Player in lobbyHook");

        // A null lobbyPlayer is ignored and not counted.
        if (lobbyPlayer == null)
            return;

        if(count == 0)
        {
            timeOutCoroutine = MovementEffects.Timing.RunCoroutine(InitializationTimeout());
        }

        count++;

        LobbyPlayer localPlayer = lobbyPlayer.GetComponent<LobbyPlayer>();


        PlayerManager player = gamePlayer.GetComponent<PlayerManager>();
        players.Add(player.playerId);
        playerNames.Add(localPlayer.playerName);

        gamePlayer.name = player.playerId.PlayerName;

        DebugHelper.Log("List Of Players in lobbyHook :" + players.Count);

        // Exact equality: initialization starts only on the arrival that brings count to
        // totalReadyplayer.
        if (count == totalReadyplayer)
        {
            MovementEffects.Timing.RunCoroutine(CallInitialization());
        }
    }
}
