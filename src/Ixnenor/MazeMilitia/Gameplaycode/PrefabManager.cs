/*
 * Loads the "PlayerPrefab" asset from Resources and reconfigures that same loaded asset in place
 * for one of four modes: LAN with UNet components, online with Photon components, offline, or AI.
 * Switching modes first destroys the components of every mode's list and then adds the target
 * mode's list. After that, every IPlayerParticipant gets its IsAI flag set. Four flags record the
 * mode currently applied, so a repeat request for the same mode does no work. The prefab can be
 * loaded synchronously by the getters or earlier by a coroutine; while the coroutine runs, the
 * getters skip loading.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PrefabManager : MonoBehaviour
    {
        public static PrefabManager Instance;
        public LobbyPlayerInGame lobbyPlayerInGame;

        [HideInInspector]
        public PlayerManager _player;

        private bool _lanPrefabLoaded = false;
        private bool _onlinePrefabLoaded = false;
        public bool playerPrefabLoaded = false;
        private bool _offlinePrefabLoaded = false;
        private bool _aiPrefabLoaded = false;

        public List<Type> lanAttachableScripts = new List<Type> {
            typeof(NetworkIdentity),
            typeof(PlayerManagerUnet),
            typeof(TransformSyncUnet),
            typeof(BasicLauncherShooterUnet),
            typeof(WeaponManagerUnet),
            typeof(PlayerAnimationControllerUnet),
            typeof(PlayerHealthUnet),
            typeof(PlayerIdUnet),
            typeof(PropackEffectorUnet),
            typeof(PlayerConfigUnet),
            typeof(GamePlayEventSyncUnet)
             };

        /// <summary>
        /// GetComponents on the NetworkBehaviour base type matches every UNet behaviour subclass;
        /// these are destroyed before the NetworkIdentity that they require.
        /// </summary>
        public List<Type> lanRemovableScripts = new List<Type> {
            typeof(NetworkBehaviour),
            typeof(NetworkIdentity)
        };

        public List<Type> onlineAttachableScripts = new List<Type> {
            typeof(PhotonView),
            typeof(PlayerManagerPhoton),
            typeof(TransformSyncPhoton),
            typeof(BasicLauncherShooterPhoton),
            typeof(WeaponManagerPhoton),
            typeof(PlayerAnimationControllerPhoton),
            typeof(PlayerHealthPhoton),
            typeof(PlayerIdPhoton),
            typeof(PropackEffectorPhoton),
            typeof(PlayerConfigPhoton),
            typeof(GamePlayEventSyncPhoton)
        };

        /// <summary>
        /// Same pattern for Photon: the PunBehaviour base type covers scripts derived from it, and
        /// PhotonView is removed after them.
        /// </summary>
        public List<Type> onlineRemovableScripts = new List<Type> {
            typeof(Photon.PunBehaviour),
            typeof(PhotonView)
        };

        /// <summary>
        /// Used both to attach and to remove, so offline mode has no separate removal list.
        /// </summary>
        public List<Type> offlineScripts = new List<Type> {
            typeof(PlayerInitializer),
            typeof(LaserEnabler)
        };

        /// <summary>
        /// All four getters share one asset in _player, and each call switches that asset to the
        /// requested mode, so a reference returned earlier now carries the new mode's components.
        /// </summary>
        public PlayerManager GetAIPlayerPrefab()
        {
            LoadPlayerPrefab();
            GetAIPlayerReady();
            return _player;
        }

        public PlayerManager GetLanPlayerPrefab()
        {
            LoadPlayerPrefab();
            GetLanPlayerReady();
            return _player;
        }

        public PlayerManager GetOnlinePlayerPrefab()
        {
            LoadPlayerPrefab();
            GetOnlinePlayerReady();
            return _player;
        }

        public PlayerManager GetOfflinePlayerPrefab()
        {
            LoadPlayerPrefab();
            GetOfflinePlayerReady();
            return _player;
        }

        bool playerLoadingAsync = false;

        /// <summary>
        /// Synchronous load. It is skipped when the prefab is already loaded or an async load is in
        /// progress; _player can then still be null, and no mode is then prepared.
        /// </summary>
        public void LoadPlayerPrefab()
        {
            if (!playerPrefabLoaded && !playerLoadingAsync)
            {
                //Load Player Prefab
                _player = Resources.Load<PlayerManager>("PlayerPrefab");
                playerPrefabLoaded = true;
            }
        }

        public void LoadPlayerPrefabAsync()
        {
            if (!playerPrefabLoaded && !playerLoadingAsync)
            {
                // playerLoadingAsync is set in the coroutine's first step, which runs inside
                // StartCoroutine, so a second call straight after this one is already skipped.
                StartCoroutine(PrefabLoader("PlayerPrefab"));
            }
        }

        void RunAction(Action<PlayerManager> action, PlayerManager player)
        {
            if (action != null) action(player);
        }

        void AttachLanScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < lanAttachableScripts.Count; i++)
                {
                    _player.gameObject.AddComponent(lanAttachableScripts[i]);
                }

                _player.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
            }
        }

        void AttachOnlineScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < onlineAttachableScripts.Count; i++)
                {
                    _player.gameObject.AddComponent(onlineAttachableScripts[i]);
                }

                var photonView = _player.GetComponent<PhotonView>();

                // The view observes TransformSyncPhoton, so that component's data is what the view
                // sends, using unreliable synchronization.
                if (photonView)
                {
                    photonView.synchronization = ViewSynchronization.Unreliable;
                    photonView.ObservedComponents.Add(_player.GetComponent<TransformSyncPhoton>());
                }
            }
        }

        void AttachOfflineScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < offlineScripts.Count; i++)
                {
                    _player.gameObject.AddComponent(offlineScripts[i]);
                }

                var initializer = _player.GetComponent<PlayerInitializer>();

                if (initializer != null)
                {
                    // PlayerInitializer is given the player reference it works on.
                    initializer.player = _player;
                }
            }
        }

        void SetAIVariablesInScripts(bool isAi = false)
        {
            if (_player != null)
            {
                // Every IPlayerParticipant component on the player gets the flag; the default
                // false is what every non-AI mode applies, which clears an earlier AI setting.
                var interfaces = InterfaceHelper.GetInterfaceComponents<IPlayerParticipant>(_player, false) as List<IPlayerParticipant>;
                if (interfaces != null)
                    for (int i = 0; i < interfaces.Count; i++)
                        if (interfaces[i] != null)
                            interfaces[i].IsAI = isAi;
            }
        }

        void RemoveLanScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < lanRemovableScripts.Count; i++)
                {
                    var components = _player.GetComponents(lanRemovableScripts[i]);
                    for (int compCounter = 0; compCounter < components.Length; compCounter++)
                        DestroyImmediate(components[compCounter], true);
                }
            }
        }

        void RemoveOnlineScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < onlineRemovableScripts.Count; i++)
                {
                    var components = _player.GetComponents(onlineRemovableScripts[i]);
                    for (int compCounter = 0; compCounter < components.Length; compCounter++)
                        DestroyImmediate(components[compCounter], true);
                }
            }
        }

        void RemoveOfflineScripts()
        {
            if (_player != null)
            {
                for (int i = 0; i < offlineScripts.Count; i++)
                {
                    var components = _player.GetComponents(offlineScripts[i]);
                    for (int compCounter = 0; compCounter < components.Length; compCounter++)
                        DestroyImmediate(components[compCounter], true);
                }
            }
        }

        void GetLanPlayerReady()
        {
            if (_lanPrefabLoaded || _player == null) return;
            // All three removals run before attaching, whatever the previous mode was, so no
            // component of another mode survives a switch.
            RemoveLanScripts();
            RemoveOnlineScripts();
            RemoveOfflineScripts();
            AttachLanScripts();
            SetAIVariablesInScripts();

            _lanPrefabLoaded = true;
            _onlinePrefabLoaded = false;
            _offlinePrefabLoaded = false;
            _aiPrefabLoaded = false;
        }

        void GetOnlinePlayerReady()
        {
            if (_onlinePrefabLoaded || _player == null) return;
            RemoveLanScripts();
            RemoveOnlineScripts();
            RemoveOfflineScripts();
            AttachOnlineScripts();
            SetAIVariablesInScripts();

            _lanPrefabLoaded = false;
            _onlinePrefabLoaded = true;
            _offlinePrefabLoaded = false;
            _aiPrefabLoaded = false;
        }

        void GetOfflinePlayerReady()
        {
            // Skipped only when offline is already applied without AI; coming from AI mode it
            // rebuilds the offline components and IsAI goes back to false.
            if (_offlinePrefabLoaded && !_aiPrefabLoaded || _player == null) return;
            RemoveLanScripts();
            RemoveOnlineScripts();
            RemoveOfflineScripts();
            AttachOfflineScripts();
            SetAIVariablesInScripts();

            _lanPrefabLoaded = false;
            _onlinePrefabLoaded = false;
            _offlinePrefabLoaded = true;
            _aiPrefabLoaded = false;
        }

        void GetAIPlayerReady()
        {
            if (_aiPrefabLoaded || _player == null) return;
            // Example: from offline mode this call returns at once, so AI reuses the existing
            // offline components and only IsAI changes to true; from LAN or online the player is
            // first rebuilt as offline.
            GetOfflinePlayerReady();
            SetAIVariablesInScripts(true);
            _lanPrefabLoaded = false;
            _onlinePrefabLoaded = false;
            _offlinePrefabLoaded = true;
            _aiPrefabLoaded = true;
        }

        void Awake()
        {
            Utility.InitializeSingleton(ref Instance, this, true);
        }

        void Start()
        {
        }

        IEnumerator PrefabLoader(string name, Action<PlayerManager> action = null)
        {
            playerLoadingAsync = true;
            PlayerManager player = null;
            var request = Resources.LoadAsync<PlayerManager>(name);
            // Checks the request every two frames until Resources.LoadAsync finishes.
            while (!request.isDone)
            {
                yield return null;
                yield return null;
            }
            // If the loaded asset is not a PlayerManager, _player becomes null while the loaded
            // flag is still set, so later synchronous loads are skipped.
            _player = (request.asset as PlayerManager);
            playerPrefabLoaded = true;
            playerLoadingAsync = false;
            RunAction(action, player);
        }
    }
}
