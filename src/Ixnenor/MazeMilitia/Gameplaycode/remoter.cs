using System;
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The remote C4, first-person view. Taking it out puts a bomb down after placeTime, as long
    /// as uses are left; fire() detonates every bomb placed. The placed bombs are shared with the
    /// other view's remoter through syncRemoteBombs, so either one can blow them.
    /// </summary>
    public class remoter : MonoBehaviour
    {
        #region Fields

        public PlayerManager player;

        /// <summary>
        /// The bomb prefab (a remotebomb), spawned from the "Bullet" pool.
        /// </summary>
        public Transform bomb;

        /// <summary>
        /// Where the bomb is put down; this object when unset.
        /// </summary>
        public Transform bombPlacePoint;

        public float placeTime = 0.5f;
        public string placeSound;

        public int usageLimit = 3;
        public int usageCount;

        /// <summary>
        /// Raised with the bombs lying placed after each change, for the other view.
        /// </summary>
        public Action<List<remotebomb>> syncRemoteBombs;

        /// <summary>
        /// Raised when a bomb is put down.
        /// </summary>
        public Action remoterPlaced;

        /// <summary>
        /// Raised when the last allowed bomb is put down.
        /// </summary>
        public Action usableCountUsed;

        protected readonly List<remotebomb> placedBombs = new List<remotebomb>();

        private WeaponCommonProperties _weaponCommonProperties;
        private RemoterEventRegister _eventRegister;
        private bool _isPlacing;

        #endregion Fields

        #region Unity Methods

        protected virtual void Awake()
        {
            if (player == null)
            {
                player = GetComponentInParent<PlayerManager>();
            }
            _weaponCommonProperties = GetComponent<WeaponCommonProperties>();
            _eventRegister = GetComponent<RemoterEventRegister>();
            if (_eventRegister == null)
            {
                _eventRegister = GetComponentInParent<RemoterEventRegister>();
            }
        }

        protected virtual void OnEnable()
        {
            if (!_isPlacing && CanPlace())
            {
                Timing.RunCoroutine(PlaceAfterDelay().CancelWithDestroy(gameObject));
            }
        }

        #endregion Unity Methods

        #region Public Methods

        /// <summary>
        /// Detonates every placed bomb that still lies in the maze.
        /// </summary>
        public void fire()
        {
            if (placedBombs.Count == 0)
            {
                return;
            }

            for (int i = 0; i < placedBombs.Count; i++)
            {
                if (placedBombs[i] != null && placedBombs[i].gameObject.activeInHierarchy)
                {
                    placedBombs[i].detonate();
                }
            }
            placedBombs.Clear();
            SyncBombs();

            if (_eventRegister != null)
            {
                _eventRegister.RemoterFutyo();
            }
        }

        /// <summary>
        /// The other view changed the placed bombs: this one takes its list.
        /// </summary>
        public void OnSyncRemoteBombsListener(List<remotebomb> bombs)
        {
            placedBombs.Clear();
            if (bombs != null)
            {
                placedBombs.AddRange(bombs);
            }
        }

        /// <summary>
        /// A new life starts without bombs and with all uses left; also used on death.
        /// </summary>
        public void OnPlayerRespawned()
        {
            ResetRemoter();
        }

        public void OnRoundLimitCompleted()
        {
            ResetRemoter();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Whether this copy belongs to the player who uses it: the local player, or an AI.
        /// </summary>
        protected bool HasAuthority()
        {
            if (player == null)
            {
                return false;
            }
            if (player.IsAI)
            {
                return true;
            }
            return player.weaponManager != null ? player.weaponManager.IsLocalPlayer() : player.IsLocalPlayer();
        }

        /// <summary>
        /// A bomb is put down only by the player in play (the local player once the match has
        /// taken it, or an AI), alive and holding this remoter, with uses left.
        /// </summary>
        private bool CanPlace()
        {
            if (bomb == null || usageCount >= usageLimit || !HasAuthority() || !player.IsAlive())
            {
                return false;
            }
            if (!player.IsAI && (GameManager.Instance == null || GameManager.Instance.LocalPlayer != player))
            {
                return false;
            }
            return _weaponCommonProperties == null || player.weaponManager == null ||
                   player.weaponManager.currentWeapon == _weaponCommonProperties;
        }

        private IEnumerator<float> PlaceAfterDelay()
        {
            _isPlacing = true;
            yield return Timing.WaitForSeconds(placeTime);
            _isPlacing = false;

            if (CanPlace())
            {
                PlaceBomb();
            }
        }

        private void PlaceBomb()
        {
            Transform placePoint = bombPlacePoint != null ? bombPlacePoint : transform;
            Transform placed = PoolManager.Pools["Bullet"].Spawn(bomb, placePoint.position, placePoint.rotation);
            remotebomb placedBomb = placed != null ? placed.GetComponent<remotebomb>() : null;
            if (placedBomb == null)
            {
                return;
            }

            placedBomb.owner = player.gameObject;
            placedBomb.sourceWeaponId = _weaponCommonProperties != null ? _weaponCommonProperties.weaponId : (byte)0;
            placedBombs.Add(placedBomb);
            usageCount++;

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlaySFX(placeSound, placePoint, 100);
            }

            if (remoterPlaced != null)
            {
                remoterPlaced();
            }
            SyncBombs();

            if (usageCount >= usageLimit && usableCountUsed != null)
            {
                usableCountUsed();
            }
        }

        /// <summary>
        /// Bombs still lying placed go back to the pool undetonated.
        /// </summary>
        private void ResetRemoter()
        {
            usageCount = 0;
            for (int i = 0; i < placedBombs.Count; i++)
            {
                remotebomb placedBomb = placedBombs[i];
                if (placedBomb != null && placedBomb.gameObject.activeInHierarchy && PoolManager.Pools.ContainsKey("Bullet"))
                {
                    PoolManager.Pools["Bullet"].Despawn(placedBomb.transform);
                }
            }
            if (placedBombs.Count > 0)
            {
                placedBombs.Clear();
                SyncBombs();
            }
        }

        private void SyncBombs()
        {
            if (syncRemoteBombs != null)
            {
                syncRemoteBombs(new List<remotebomb>(placedBombs));
            }
        }

        #endregion Private Methods
    }
}
