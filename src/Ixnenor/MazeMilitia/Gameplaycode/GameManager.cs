using System;
using System.Collections.Generic;
using System.Linq;
using Ixnenor.MazeMilitia.Communication;
using MovementEffects;
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// Scene singleton that runs a match: the players in it, where they spawn, and its rounds.
    /// A round starts with the freeze time (nobody takes damage), then its clock runs. A player
    /// who has killed all the opponents may go through the gate and wins the round; the round
    /// then starts again, with the time that was left. The round limit is reached when the clock
    /// runs out or enough rounds were won at the gate: the results are shown, and after the
    /// scoreboard's countdown a new round starts with the full time.
    /// The settings (round time, freeze time, round limit, auto fire) are the match's start
    /// data, or the defaults of GameStartData when no match data holder exists. The first round
    /// starts once the local player is ready.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance;

        /// <summary>
        /// Raised when a round starts again, after a gate win or after the results.
        /// </summary>
        public static Action gameRestart;

        /// <summary>
        /// Raised by whoever changes the camera mode (CameraMode reads the CameraManager's).
        /// </summary>
        public static Action cameraModeChanged;

        [Header("Match")]
        public string Mazename = string.Empty;
        public MazeType mazeType = MazeType.One;
        public RoomType roomtype = RoomType.Public;
        public bool isMazeFilterEnable;
        public bool AutoAimOn = true;
        public bl_MiniMap minimap;

        /// <summary>
        /// Weapons a player cannot swap for a dropped gun, and which are not dropped on death:
        /// the melee weapons and the throwables.
        /// </summary>
        public List<string> nonSwitchableWeapons = new List<string> { "Knife", "BaseballBat", "FragGrenade", "RemoteC4" };

        /// <summary>
        /// Whole seconds left on the round's clock. It is the full round time during the freeze.
        /// </summary>
        public int secondsRemainingInRound;

        /// <summary>
        /// The registered players by UniqueId (name and id).
        /// </summary>
        public Dictionary<string, PlayerManager> playerList = new Dictionary<string, PlayerManager>();

        public Action roundLimitReached;
        public Action freezeTimeStart;
        public Action freezeTimePassed;

        /// <summary>
        /// Raised when the round limit is reached, with whether the local player won the match:
        /// the most rounds won at the gate, at least one.
        /// </summary>
        public Action<bool> winMission;

        /// <summary>
        /// Set by the session that made this manager (StartSession). It lives across the session's
        /// scene loads, its match part starts with each room's maze scene, and it goes with the
        /// session's menu (a disconnect loads the menu again).
        /// </summary>
        [NonSerialized]
        public bool isOnlineSession;

        /// <summary>
        /// A session's manager, made in the menu (PhotonLauncher.Connect, a LAN join): the menu's
        /// panels name the maze and the room type through it before the maze scene loads.
        /// </summary>
        public static void StartSession()
        {
            if (!Instance)
            {
                GameObject session = new GameObject("GameManager");
                session.AddComponent<GameManager>().isOnlineSession = true;
                DontDestroyOnLoad(session);
            }
        }

        private PlayerManager _localPlayer;
        private readonly GameStartData _defaultSettings = new GameStartData();
        private CoroutineHandle _roundHandle;
        private bool _isMatchStarted;
        private bool _isRoundRunning;
        private bool _isFreezeTime;
        private bool _isRoundLimitReached;
        private bool _hasLeftRoom;
        private bool _isMazeReady;
        private bool _isGateNotified;
        private int _roundsPlayed;
        private int _respawnIndex = -1;

        #region Properties

        /// <summary>
        /// The player this device controls. Setting it the first time starts the first round and
        /// builds the in-game mission tasks, which listen to this player.
        /// </summary>
        public PlayerManager LocalPlayer
        {
            get { return _localPlayer; }
            set
            {
                if (_localPlayer == value)
                {
                    return;
                }
                _localPlayer = value;
                if (_localPlayer == null)
                {
                    return;
                }

                if (MissionsManager.Instance && !_localPlayer.isInTutorial)
                {
                    MissionTasksInitializer.Instance.InitializeTasksInGame();
                }

                if (!_isMatchStarted && !_hasLeftRoom)
                {
                    // The loading screen stays up until the local player is ready.
                    if (MainMenuManager.Instance)
                    {
                        Timing.RunCoroutine(MainMenuManager.Instance.DisableLoadingPanel(1f));
                    }
                    _isMatchStarted = true;
                    secondsRemainingInRound = RoundTimeInSeconds;
                    StartRound();
                }
                else
                {
                    _localPlayer.ShowPlayerToOthersOnly();
                }
            }
        }

        /// <summary>
        /// Auto fire needs both the match to allow it and the player's own setting.
        /// </summary>
        public bool AutoFireOn
        {
            get
            {
                bool playerWantsAutoFire = DataManager.Instance == null || DataManager.Instance.Gamedata.gameSettings.autoFire;
                return MatchSettings.autoFire && playerWantsAutoFire;
            }
        }

        public CameraMode CameraMode
        {
            get { return CameraManager.Instance != null ? CameraManager.Instance.cameraMode : default(CameraMode); }
        }

        private GameStartData MatchSettings
        {
            get { return MatchDataManager.Instance != null ? MatchDataManager.Instance.gameStartData : _defaultSettings; }
        }

        private int RoundTimeInSeconds
        {
            get { return Mathf.Max(1, MatchSettings.RoundTime) * 60; }
        }

        private InGamePlayUi InGameUi
        {
            get { return MainMenuManager.Instance ? MainMenuManager.Instance.inGamePlayui : null; }
        }

        private Transform SpawnPointsParent
        {
            get { return _isMazeReady && MazeManager.Instance ? MazeManager.Instance.GetCurrenMazeSpawnPointsParent() : null; }
        }

        #endregion Properties

        #region Players

        /// <summary>
        /// A player registers again whenever its name arrives, so an older entry of the same
        /// player is replaced. A newcomer gets to see the local player, which is otherwise only
        /// announced at the start of a round.
        /// </summary>
        public void RegisterPlayer(string uniqueId, PlayerManager player)
        {
            if (string.IsNullOrEmpty(uniqueId) || player == null)
            {
                return;
            }

            List<string> oldKeys = playerList.Where(entry => entry.Value == player && entry.Key != uniqueId).Select(entry => entry.Key).ToList();
            for (int i = 0; i < oldKeys.Count; i++)
            {
                playerList.Remove(oldKeys[i]);
            }

            PlayerManager previous;
            if (playerList.TryGetValue(uniqueId, out previous) && previous != null && previous != player)
            {
                previous.wonRound -= OnPlayerWonRound;
            }
            playerList[uniqueId] = player;
            player.wonRound -= OnPlayerWonRound;
            player.wonRound += OnPlayerWonRound;

            if (_isMatchStarted && _localPlayer != null && player != _localPlayer)
            {
                _localPlayer.ShowPlayerToOthersOnly();
            }
        }

        public void UnRegisterPlayer(string uniqueId)
        {
            PlayerManager player;
            if (uniqueId != null && playerList.TryGetValue(uniqueId, out player))
            {
                playerList.Remove(uniqueId);
                if (player != null)
                {
                    player.wonRound -= OnPlayerWonRound;
                }
                // A player leaving can leave the local player alone with the gate.
                CheckForNotification();
            }
        }

        /// <summary>
        /// The gate opens only for a player whose opponents are all dead, i.e. when at most one
        /// player of the match is alive and none of the maze's enemies is.
        /// </summary>
        public bool IsPlayerAllowedToOpenGate()
        {
            int alivePlayers = 0;
            foreach (PlayerManager player in playerList.Values)
            {
                if (player != null && player.IsAlive())
                {
                    alivePlayers++;
                }
            }
            foreach (EnemyHealth enemy in FindObjectsOfType<EnemyHealth>())
            {
                if (enemy.IsAlive)
                {
                    alivePlayers++;
                }
            }
            return alivePlayers <= 1;
        }

        /// <summary>
        /// Called after every death. Once the local player is the last one alive in a running
        /// round, it is told once that the gate can be opened.
        /// </summary>
        public void CheckForNotification()
        {
            if (!IsPlayerAllowedToOpenGate())
            {
                _isGateNotified = false;
                return;
            }

            if (!_isGateNotified && _isRoundRunning && _localPlayer != null && _localPlayer.IsAlive())
            {
                _isGateNotified = true;
                _localPlayer.OnNotificationCall("All the opponents are down, run to the Gate");
            }
        }

        public bool IsWeaponSwitchable(string weaponName)
        {
            return !string.IsNullOrEmpty(weaponName) && !nonSwitchableWeapons.Contains(weaponName);
        }

        #endregion Players

        #region Spawn points

        /// <summary>
        /// The position of a spawn point of the current maze; indexes wrap around the points.
        /// Without a maze, players spawn where this manager stands.
        /// </summary>
        public Vector3 GetSpawnPositionAt(int index)
        {
            Transform spawnPoints = SpawnPointsParent;
            if (spawnPoints == null || spawnPoints.childCount == 0)
            {
                return transform.position;
            }
            return spawnPoints.GetChild(Mathf.Abs(index) % spawnPoints.childCount).position;
        }

        /// <summary>
        /// Respawns go round the spawn points in turn, one point further each time.
        /// </summary>
        public int GetNextSpawnPositionOnRespawn()
        {
            Transform spawnPoints = SpawnPointsParent;
            int count = spawnPoints != null && spawnPoints.childCount > 0 ? spawnPoints.childCount : 1;
            _respawnIndex = (_respawnIndex + 1) % count;
            return _respawnIndex;
        }

        /// <summary>
        /// A player's own start point: its place among the players ordered by id, the same on
        /// every device.
        /// </summary>
        private int GetSpawnIndexOf(PlayerManager player)
        {
            List<PlayerManager> players = playerList.Values.Where(p => p != null).Distinct()
                .OrderBy(p => p.playerId.Id).ThenBy(p => p.playerId.UniqueId, StringComparer.Ordinal).ToList();
            int index = players.IndexOf(player);
            return index < 0 ? 0 : index;
        }

        #endregion Spawn points

        #region Rounds

        /// <summary>
        /// After the results (round limit reached), or before the first round, a new round starts
        /// with the full time and fresh scores. Otherwise a round was just won at the gate: it
        /// counts towards the round limit, and unless that or the clock has run out, the round
        /// starts again with the time that was left.
        /// </summary>
        public void RestartRoundAgain()
        {
            if (_hasLeftRoom)
            {
                return;
            }

            bool afterResults = _isRoundLimitReached;
            if (afterResults || !_isMatchStarted)
            {
                _isRoundLimitReached = false;
                _roundsPlayed = 0;
                secondsRemainingInRound = RoundTimeInSeconds;
            }
            else
            {
                _roundsPlayed++;
                int roundLimit = MatchSettings.roundLimit;
                if ((roundLimit > 0 && _roundsPlayed >= roundLimit) || secondsRemainingInRound <= 0)
                {
                    OnRoundLimitReached();
                    return;
                }
            }

            StopRound();
            _isMatchStarted = true;
            _isGateNotified = false;

            if (gameRestart != null)
            {
                gameRestart();
            }

            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.respawningUiPanel.DisableInUi();
                inGameUi.OnGameRestart();
                MainMenuManager.Instance.scoreboardPanel.OnGameRestart();
                if (afterResults)
                {
                    MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);
                }
            }

            // Everyone goes back to a start point: each device moves its own player and the AI
            // players it runs; the others follow through the network.
            foreach (PlayerManager player in playerList.Values.Where(p => p != null).Distinct().ToList())
            {
                if (player == _localPlayer || player.IsAI)
                {
                    player.ResetPlayerPosition(GetSpawnIndexOf(player));
                }
            }

            StartRound();
        }

        /// <summary>
        /// This device left the online room: no further round runs here.
        /// </summary>
        public void LeftRoom()
        {
            _hasLeftRoom = true;
            StopRound();
            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.StopRoundTimeCountDown();
            }
        }

        /// <summary>
        /// The HUD's clock is set again from the match's own clock, since the HUD was hidden while
        /// the player was dead.
        /// </summary>
        public void OnLocalPlayerRespawn()
        {
            InGamePlayUi inGameUi = InGameUi;
            if (_isRoundRunning && !_isFreezeTime && inGameUi != null)
            {
                inGameUi.StartRoundTimeCountDown(secondsRemainingInRound);
            }
        }

        private void StartRound()
        {
            StopRound();
            _isRoundRunning = true;
            ShowPlayersForRound();
            _roundHandle = Timing.RunCoroutine(RoundFlow().CancelWithDestroy(gameObject));
        }

        private void StopRound()
        {
            Timing.KillCoroutines(_roundHandle);
            _isRoundRunning = false;
            _isFreezeTime = false;
        }

        /// <summary>
        /// The freeze time, then the round's clock, one second at a time. The HUD shows both.
        /// </summary>
        private IEnumerator<float> RoundFlow()
        {
            int freezeTime = Mathf.Max(0, MatchSettings.freezeTime);
            _isFreezeTime = true;
            if (freezeTimeStart != null)
            {
                freezeTimeStart();
            }
            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.OnFreezeTimeStart();
                inGameUi.StartFreezeTimeCountDown(freezeTime);
            }

            yield return Timing.WaitForSeconds(freezeTime);

            _isFreezeTime = false;
            if (freezeTimePassed != null)
            {
                freezeTimePassed();
            }
            inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.StartRoundTimeCountDown(secondsRemainingInRound);
            }

            while (secondsRemainingInRound > 0)
            {
                yield return Timing.WaitForSeconds(1f);
                secondsRemainingInRound--;
                // The online room's round time follows the match's clock; a quick room hides near its end.
                if (com.ixnenor.mazemilitia.NetworkManager.Instance != null)
                {
                    com.ixnenor.mazemilitia.NetworkManager.Instance.UpdateRoundTime(TimeSpan.FromSeconds(secondsRemainingInRound));
                }
            }

            OnRoundLimitReached();
        }

        /// <summary>
        /// The local player shows itself to the others at the start of each round (players are
        /// hidden when a round limit is reached), and so do the AI players this device runs.
        /// </summary>
        private void ShowPlayersForRound()
        {
            if (_localPlayer != null)
            {
                _localPlayer.ShowPlayer();
                _localPlayer.ShowPlayerToOthersOnly();
            }
            foreach (PlayerManager player in playerList.Values.Where(p => p != null && p.IsAI).Distinct().ToList())
            {
                player.ShowPlayer();
            }
        }

        /// <summary>
        /// A player went through the gate: the round is over, so its clock stops until the round
        /// starts again. Every player's wonRound comes here, twice per win.
        /// </summary>
        private void OnPlayerWonRound()
        {
            if (!_isRoundRunning)
            {
                return;
            }
            StopRound();
            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.StopRoundTimeCountDown();
            }
        }

        private void OnRoundLimitReached()
        {
            if (_isRoundLimitReached)
            {
                return;
            }
            _isRoundLimitReached = true;
            StopRound();
            secondsRemainingInRound = 0;

            if (roundLimitReached != null)
            {
                roundLimitReached();
            }
            if (MissionsManager.Instance)
            {
                MissionsManager.Instance.RoundPlayed();
            }
            // The online room counts the rounds played to their results, after which a quick player moves on.
            if (PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                PhotonPropertiesHelper.SetNoOfRoundsPlayedProperty(PhotonPropertiesHelper.GetNoOfRoundsPlayedProperty() + 1);
            }

            bool isWinner = IsLocalPlayerWinner();
            // The match counts as a game played (and, won, a victory) in the profile, and towards the diamond offer
            // that comes every ten games.
            if (DataManager.Instance != null)
            {
                DataManager.Instance.Gamedata.GamesPlayed++;
                if (isWinner)
                {
                    DataManager.Instance.Gamedata.Victories++;
                }
                PlayerPrefs.SetInt("gamesForBonus", PlayerPrefs.GetInt("gamesForBonus", 0) + 1);
            }
            if (winMission != null)
            {
                winMission(isWinner);
            }

            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.StopRoundTimeCountDown();
                inGameUi.respawningUiPanel.DisableInUi();
                inGameUi.OnRoundLimitReachedAndRoundCompleted();
                MainMenuManager.Instance.IsWonMission(isWinner);
            }
        }

        private bool IsLocalPlayerWinner()
        {
            if (_localPlayer == null)
            {
                return false;
            }
            int wins = _localPlayer.playerMissionProgress.NoOfWins;
            if (wins <= 0)
            {
                return false;
            }
            foreach (PlayerManager player in playerList.Values)
            {
                if (player != null && player != _localPlayer && player.playerMissionProgress.NoOfWins > wins)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion Rounds

        #region Maze

        /// <summary>
        /// A maze built into the match scene is used as it is; otherwise the maze named Mazename
        /// is spawned from Resources.
        /// </summary>
        private void SetUpMaze(UnityEngine.SceneManagement.Scene matchScene)
        {
            if (MazeManager.Instance == null)
            {
                return;
            }

            Maze sceneMaze = FindObjectsOfType<Maze>().FirstOrDefault(maze => maze.gameObject.scene == matchScene);
            if (sceneMaze != null)
            {
                MazeManager.Instance.SetCurrentMaze(sceneMaze);
                MazeManager.Instance.SetMiniMapTexture();
                _isMazeReady = true;
            }
            else if (!string.IsNullOrEmpty(Mazename) && Resources.Load<GameObject>(Mazename) != null)
            {
                MazeManager.Instance.SpawnMaze(Mazename);
                _isMazeReady = true;
            }
        }

        #endregion Maze

        /// <summary>
        /// Online, leaving Photon takes the player back to the menu (its disconnect reloads it);
        /// offline the menu is loaded again in place of the match, in LAN once the lobby has
        /// stopped broadcasting and hosting (or its client has disconnected).
        /// </summary>
        private void LeaveMatch()
        {
            if (PhotonNetwork.connected)
            {
                com.ixnenor.mazemilitia.NetworkManager.Instance.DisconnectPhoton();
            }
            else
            {
                if (MainMenuManager.Instance && MainMenuManager.Instance.isInLanMultiPlayer && Prototype.NetworkLobby.LobbyManager.s_Singleton)
                {
                    Prototype.NetworkLobby.LobbyManager.s_Singleton.discovery.StopBroadcastOrReceiving();
                    Prototype.NetworkLobby.LobbyManager.s_Singleton.StopHost();
                }
                Utility.LoadScene("Mainmenu", false);
            }
        }

        private void OnMissionTaskCompleted(MissionTask task)
        {
            InGamePlayUi inGameUi = InGameUi;
            if (inGameUi != null)
            {
                inGameUi.MissionTaskCompleted(task);
            }
        }

        #region MonoBehaviourCallbacks

        private void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this);
            if (minimap == null)
            {
                minimap = FindObjectOfType<bl_MiniMap>();
            }
            if (minimap == null)
            {
                minimap = gameObject.AddComponent<bl_MiniMap>();
            }
        }

        private void Start()
        {
            if (isOnlineSession)
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSessionSceneLoaded;
                UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSessionSceneUnloaded;
                return;
            }
            StartMatch(gameObject.scene);
        }

        /// <summary>
        /// A room's match scene, with its maze, was loaded: a new match starts in it.
        /// </summary>
        private void OnSessionSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            if (!FindObjectsOfType<Maze>().Any(maze => maze.gameObject.scene == scene))
            {
                return;
            }
            StopRound();
            _localPlayer = null;
            playerList.Clear();
            _isMatchStarted = _isRoundLimitReached = _hasLeftRoom = _isMazeReady = _isGateNotified = false;
            _roundsPlayed = 0;
            _respawnIndex = -1;
            StartMatch(scene);
        }

        /// <summary>
        /// The menu went (the session's disconnect loads it again): the session's manager goes.
        /// </summary>
        private void OnSessionSceneUnloaded(UnityEngine.SceneManagement.Scene scene)
        {
            if (scene.name == "Mainmenu")
            {
                if (Instance == this)
                {
                    Instance = null;
                }
                Destroy(gameObject);
            }
        }

        private void StartMatch(UnityEngine.SceneManagement.Scene matchScene)
        {
            if (MissionsManager.Instance)
            {
                MissionsManager.Instance.missionTaskCompleted -= OnMissionTaskCompleted;
            }
            // The match takes the menu's place: its heading and dashboard go, the HUD comes.
            if (MainMenuManager.Instance)
            {
                MainMenuManager.Instance.EnableMainUiObjects(false);
                // A LAN match's scene closes the lobby's player list.
                if (MainMenuManager.Instance.isInLanMultiPlayer)
                {
                    MainMenuManager.Instance.PlayerIsInGamePlayScene();
                }
                // Leaving the match (the pause menu's exit, the scoreboard's leave) is the menu's
                // back action; it replaces the lobby's EnableInUi, whose OnEnable would clear
                // isInLanMultiPlayer before LeaveMatch stops the LAN host (the menu reloads anyway).
                MainMenuManager.Instance.SetBackButtonPressEvent(LeaveMatch, true);
            }
            SetUpMaze(matchScene);
            if (MissionsManager.Instance)
            {
                MissionsManager.Instance.missionTaskCompleted += OnMissionTaskCompleted;
            }
        }

        private void OnDestroy()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSessionSceneLoaded;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= OnSessionSceneUnloaded;
            Timing.KillCoroutines(_roundHandle);
            if (MissionsManager.Instance)
            {
                MissionsManager.Instance.missionTaskCompleted -= OnMissionTaskCompleted;
            }
            foreach (PlayerManager player in playerList.Values)
            {
                if (player != null)
                {
                    player.wonRound -= OnPlayerWonRound;
                }
            }
        }

        #endregion MonoBehaviourCallbacks
    }
}
