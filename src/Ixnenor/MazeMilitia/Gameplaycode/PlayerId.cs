/*
 * Holds a player's network identity: name, color, avatar name and platform id. Changes are pushed
 * through the mediator, and received values are applied without sending them back. When a name
 * arrives, the player is registered with GameManager under UniqueId, and the local player either
 * runs the full first time setup chain or, on later names, resends its state after a delay. The
 * GameObject is renamed to UniqueId so that other components can find this player by name.
 * Registration waits for GameManager to exist by polling in a coroutine.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using com.ixnenor.mazemilitia;
using MovementEffects;
using MEC;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class PlayerId : MonoBehaviour, IPlayerIdParticipant
    {
        public PlayerIdMediator Mediator { get; set; }

        public PlayerManager player;

        #region Declarations

        private Texture _profilePic;
        [SerializeField] private bool _isAi;
        
        public bool IsAI
        {
            get => _isAi;
            set => _isAi = value;
        }
        public System.Action<string, System.Action<Texture>> fbIdSet;
        public System.Action startInitialization;
        public System.Action playerNameReceived;
        public System.Action initializeAgain;

        public string UniqueId
        {
            // Name plus network id, for example "Ace" with id 7 gives "Ace7". It is used as the
            // GameManager key and as the GameObject name.
            get { return PlayerName+Id; }
        }

        private bool _isRegistering;

        private string _playerName = string.Empty;
        private string _playerAvatarName = string.Empty;
        private string _fbId = string.Empty;
        
        private bool _isInitializedOnce;
        public string PlayerName
        {
            get => _playerName;
            set
            {
                // Assigning through the property sends the name out; SetReceivedPlayerName writes
                // the field directly so a received name is not sent back.
                _playerName = value;
                SendPlayerNameClientMethod(_playerName);
            }
        }

        public int Id => Mediator.Id;

        public Color PlayerColor
        {
            get => _color;
            set
            {
                // Local changes are sent out; SetReceivedPlayerColor writes the field directly
                // instead.
                _color = value;
                SendPlayerColorClientMethod(_color);
            }
        }
        public string PlayerAvatarName
        {
            get => _playerAvatarName; 
            set
            {
                _playerAvatarName = value;
                SendPlayerAvatarNameClientMethod(_playerAvatarName);
            }
        }

        public string FbId
        {
            get => _fbId; 
            set
            {
                _fbId = value;

                // A null or empty id is stored but neither sent nor used to change the profile
                // picture.
                if (string.IsNullOrEmpty(_fbId))
                    return;
                
                SendPlayerFbId(_fbId);
                if (IsLocalPlayer())
                {
                    // On the local player, "n" selects the guest picture and any other id selects
                    // the stored profile picture.
                    if (_fbId == "n" || string.IsNullOrEmpty(_fbId))
                    {
                        ProfilePic = UserProfileInfo.GuestPicture;
                    }
                    else
                    {
                        ProfilePic = UserProfileInfo.ProfilePicture;
                    }
                }
                else
                {
                    // On remote players only "n" changes the picture; any other id leaves
                    // ProfilePic as it was.
                    if (_fbId == "n" || string.IsNullOrEmpty(_fbId))
                    {
                        ProfilePic = UserProfileInfo.GuestPicture;
                    }
                }
            }
        }
        
        public Texture ProfilePic
        {
            get => _profilePic; 
            set => _profilePic = value;
        }
        
        private void OnFbIdSet(string fbId, System.Action<Texture> action)
        {
            if (fbIdSet != null)
                fbIdSet.Invoke(fbId , action);
        }

        public  void OnStartInitialization()
        {
            if (startInitialization != null)
                startInitialization.Invoke();
        }
        public  void OnPlayerNamerReceived()
        {
            if (playerNameReceived != null)
                playerNameReceived.Invoke();
        }
        private void OnInitializeAgain()
        {
            if (initializeAgain != null)
                initializeAgain.Invoke();
        }

        #endregion

        #region My Methods
   
        public void OnPlayerDied()
        {
            enabled = false;
        }

        public void OnGameRestart()
        {
            enabled = true;
        }

        public void OnPlayerSpawned()
        {
            OnGameRestart();
        }

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }

        public void UnRegisterFromGameManager()
        {
            // Unregisters with the current UniqueId, so it matches the registered key only if the
            // name and id have not changed since registration.
            DebugHelper.Log("UnRegistering player : "+_playerName, GetType().Name);
            if(GameManager.Instance)
                GameManager.Instance.UnRegisterPlayer(UniqueId);
        }

        #region Sending To Network
        
        public void SendPlayerNameClientMethod(string playerName)
        {
            Mediator.SendPlayerNameClientMethod(playerName);
        }

        public void SendPlayerIdClientMethod(int playerId)
        {
            Mediator.SendPlayerIdClientMethod(playerId);
        }
    
        public void SendPlayerColorClientMethod(Color playerColor)
        {
            Mediator.SendPlayerColorClientMethod(playerColor);
        }

        public void SendPlayerAvatarNameClientMethod(string playerAvatarName)
        { 
            Mediator.SendPlayerAvatarNameClientMethod(playerAvatarName);
        }
        
        public void SendPlayerFbId(string fbId)
        {
            Mediator.SendPlayerFbId(fbId);
        }

        #endregion

        #region Receiving The Avatar Properties
        

        public void SetReceivedPlayerFbId(string fbId)
        {
            FbId = fbId;
        }
        
        public void SetReceivedPlayerName(string playerName)
        {
            // A name can arrive before Awake, so the mediator is created here if needed before Id
            // or IsLocalPlayer read it.
            if(Mediator == null)
                PlayerIdMediator.CreateInstance(this);

            // The field is set directly, so the received name is not sent back out.
            _playerName = playerName;
            
            // Registration comes before the name event and setup, so listeners can already find
            // the object under its new name.
            RegisterToGameManager();
            
            OnPlayerNamerReceived();

            if (IsLocalPlayer())
            {
                if (!_isInitializedOnce)
                {
                    // The first name received on the local player runs the full setup chain in
                    // this order: player, weapons, bone colliders, pro pack, then this component.
                    _isInitializedOnce = true;
                    player.Initialization();
                    player.weaponManager.Initialization();
                    player.playerBoneColliderManager.Initialization();
                    player.propackEffector.Initialization();
                    Initialization();
                }
                else
                {
                    DebugHelper.Log("Sending Data again into network after 3 seconds because new player joined");
                    // Later names mean another player joined, so after 3 seconds the avatar,
                    // current weapon and pro pack status are sent again; the call is dropped if
                    // this object is destroyed first.
                    this.InvokeActionCancelOnDestroy(() =>
                        {
                            player.InitializeAgain();
                            player.weaponManager.SendCurrentWeaponName();
                            player.propackEffector.SendPropackStatusAgain();
                            
                        },
                        3.0f);
                }
            }
        }
    
        public void SetReceivedPlayerId(int playerId)
        {
        }
    
        public void SetReceivedPlayerColor(Color playerColor)
        {
            // Received values go to the fields and skip the property setters, which would send
            // them back out.
            _color = playerColor;
        }

        public void SetReceivedPlayerAvatarName(string playerAvatarName)
        {
            _playerAvatarName = playerAvatarName;
        }
        
        public void Initialization()
        {
            Timing.RunCoroutine(CallAfterSomeTime().CancelWithDestroy(gameObject));
        }
        public void RegisterToGameManager()
        {
            // The GameObject name is set to UniqueId right away, before the registration coroutine
            // runs, because lookups by name depend on it.
            name = UniqueId;
            Timing.RunCoroutine(GameManagerRegister().CancelWithDestroy(gameObject));
        }

        #endregion

        private void SetIdentity()
        {
            
        }
   
        #endregion
    
        #region My Unity Events

   
        private void Awake()
        {
            if(Mediator == null)
                PlayerIdMediator.CreateInstance(this);
        }

        private System.Collections.IEnumerator Start()
        {
            // Restart events are handled only after this two second wait.
            yield return new WaitForSeconds(2.0f);

            GameManager.gameRestart += OnGameRestart;
        
            if (IsLocalPlayer())
            {
                
            }
            
        }

        private void OnDestroy()
        {
            GameManager.gameRestart -= OnGameRestart;
        }
        #endregion

        
        #region MEC Intrestion
     

        private IEnumerator<float> CallAfterSomeTime()
        {
            yield return Timing.WaitForSeconds(1f);
        }

        private IEnumerator<float> GameManagerRegister()
        {
            // Only one registration loop runs at a time; a call made while a loop is waiting
            // returns at once, and the running loop registers with the UniqueId that is current
            // when GameManager appears.
            if (!_isRegistering)
            {
                _isRegistering = true;
                while (true)
                {
                    if (GameManager.Instance != null)
                    {
                        DebugHelper.Log("Trying to register : "+gameObject.name+" With id "+Id);
                        
                        // The component registered is the PlayerManager on this GameObject, under
                        // this player's UniqueId.
                        GameManager.Instance.RegisterPlayer(UniqueId, GetComponent<PlayerManager>());
                    
                        _isRegistering = false;
                        yield break;
                    }

                    // Polls every 0.02 seconds until GameManager exists; CancelWithDestroy in
                    // RegisterToGameManager stops the loop if this object is destroyed first.
                    yield return Timing.WaitForSeconds(0.02f);
                }

            }
        }
        #endregion
    }
}
