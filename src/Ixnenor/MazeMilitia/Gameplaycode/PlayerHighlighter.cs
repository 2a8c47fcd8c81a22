/*
 * Attaches ObjectFader components carrying the highlight material to another player's renderers,
 * and briefly flags the local player after spawn. AddHighlighterToPlayer runs directly at buy time
 * and 0.7 seconds after a respawn or game restart. For a visible non-local player it covers the
 * current weapon's mesh and skinned renderers plus the listed third-person meshes. For the local
 * player it sets gameethaydamagenailevanu and clears it later through EnableDamage. Start wires
 * player events at once but waits two seconds before hooking the static game restart event.
 */
using Ixnenor.MazeMilitia.Communication;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Ixnenor.MazeMilitia.Communication;
    using torrelio.ui.mazemilitia;

    public class PlayerHighlighter : MonoBehaviour
    {
        public Material meshHighlighter;
        public PlayerManager player;
        public List<MeshRenderer> thirdPersonMeshes = new List<MeshRenderer>();
        [HideInInspector]
        public List<SkinnedMeshRenderer> skinnedMeshes = new List<SkinnedMeshRenderer>();
        private int _layerOfHighlighter;
        /// <summary>
        /// Must be true for any highlighting to happen; the local-player flag step runs whatever
        /// its value.
        /// </summary>
        public bool visible;

        #region EventCallbacks

        private void OnPlayerDied()
        {
            EnableHighlighter(true);
        }

        private void OnPlayerRespawned()
        {
            this.InvokeActionCancelOnDestroy(AddHighlighterToPlayer, 0.7f);
        }

        private void OnGameRestart()
        {
            this.InvokeActionCancelOnDestroy(AddHighlighterToPlayer, 0.7f);
        }

        public void PlayerBuyTime()
        {
            AddHighlighterToPlayer();
        }
        
        public void GetSkinnedMeshes()
        {
        }

        #endregion

        private void EnableHighlighter(bool isEnable)
        {
        }

        public void AddHighlighterToPlayer()
        {
            // Weapon renderers are highlighted only for a remote player that is visible and
            // currently holds a weapon.
            if (player && visible && !player.playerId.IsLocalPlayer())
            {
                if (player.weaponManager.currentWeapon != null)
                {
                    var meshes = player.weaponManager.currentWeapon.GetComponentsInChildren<MeshRenderer>();
                    for (var i = 0; i < meshes.Length; i++)
                    {
                        AddHighlighterToMesh(meshes[i]);
                    }

                    var skinnedmeshes =
                        player.weaponManager.currentWeapon.GetComponentsInChildren<SkinnedMeshRenderer>();
                    for (var i = 0; i < skinnedmeshes.Length; i++)
                    {
                        AddHighlighterToSkinnedMesh(skinnedmeshes[i]);
                    }
                }
            }

            // Independent of visible: for the local player the flag stays set for
            // UpdateChecker.Instance.ShieldTimer plus 0.1 seconds, so with a 3 second timer
            // EnableDamage clears it after 3.1 seconds.
            if (player.playerId.IsLocalPlayer())
            {
                player.gameethaydamagenailevanu = true;
                this.InvokeActionCancelOnDestroy(EnableDamage, UpdateChecker.Instance.ShieldTimer + 0.1f);
            }

            if (visible)
            {
                if (!player.playerId.IsLocalPlayer())
                {
                    for (var i = 0; i < thirdPersonMeshes.Count; i++)
                    {
                        AddHighlighterToMesh(thirdPersonMeshes[i]);
                    }

                    for (var i = 0; i < skinnedMeshes.Count; i++)
                    {
                        AddHighlighterToSkinnedMesh(skinnedMeshes[i]);
                    }
                }
            }
        }

        void EnableDamage()
        {
            player.gameethaydamagenailevanu = false;
        }

        private void AddHighlighterToMesh(MeshRenderer mesh)
        {
            // Inactive renderers are skipped; the fader's OnStart is called explicitly only after
            // its material and renderer are assigned.
            if (mesh.gameObject.activeInHierarchy)
            {
                var fader = mesh.gameObject.AddComponent<ObjectFader>();
                fader.highlighterMaterial = meshHighlighter;
                fader.myRenderer = mesh;
                fader.OnStart();
            }
        }

        private void AddHighlighterToSkinnedMesh(SkinnedMeshRenderer skinnedMesh)
        {
            // Also skips null entries in addition to inactive ones.
            if (skinnedMesh != null && skinnedMesh.gameObject.activeInHierarchy)
            {
                var fader = skinnedMesh.gameObject.AddComponent<ObjectFader>();
                fader.highlighterMaterial = meshHighlighter;
                fader.myRenderer = skinnedMesh;
                fader.OnStart();
            }
        }

        #region MonobehaviourCallbacks

        void Awake()
        {

        }

        IEnumerator Start()
        {
            if (player)
            {
                player.playerDied += OnPlayerDied;
                player.playerRespawned += OnPlayerRespawned;
                player.playerId.startInitialization += RegisterOnGameRestart;
            }

            // Subscribing to the static GameManager.gameRestart waits two seconds, and happens
            // only if a GameManager instance exists by then.
            yield return new WaitForSeconds(2.0f);

            if (GameManager.Instance)
            {
                GameManager.gameRestart += OnGameRestart;
            }
        }

        void RegisterOnGameRestart()
        {
        }

        void OnDestroy()
        {
            // Removing a handler that was never added is harmless, so this runs even if Start
            // never reached the subscription.
            GameManager.gameRestart -= OnGameRestart;

            if (player)
            {
                player.playerId.startInitialization -= RegisterOnGameRestart;
                player.playerDied -= OnPlayerDied;
                player.playerRespawned -= OnPlayerRespawned;
            }
        }

        #endregion
    }
}
