/*
 * Manages this client's Photon session: it connects to a SQL-filtered lobby, creates or joins
 * private and public rooms, and sends the UI to the right panels from each Photon callback.
 * IsQuickJoin and IsPlay choose the flow: with both false, the player is in the manual create/join
 * menus. Matchmaking groups players by kills per game played: ranges parsed from a remote-config
 * string become SQL filters for random joins, and public rooms store the same number in the lobby
 * property "C0". Room settings and the serialized start data travel as room custom properties,
 * which are read back when a room is joined. Callbacks stored in fields (lobby-join actions, the
 * room-full action, the room-left callback) run once and are then cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using MovementEffects;
using ExitGames.Client.Photon;
using Ixnenor.MazeMilitia.Gameplaycode;
using Ixnenor.MazeMilitia.Gameplaycode.XmlData;
using torrelio.ui.mazemilitia;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace com.ixnenor.mazemilitia
{
    /// <summary>
    /// Only one instance is expected, reached through the static Instance; each Photon callback
    /// below runs on this component.
    /// </summary>
    public class NetworkManager : Photon.PunBehaviour
    {
        #region Fields
        /// <summary>
        /// Used for private rooms and for public rooms outside quick play; quick play creates and
        /// joins rooms with the remote QuickPlayMaxPlayers value instead.
        /// </summary>
        [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
        public byte MaxPlayersPerRoom = 5;

        string roomname;

        public int totalReadyPlayers;

        /// <summary>
        /// Set by the first Awake only, so a later copy of this component never replaces it.
        /// </summary>
        public static NetworkManager Instance=null;
        /// <summary>
        /// One-shot hook: OnJoinedLobby invokes it and then sets it to null, so it fires for the
        /// next lobby join only. QuickJoinButtonAction follows the same rule.
        /// </summary>
        public Action JoinedButtonAction;
        public Action QuickJoinButtonAction;
        [HideInInspector]
        public bool IsQuickJoin = false;
        [HideInInspector]
        public bool gameIsGoingToStartAlreadyCalled = false;
        [HideInInspector]
        public bool isExitedFromOnline = false;
        [HideInInspector]
        public bool IsPlay=false;

        /// <summary>
        /// Receives the raw "GSD" string whenever SaveRoomProperty finds one in the current room.
        /// </summary>
        public Action<string> gameStartDataReceived;
        #endregion
        #region private variables 

        /// <summary>
        /// Kill-ratio ranges, one per comma-separated "min-max" entry of the remote string; rebuilt
        /// by OnRemoteConfigValueChanged.
        /// </summary>
        private List<PlayerDistributionParams> _playerDistributionParams = new List<PlayerDistributionParams>();
        private string[] _photonFbUserid;
        /// <summary>
        /// Set by JoinRoomBy and run at most once, when a join fails because the room is full.
        /// </summary>
        private Action actionOnRoomfull;
        /// <summary>
        /// Stored by LeaveRoom and run from OnLeftRoom, then cleared.
        /// </summary>
        private Action _roomLeftCallback;
        private bool isInvited = false;
        #endregion

        #region Unity Functions

        public string Roomname
        {
            get
            {
                return roomname;
            }
            set
            {
                roomname = value;
            }
        }

        void Awake()
        {
            // First one wins; a second component's Awake leaves Instance unchanged.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Subscribes for later remote-config updates and also parses once now, in case the
            // values were fetched before this Start ran.
            UpdateChecker.Instance.remoteValuesFetched += OnRemoteConfigValueChanged;
            OnRemoteConfigValueChanged();
        }

        void OnGameStartDataReceived(string gameStartData)
        {
            // The event is raised only when a handler is attached; with no subscriber the start
            // data is dropped.
            if (gameStartDataReceived != null)
            {
                gameStartDataReceived(gameStartData);
            }
        }
        #endregion

        #region Photon Functions
        public override void OnConnectedToPhoton()
        {
        }

        IEnumerator<float> WaitTillPrefabLoads()
        {
            // Polls once per frame until the player prefab is ready.
            while(!PrefabManager.Instance.playerPrefabLoaded)
            {
                yield return Timing.WaitForOneFrame;
            }
            // The flags are checked after the wait, not before it, because a quick join or play
            // request made meanwhile must keep the loading screen up.
            if(!IsQuickJoin && !IsPlay)
            {
                DebugHelper.Log("Quick join pan nathi ane join pan nathi etle loading screen bandh karu chu");
                StartScreenUIManager.Instance.EnableLoadingScreen(false,null, 1,1);
            }
        }

        public override void OnLeftRoom()
        {
            DebugHelper.Log("Left Room SuccessFully");
            // The room-left callback runs before it is cleared and before the game systems are
            // told. A callback that starts a join (as JoinInvitedRoom does) therefore starts it
            // first.
            OnRoomLeft();
            _roomLeftCallback = null;
            if (Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance)
            {
                Ixnenor.MazeMilitia.Gameplaycode.GameManager.Instance.LeftRoom();
            }
            if(PhotonPlayerInstantiation.Instance)
            {
                PhotonPlayerInstantiation.Instance.LeftRoom();
            }
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            // Clearing the name and calling the same create method again builds a new name from
            // the current time. Room types other than Private and Public are not retried.
            Roomname = null;
            if(GameManager.Instance.roomtype==RoomType.Private)
            {
                CreatePrivateRoom();
            }
            else if(GameManager.Instance.roomtype==RoomType.Public)
            {
                CreatePublicRoom();
            }
        }
        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            DebugHelper.Log("Join Room Failed");
            for (int i = 0; i < codeAndMsg.Length; i++)
            {
                DebugHelper.Log(codeAndMsg[i]);
            }
            // Any stored private room name is discarded on every failed join, so it is not reused.
            if(PlayerPrefs.HasKey("PrivateRoomname"))
            {
                PlayerPrefs.DeleteKey("PrivateRoomname");
            }
            // Only the "Game full" message is handled; other failures are just logged. The second
            // array element is read as the message text.
            if (!string.IsNullOrEmpty(codeAndMsg[1].ToString()) && codeAndMsg[1].ToString() == "Game full")
            {
                MainMenuManager.Instance.errorPopup.OpenErrorPopup("roomFull");
                if (actionOnRoomfull != null)
                {
                    // The action is copied and the field cleared before the call, so it runs once
                    // and can register a new action without that one being wiped.
                    Action roomFullAction = actionOnRoomfull;
                    actionOnRoomfull = null;
                    roomFullAction();
                }
                // Goes through DisconnectPhoton, which marks the exit as deliberate, so the
                // disconnect callback will not add the slow-speed popup on top of the room-full
                // one.
                DisconnectPhoton();
            }
        }

        public override void OnCreatedRoom()
        {
        }

        public override void OnJoinedLobby()
        {
            SendFriendsStatusRequestToPhoton();
            SetPlayerName(torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.playerName);
            // The multiplayer buttons are faded in only when no scoreboard is showing, for example
            // after a finished match.
            if (!MainMenuManager.Instance.scoreboardPanel.gameObject.activeInHierarchy) 
            {
                MainMenuManager.Instance.OnlineMultiplayerButtonFader();
            }

            MainMenuManager.Instance.DisableInUi();
            MainMenuManager.Instance.missionPanelUi.DisableInUi();
            // Manual menu path: the create/join panel opens, and the loading screen is hidden once
            // the player prefab has loaded.
            if(!IsQuickJoin && !IsPlay)
            {
                Timing.RunCoroutine(WaitTillPrefabLoads());

                UIManager.Instance.online_CreateJoinPanel.EnableInUi();
            }
            // Re-enabled here because OnJoinedRoom disables it, so it is usable again after
            // returning to the lobby.
            UIManager.Instance.online_CreateJoinPanel.createButton.interactable = true;
            MainMenuManager.Instance.mainmenuPanels[0].SetActive(false);
            MainMenuManager.Instance.mainmenuPanels[1].SetActive(false);
            // Both pending button actions run only now, once the client is inside the lobby, and
            // each is cleared after its single call.
            if (JoinedButtonAction != null)
            {
                JoinedButtonAction();
                JoinedButtonAction = null;
            }
            if(QuickJoinButtonAction!=null)
            {
                QuickJoinButtonAction();
                QuickJoinButtonAction = null;
            }
        }

        public override void OnLeftLobby()
        {
        }

        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            DebugHelper.Log("Failed Connection to Master Server : " + cause.ToString());
            UIManager.Instance.online_CreateJoinPanel.DisableInUi();
            UIManager.Instance.online_GameDataSetPanel.gameObject.SetActive(false);
            UIManager.Instance.online_InviteFriendListPanel.gameObject.SetActive(false);
            UIManager.Instance.online_playerListPanel.gameObject.SetActive(false);
            UIManager.Instance.online_JoinPopupPanel.gameObject.SetActive(false);
            UIManager.Instance.online_TeamSelectionPanel.gameObject.SetActive(false);
            StartGameUI.Instance.EnableLoadingScreen(false, null, 0.5f, 0.5f);
        }

        public override void OnDisconnectedFromPhoton()
        {
            MainMenuManager.Instance.chatPanel.CloseChat(true);
            // One-shot handlers: LoadScene and UnloadScene each unsubscribe themselves the first
            // time they fire, so repeated disconnects do not stack handlers.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LoadScene;
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnloadScene;
            StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.1f, 2);
            StartCoroutine(AsyncCoroutine());
            MainMenuManager.Instance.Trahimam(!isExitedFromOnline);
            isInvited = false;
            // An unexpected drop (isExitedFromOnline still false) shows the slow-speed popup. The
            // flag is then reset so the next disconnect is judged fresh.
            if (!isExitedFromOnline)
            {
                MainMenuManager.Instance.errorPopup.OpenErrorPopup("slowSpeedDisconnect");
            }
            isExitedFromOnline = false;
            if(MainMenuManager.Instance)
            {
                MainMenuManager.Instance.inGamePlayui.OnDisconnected();
            }
        }

        IEnumerator AsyncCoroutine()
        {
            // The online scene is named maze name plus "Online", e.g. "ForestMaze" gives
            // "ForestMazeOnline". It is unloaded only when it is the active scene; the main menu
            // is loaded either way.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameManager.Instance.Mazename + "Online")
            {
                AsyncOperation sync = UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(GameManager.Instance.Mazename + "Online");
                yield return sync;
            }

            Utility.LoadScene("Mainmenu", false);
            yield return null;
        }

        public void LoadMainMeunScene()
        {
            Utility.LoadScene("Mainmenu", false);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LoadScene;
        }

        IEnumerator WaitForSceneLoaded()
        {
            // Waits one second after a scene load, then hides the loading panel if it is still
            // showing.
            yield return new WaitForSeconds(1);
            if (StartScreenUIManager.Instance.loadingPanel.gameObject.activeInHierarchy)
            {
                StartScreenUIManager.Instance.EnableLoadingScreen(false, null, 0, 0);
            }
            
        }

        void LoadScene(UnityEngine.SceneManagement.Scene s, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            // Removes itself before starting the wait, so only the first scene load after
            // subscribing triggers it.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LoadScene;

            StartCoroutine(WaitForSceneLoaded());
        }
        
        void UnloadScene(UnityEngine.SceneManagement.Scene s)
        {
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= UnloadScene;
        }
        
        public override void OnJoinedRoom()
        {
            MainMenuManager.Instance.chatPanel.CloseChat(false);
            DebugHelper.Log("Joined room");

            // Cleared per join so the game-start step can run again in the new room.
            gameIsGoingToStartAlreadyCalled = false;
            // Reads the maze name and start data from the room first, so the panels opened below
            // see the room's settings.
            SaveRoomProperty();
            UIManager.Instance.online_ModeSelectPanel.gameObject.SetActive(false);
            UIManager.Instance.online_CreateJoinPanel.DisableInUi();
            UIManager.Instance.online_GameDataSetPanel.gameObject.SetActive(false);
            UIManager.Instance.online_InviteFriendListPanel.gameObject.SetActive(false);
            UIManager.Instance.online_JoinPopupPanel.gameObject.SetActive(false);
            UIManager.Instance.online_TeamSelectionPanel.gameObject.SetActive(false);
            MainMenuManager.Instance.inGamePlayui.gameObject.SetActive(false);
            UIManager.Instance.online_CreateJoinPanel.createButton.interactable = false;
            // Quick join goes straight to the start process; IsPlay shows the player list;
            // otherwise the room size and type decide between the invite list and the player list.
            if(!IsQuickJoin)
            {
                if(!IsPlay)
                {
                    DebugHelper.Log("Jo tame join na karyu hoy ane quickjoin ma pan na hoy to");
                    // Below the minimum, a private room's master client (its creator) gets the
                    // friend-invite list after a screen fade. Every other player waits in the
                    // player list.
                    if (GetNumberofPlayerInRoom() < UIManager.Instance.online_playerListPanel.MinPlayerTostartGame)
                    {
                        if (GameManager.Instance.roomtype == RoomType.Private)
                        {
                            DebugHelper.Log("Jo me private room create kareli hoy to mane invite friend nu list batavo");
                            if (PhotonNetwork.isMasterClient)
                            {
                                ScreenFader.Instance.StartFadeInOut(0.1f, 0.5f, null,
                                () =>
                                {
                                    UIManager.Instance.online_InviteFriendListPanel.gameObject.SetActive(true);
                                },
                                null);
                            }
                            else
                            {
                                DebugHelper.Log("Bhai mane invite karelo che bhaibadhe mane jagya apo list ma ane wait karva do");
                                UIManager.Instance.online_playerListPanel.OnEnableInUI();
                                if (PhotonNetwork.player.IsLocal)
                                {
                                    DebugHelper.Log("Setting not ready from OnJoined room in else  <<<<<<<<--------------");
                                    SetCustomPlayerProperties(PhotonNetwork.player);
                                }
                            }
                        }
                        else
                        {
                            DebugHelper.Log("Room private nathi pan pura players pan nathi avya");
                            UIManager.Instance.online_playerListPanel.OnEnableInUI();
                            if (PhotonNetwork.player.IsLocal)
                            {
                                DebugHelper.Log("Setting not ready from OnJoined room in else  <<<<<<<<--------------");
                                SetCustomPlayerProperties(PhotonNetwork.player);
                            }
                        }
                        if (PhotonNetwork.player.IsLocal)
                        {
                            SetCustomPlayerProperties(PhotonNetwork.player);
                        }

                    }
                    else
                    {
                        DebugHelper.Log("public create kareli room ma no of players min players karta vadhare che");
                        UIManager.Instance.online_playerListPanel.OnEnableInUI();
                        if (PhotonNetwork.player.IsLocal)
                        {
                            SetCustomPlayerProperties(PhotonNetwork.player);
                        }
                    }
                }
                else
                {
                    DebugHelper.Log("me to join karelu che");
                    UIManager.Instance.online_playerListPanel.OnEnableInUI();
                    SetCustomPlayerProperties(PhotonNetwork.player);
                }
            }
            else
            {
                DebugHelper.Log("I am In Quick Join");
                SetCustomPlayerProperties(PhotonNetwork.player);
                UIManager.Instance.online_playerListPanel.ForGameStartProcess();
            }
        }

        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            // When no room matches, quick join or play picks a random maze before creating a
            // public room. SetRoomProperties does nothing here because the client is not in a room
            // yet, so the maze reaches the room through the "GSD" value that CreatePublicRoom
            // serializes.
            if(IsQuickJoin || IsPlay)
            {
                SetRandomMazeWhileQuickJoin();
                
            }
            CreatePublicRoom();
        }

        public override void OnConnectedToMaster()
        {
            // Every lobby join goes to this SQL lobby, the same one public rooms are created in
            // and random joins search, so "C0" filters can match.
            PhotonNetwork.JoinLobby(new TypedLobby("distributedLobby", LobbyType.SqlLobby));
        }
        
        public override void OnReceivedRoomListUpdate()
        {
        }
        
        public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
        {
        }

        public override void OnCustomAuthenticationFailed(string debugMessage)
        {
        }

        public override void OnCustomAuthenticationResponse(Dictionary<string, object> data)
        {
        }

        void OnRemoteConfigValueChanged()
        {
            // The list is rebuilt from scratch each call. Example: "1-3,4-8," gives the ranges
            // (1,3) and (4,8); the empty entry after the last comma is skipped.
            _playerDistributionParams.Clear();
            string ratioString = UpdateChecker.Instance.KillRoundsRatioToDistributePlayers;
            string[] ratios = ratioString.Split(',');
            for (int i = 0; i < ratios.Length; i++)
            {
                if(!string.IsNullOrEmpty(ratios[i]))
                {
                    PlayerDistributionParams dp;
                    dp = new PlayerDistributionParams();
                    string[] vals = ratios[i].Split('-');
                    // int.Parse throws on non-numeric text, and an entry without '-' has no second
                    // part to read.
                    dp.minKillRatio = int.Parse(vals[0]);
                    dp.maxKillRatio = int.Parse(vals[1]);
                    _playerDistributionParams.Add(dp);
                }
            }
        }

        public void SaveRoomProperty()
        {
            if (PhotonNetwork.inRoom)
            {
                Room room = PhotonNetwork.room;
                if (room.CustomProperties.ContainsKey("maze"))
                {
                    // Mirrors the maze chosen by whoever created the room into the local
                    // GameManager.
                    GameManager.Instance.Mazename = room.CustomProperties["maze"].ToString();
                }

                if (room.CustomProperties.ContainsKey("GSD"))
                {

                    // The start data goes out through the gameStartDataReceived event as the raw
                    // serialized string.
                    OnGameStartDataReceived(room.CustomProperties["GSD"].ToString());
                }
            }
        }

        Hashtable SetRoomProperty()
        {
            // Builds the full property set for a new room. "gm" is also the lobby-visible key that
            // JoinRandomRoom matches on.
            Hashtable hastable = new Hashtable() {
            {"gm",UIManager.Instance.online_ModeSelectPanel.CurrentGamemode},
            {"maxsp", "true" },
        };

            // Quick play overrides the round time before anything is serialized, so "RT" and the
            // "GSD" string both carry the remote value.
            if (IsQuickJoin)
            {
                Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.RoundTime = UpdateChecker.Instance.QuickPlayRoundTime;
            }
            DebugHelper.Log("Setting Round time from NetworkManager when setting property : " + Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.RoundTime);
            // RoundTime is multiplied by 60, e.g. 5 gives 300 for "RT".
            hastable.Add("RT", Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.RoundTime * 60);
            hastable.Add("RP", 0);
            hastable.Add("IGS", false);
            hastable.Add("MPR", false);
            // "maze" is written only when the maze filter is on; SaveRoomProperty skips it when it
            // is absent.
            if (GameManager.Instance.isMazeFilterEnable)
            {
                hastable.Add("maze", GameManager.Instance.Mazename);
            }
            // Serialized last, after the round time and the maze name (set by
            // SetRandomMazeWhileQuickJoin) are in gameStartData.
            hastable.Add("GSD", Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.SerializeGameStartData());
            return hastable;
        }

        string GetRandomMazeName(bool considerRemoteSequence = true)
        {
            // Takes all values of the maze enum type, which are matched against the remote
            // sequence or picked at random.
            Array mazeTypeArray = Enum.GetValues(GameManager.Instance.mazeType.GetType());
            if (considerRemoteSequence)
            {
                string mapSequence = UpdateChecker.Instance.QuickPlayMapSequence;
                string[] vals = mapSequence.Split(',');
                if (vals.Length > 0)
                {
                    // Chooses one comma-separated entry at random, e.g. "2,5,7" may give "5".
                    // Range with int arguments excludes the upper bound, so every index is valid.
                    mapSequence = vals[UnityEngine.Random.Range(0, vals.Length)];
                }
                
                // Convert.ToInt32 throws FormatException when the chosen entry is not numeric, for
                // example an empty one.
                int mazeTypeId = Convert.ToInt32(mapSequence); 
                for (int i = 0; i < mazeTypeArray.Length; i++)
                {
                    // Compares the id with each enum member's integer value. If no member matches,
                    // the line below picks a random member.
                    if(mazeTypeId == (int)mazeTypeArray.GetValue(i))
                    {
                        return mazeTypeArray.GetValue(i).ToString();
                    }
                }
                //fallback
                return mazeTypeArray.GetValue(UnityEngine.Random.Range(0, mazeTypeArray.Length)).ToString();
            }

            return mazeTypeArray.GetValue(UnityEngine.Random.Range(0, mazeTypeArray.Length)).ToString();
        }
        void SetRandomMazeWhileQuickJoin()
        {
            string mazeTypestring = GetRandomMazeName();
            if (!string.IsNullOrEmpty(mazeTypestring))
            {
                string mazeToChoose = string.Empty;

                // Lowercases the enum name, capitalizes its first letter and appends "Maze", e.g.
                // "ICE" becomes "IceMaze".
                char[] mazeName = mazeTypestring.ToLower().ToCharArray();
                mazeName[0] = Char.ToUpper(mazeName[0]);
                mazeToChoose = new string(mazeName) + "Maze";
                GameManager.Instance.Mazename = mazeToChoose;
                // The room's start data ("GSD") carries the maze to every player, this one included.
                Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.MazeName = mazeToChoose;
                DebugHelper.Log("maze Choosen for Game play is : " + mazeToChoose);
                // Updates "GSD" only when already in a room.
                SetRoomProperties();
            }
        }
        #endregion
        
        #region Public Functions    
        /// <summary>
        /// Send Request to Photon with PhotonFbId to findFriends Status 
        /// </summary>
        public void SendFriendsStatusRequestToPhoton()
        {
            // Runs only for a Facebook-logged-in player with a saved friends file; otherwise no
            // friend lookup is sent.
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                FBFriendsData test = null;
                if (FBFriendsData.IsFileExists())
                {
                    test = FBFriendsData.Load();
                    
                    // Copies each friend's FId, in file order, into the array passed to Photon's
                    // FindFriends.
                    _photonFbUserid = new string[test.Friends.Length];
                    for (int i = 0; i < test.Friends.Length; i++)
                    {
                        _photonFbUserid[i] = test.Friends[i].FId;
                    }
                    FriendListsFind(_photonFbUserid);
                }
                
            }
        }

        public void FriendListsFind(string[] _photonFriendsId)
        {
            if (_photonFriendsId != null)
            {
                // The request is skipped for a null array.
                PhotonNetwork.FindFriends(_photonFriendsId);
            }
        }

        /// <summary>
        /// Get List of Room Created By User
        /// </summary>
        /// <returns>returns the Array of Rooms </returns>
        public RoomInfo[] GetRoomList()
        {
            return PhotonNetwork.GetRoomList();
        }

        /// <summary>
        /// Get List of All Players in Room
        /// </summary>
        /// <returns>returns the all players in rooms</returns>
        public PhotonPlayer[] GetPlayerList()
        {
            return PhotonNetwork.playerList;
        }
        /// <summary>
        /// Get Number of Players in Room
        /// </summary>
        /// <returns>returns the no. of playes Present In room</returns>
        public int GetNumberofPlayerInRoom()
        {
            return PhotonNetwork.playerList.Length;
        }
        /// <summary>
        /// Join Room by Room name and applly action if room is full
        /// </summary>
        /// <param name="roomname">Room Name</param>
        /// <param name="action">Action</param>
        public void JoinRoomBy(string roomname,Action action)
        {
            // An empty name sends no join, but a non-null action is still stored and replaces any
            // earlier one.
            if (!string.IsNullOrEmpty(roomname))
            {
                PhotonNetwork.JoinRoom(roomname);
            }
            if(action!=null)
            {
                actionOnRoomfull = action;
            }
        }
       
        public void SetPlayerName(string value)
        {
            if(!string.IsNullOrEmpty(value))
            {
                PhotonNetwork.playerName = value;
                PhotonNetwork.player.NickName = value;
            }
            else
            {
                // A null or empty value sets playerName to a single space and leaves NickName
                // unchanged.
                PhotonNetwork.playerName = " ";
            }
         
        }
      
        public void JoinRandomRoom()
        {
            Hashtable hastable = new Hashtable() {
            {"gm",UIManager.Instance.online_ModeSelectPanel.CurrentGamemode}
        };
            DebugHelper.Log("Current Game Mode to join : " + UIManager.Instance.online_ModeSelectPanel.CurrentGamemode);
            OnRemoteConfigValueChanged();

            TypedLobby distributedLobby = new TypedLobby("distributedLobby", LobbyType.SqlLobby);
            string sqlFilter = string.Empty;
            // Starts at 1 so that "C0 = 1" is the filter when distribution is off and no ranges
            // are configured.
            int _playerContProperty = 1;
            if(UpdateChecker.Instance.DistributePlayersAllowed)
            {
                

                // The ratio is the same on every pass; the loop only tests it against each range
                // in turn.
                for (int i = 0; i < _playerDistributionParams.Count; i++)
                {

                    if (torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Kills <= 0 || torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GamesPlayed <= 0)
                    {
                        _playerContProperty = 1;
                    }
                    else
                    {
                        // Integer division, e.g. 45 kills over 10 games gives 4. Zero or negative
                        // kills or games give 1.
                        _playerContProperty = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Kills / torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GamesPlayed;
                    }

                    if (_playerContProperty <= 0)
                    {
                        _playerContProperty = 1;
                    }


                    // With ranges (1,3) and (4,8), a ratio of 4 gives "C0 BETWEEN 4 AND 8". When
                    // several ranges match, the last one wins; when none matches, the filter stays
                    // empty.
                    if (_playerContProperty >= _playerDistributionParams[i].minKillRatio)
                    {
                        if (_playerContProperty <= _playerDistributionParams[i].maxKillRatio)
                        {
                            sqlFilter = "C0 BETWEEN " + _playerDistributionParams[i].minKillRatio + " AND " + _playerDistributionParams[i].maxKillRatio;
                        }
                    }
                }
            }
            else if(_playerDistributionParams.Count > 0)
            {
                // Distribution off but ranges present: the first configured range is the filter.
                sqlFilter = "C0 BETWEEN " + _playerDistributionParams[0].minKillRatio + " AND " + _playerDistributionParams[0].maxKillRatio;
            }
            else
            {
                sqlFilter = "C0 = " + _playerContProperty;
            }
           
            
            // Matches rooms on "gm" and the size limit as well as the SQL filter; quick play
            // searches rooms sized by the remote QuickPlayMaxPlayers value. A miss lands in
            // OnPhotonRandomJoinFailed, which creates a public room.
            PhotonNetwork.JoinRandomRoom(hastable, IsQuickJoin ? (byte)UpdateChecker.Instance.QuickPlayMaxPlayers : MaxPlayersPerRoom, MatchmakingMode.FillRoom, distributedLobby, sqlFilter);
        }

        private void OnRoomLeft()
        {
            if(_roomLeftCallback!=null)
            {
                _roomLeftCallback();
            }
        }

        public void JoinAnotherRoom()
        {
            // LeaveRoom is deferred through InvokeAction with 2 as its argument and passes no
            // room-left callback.
            this.InvokeAction(() =>
            {
                LeaveRoom();
            }, 2);
            
        }

        public void OtherRoomJoinProcess()
        {
            // Acts only after the client has left its room. Inside the loading-screen callback it
            // unloads the active scene, resets the game UI and forces quick-join mode before
            // matchmaking again.
            if(!PhotonNetwork.inRoom)
            {
                StartScreenUIManager.Instance.EnableLoadingScreen(true, null, 0.5f, 0.5f, () =>
                {
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    DebugHelper.Log("Game End process from Join othe room Process");
                    MainMenuManager.Instance.scoreboardPanel.gameObject.SetActive(false);
                    UIManager.Instance.online_playerListPanel.ForGameEndProcess();
                    IsQuickJoin = true;
                    Timing.RunCoroutine(JoinRoomOnLobbyJoined());
                });
            }
        }

        IEnumerator<float> JoinRoomOnLobbyJoined()
        {
            // Checks the lobby state every two frames; JoinRandomRoom needs the lobby that Photon
            // rejoins after leaving a room.
            while(!PhotonNetwork.insideLobby)
            {
                yield return Timing.WaitForOneFrame;
                yield return Timing.WaitForOneFrame;
            }
            
            JoinRandomRoom();
           
        }

       

        public void LeaveRoom(Action roomLeftCallback = null)
        {
            // Replaces any earlier callback, including with null; OnLeftRoom runs whichever is
            // stored when the leave completes.
            _roomLeftCallback = roomLeftCallback;
            PhotonNetwork.LeaveRoom();
        }

        public void DisconnectPhoton()
        {
            // The flag is set even when already disconnected, so the next disconnect callback
            // treats the exit as deliberate.
            isExitedFromOnline = true;
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
        }

        public string GetGameModeFromRoomName(string roomName)
        {
            string gamemode = string.Empty;
            if (!string.IsNullOrEmpty(roomName))
            {
                // Matches the mode name that the create methods append to room names. Checks run
                // in order and the first substring found wins; "TeamdeathMatch" maps to
                // "DeathMatch", and no match gives an empty string.
                if (roomName.Contains("DeathMatch"))
                {
                    gamemode = "DeathMatch";
                }
                else if (roomName.Contains("SurvivalMatch"))
                {
                    gamemode = "SurvivalMatch";
                }
                else if (roomName.Contains("TeamdeathMatch"))
                {
                    gamemode = "DeathMatch";
                }
                else if (roomName.Contains("HardcoreMode"))
                {
                    gamemode = "HardcoreMode";
                }
                else if (roomName.Contains("FlagMode"))
                {
                    gamemode = "FlagMode";
                }
                else if (roomName.Contains("SurvivalBySlotmode"))
                {
                    gamemode = "SurvivalBySlotmode";
                }
                else if (roomName.Contains("BombMode"))
                {
                    gamemode = "BombMode";
                }
            }
            return gamemode;
        }
        public void CreatePrivateRoom()
        {
            if (PhotonNetwork.connected && PhotonNetwork.insideLobby)
            {
                RoomOptions options = new RoomOptions();
                options.MaxPlayers = MaxPlayersPerRoom;
                // Hidden rooms are left out of the lobby room list, so this room is reachable only
                // by name through an invite or JoinRoomBy. It goes to the default lobby, not the
                // SQL lobby.
                options.IsVisible = false;
                options.EmptyRoomTtl = 0;
                options.PlayerTtl = 0;
                options.CustomRoomPropertiesForLobby = new string[] { "gm" };
                options.CustomRoomProperties = SetRoomProperty();
                DateTime timeNow = DateTime.Now;
                // The name is device id, then hour, minute, second and millisecond with no
                // separators, then "Pr_1" and the game mode; public rooms use "Pu_1" in the same
                // place.
                Roomname = SystemInfo.deviceUniqueIdentifier + timeNow.Hour + timeNow.Minute + timeNow.Second + timeNow.Millisecond + "Pr_1" + UIManager.Instance.online_ModeSelectPanel.CurrentGamemode;
                DebugHelper.Log("Created room :" + roomname);
                PhotonNetwork.CreateRoom(Roomname, options, TypedLobby.Default);
                // The name is stored in player prefs until a failed join removes it.
                PlayerPrefs.SetString("PrivateRoomname", Roomname);
            }

        }
        public void CreatePublicRoom()
        {
            if (PhotonNetwork.connected && PhotonNetwork.insideLobby)
            {
                RoomOptions options = new RoomOptions();
                // Quick play rooms take their size from remote config, matching the size
                // JoinRandomRoom asks for.
                if (IsQuickJoin)
                {
                    options.MaxPlayers = (byte)UpdateChecker.Instance.QuickPlayMaxPlayers;
                }
                else
                {
                    options.MaxPlayers = MaxPlayersPerRoom;
                }
                
                // Reparses the ranges from remote config before the room is built.
                OnRemoteConfigValueChanged();
                options.IsVisible = true;
                options.IsOpen = true;
                options.EmptyRoomTtl = 0;
                options.PlayerTtl = 0;
                // "C0" must be lobby-visible for the SQL filters in JoinRandomRoom to match it.
                options.CustomRoomPropertiesForLobby = new string[] { "C0", "gm" };
                options.CustomRoomProperties = SetRoomProperty();
                DateTime timeNow = DateTime.Now;
                Roomname = SystemInfo.deviceUniqueIdentifier + timeNow.Hour + timeNow.Minute + timeNow.Second + timeNow.Millisecond + "Pu_1" + UIManager.Instance.online_ModeSelectPanel.CurrentGamemode;
                DebugHelper.Log("Created room :" + roomname);
                TypedLobby customLobby;
                int _playerContProperty = 1;
                if(UpdateChecker.Instance.DistributePlayersAllowed)
                {
                   

                    if (torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Kills <= 0 || torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GamesPlayed <= 0)
                    {
                        _playerContProperty = 1;
                    }
                    else
                    {
                        _playerContProperty = torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.Kills / torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.GamesPlayed;
                    }

                    // The ratio is kept at 1 or above; with distribution off, it stays 1.
                    if (_playerContProperty <= 1)
                    {
                        _playerContProperty = 1;
                    }

                    
                }
                // Added to the table SetRoomProperty returned, so it is sent with the rest of the
                // room properties when the room is created.
                options.CustomRoomProperties.Add("C0", _playerContProperty);
                customLobby = new TypedLobby("distributedLobby", LobbyType.SqlLobby);
                PhotonNetwork.CreateRoom(Roomname, options, customLobby);
            }
        }

        public void JoinInvitedRoom(string roomName)
        {
            UIManager.Instance.online_JoinPopupPanel.gameObject.SetActive(false);

            // Photon cannot join a new room from inside one, so this leaves first.
            if(PhotonNetwork.inRoom)
            {
                // The join is sent once the leave has completed and the client is back in the
                // lobby.
                LeaveRoom(() => Timing.RunCoroutine(JoinInvitedRoomWhenInLobby(roomName)));
            }
            else if(PhotonNetwork.connected)
            {
                isInvited = true;
                PhotonNetwork.JoinRoom(roomName);
            }
          
        }

        private IEnumerator<float> JoinInvitedRoomWhenInLobby(string roomName)
        {
            // Waits frame by frame for the lobby and stops without joining if the connection drops
            // meanwhile.
            while(!PhotonNetwork.insideLobby)
            {
                if(!PhotonNetwork.connected)
                {
                    yield break;
                }
                yield return Timing.WaitForOneFrame;
            }
            isInvited = true;
            PhotonNetwork.JoinRoom(roomName);
        }

        private void RejoinRoom()
        {
            if (PlayerPrefs.HasKey("PrivateRoomname"))
            {
                if (PhotonNetwork.ReJoinRoom(PlayerPrefs.GetString("PrivateRoomname")))
                {
                    PhotonNetwork.JoinRoom(PlayerPrefs.GetString("PrivateRoomname"));
                    DebugHelper.Log("RejoinCalled");
                }
                else
                {
                    PlayerPrefs.DeleteKey("PrivateRoomname");
                }
            }
        }

        public void SetRoomProperties()
        {
            // Requires a connection, a room and an existing "GSD" key; otherwise the call does
            // nothing.
            if (PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.room.CustomProperties.ContainsKey("GSD"))
            {
                // The room's own property table is edited and sent back, so only "GSD" changes
                // value.
                Hashtable hash = PhotonNetwork.room.CustomProperties;
                if (hash.ContainsKey("GSD"))
                {
                    DebugHelper.Log("GameData set from room properties change...");
                    hash["GSD"] = Ixnenor.MazeMilitia.Gameplaycode.MatchDataManager.Instance.gameStartData.SerializeGameStartData();
                    PhotonNetwork.room.SetCustomProperties(hash);
                }
            }
        }
        
        void SetCustomPlayerProperties(PhotonPlayer player, string status = null)
        {
            Hashtable pHash = new Hashtable();
            // Publishes this user's id as the player's "uid" custom property, visible to the other
            // clients in the room.
            pHash.Add("uid", UserProfileInfo.Uid);
            player.SetCustomProperties(pHash);
        }

        PhotonPlayer GetMasterPlayerInRoom()
        {
            PhotonPlayer[] players = GetPlayerList();
            // Returns the first player flagged as master client, or null when none is found.
            for (int i = 0; i < players.Length; i++)
            {
                if(players[i].IsMasterClient)
                {
                    return players[i];
                }
            }
            return null;
        }

        public void QuickPlay()
        {
            if (PhotonNetwork.connected && PhotonNetwork.insideLobby)
            {
                JoinRandomRoom();
            }
        }

        public void UpdateRoundTime(TimeSpan remainingTime)
        {
            if (PhotonNetwork.connected && PhotonNetwork.isMasterClient && PhotonNetwork.inRoom)
            {
                // Converts the remaining time to whole seconds, e.g. 0:02:30 gives 150. Only the
                // master client publishes it.
                int timeInSpan = remainingTime.Hours * 3600 + remainingTime.Minutes * 60 + remainingTime.Seconds;
                PhotonPropertiesHelper.SetRoundTimeProperty(timeInSpan);
                if(IsQuickJoin)
                {
                    // In quick play the room is hidden from matchmaking once fewer seconds remain
                    // than the remote threshold, and shown again above it. At exactly the
                    // threshold visibility is left as is, e.g. with 30, 29 hides, 31 shows and 30
                    // keeps the current state.
                    if (timeInSpan < UpdateChecker.Instance.HideRoomBeforeSeconds && PhotonNetwork.room.IsVisible)
                    {
                        PhotonNetwork.room.IsVisible = false;
                    }
                    else if (timeInSpan > UpdateChecker.Instance.HideRoomBeforeSeconds && !PhotonNetwork.room.IsVisible)
                    {
                        PhotonNetwork.room.IsVisible = true;
                    }
                }
                
            }
        }

        public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            base.OnMasterClientSwitched(newMasterClient);
            // Always passes the master-client switch on to the player instantiation when it
            // exists.
            if(PhotonPlayerInstantiation.Instance!=null)
            {
                PhotonPlayerInstantiation.Instance.MasterClientBadlayo();
            }
            // The lobby player-list panel is told only when this client is the new master and that
            // panel is on screen.
            if(PhotonNetwork.connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient && UIManager.Instance.online_playerListPanel.gameObject.activeInHierarchy)
            {
                UIManager.Instance.online_playerListPanel.BecameNewMasterClient();
            }

            DebugHelper.LogError("New Master client is : " + newMasterClient.NickName);
        }


        public void MakeMeMasterClient()
        {
            PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        }
        #endregion
    }

}
