namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The pro pack's effects in a match: kevlar that takes hits, picking up dropped guns, less
    /// gas damage, and seeing landmines. The local player has the pro pack while the saved game
    /// says it was bought or is activated (timed); the other copies of the player learn the
    /// owner's status through the mediator.
    /// </summary>
    public class PropackEffector : MonoBehaviour, IPropackEffectParticipant, IPlayerParticipant
    {
        /// <summary>
        /// Raised for the local player when the pro pack is taken into account or changes: true
        /// shows landmines, false hides them.
        /// </summary>
        public Action<bool> landmineVisibilityChanged;

        [SerializeField] private bool _isAi;

        /// <summary>
        /// The status last sent (local player) or received (the other copies).
        /// </summary>
        private bool _isPropackEnabled;

        public PropackEffectorMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        private void Awake()
        {
            if (Mediator == null)
            {
                PropackEffectorMediator.CreateInstance(this);
            }
        }

        /// <summary>
        /// Run once for the local player when it is set up in the match: reads the saved status
        /// and sends it to the others.
        /// </summary>
        public void Initialization()
        {
            UpdatePropackStatus();
        }

        /// <summary>
        /// Sends the current status again, for players who joined later.
        /// </summary>
        public void SendPropackStatusAgain()
        {
            SendPropackStatus(IsProPackAvailable());
        }

        /// <summary>
        /// The local player reads the saved game each time, so the purchase flag decides; AI
        /// players never have the pro pack; the other copies use the status their owner sent.
        /// </summary>
        public bool IsProPackAvailable()
        {
            if (IsAI)
            {
                return false;
            }
            if (IsLocalPlayer())
            {
                return HasPropackInSavedGame();
            }
            return _isPropackEnabled;
        }

        /// <summary>
        /// The store reports a completed pro pack purchase (the save is already marked).
        /// </summary>
        public void PropackPurchased()
        {
            UpdatePropackStatus();
        }

        /// <summary>
        /// A timed activation of the pro pack started.
        /// </summary>
        public void OnPropackTimerStart()
        {
            UpdatePropackStatus();
        }

        /// <summary>
        /// A timed activation of the pro pack ran out; a bought pro pack stays.
        /// </summary>
        public void OnPropackTimerStop()
        {
            UpdatePropackStatus();
        }

        #region IPropackEffectParticipant

        public bool IsLocalPlayer()
        {
            return Mediator != null && Mediator.IsLocalPlayer();
        }

        public void SendPropackStatus(bool enabled)
        {
            if (Mediator != null)
            {
                Mediator.SendPropackStatus(enabled);
            }
        }

        /// <summary>
        /// The owner's status, received by the other copies of the player.
        /// </summary>
        public void ReceivePropackStatus(bool enabled)
        {
            if (!IsLocalPlayer())
            {
                _isPropackEnabled = enabled;
            }
        }

        #endregion

        private void UpdatePropackStatus()
        {
            if (!IsLocalPlayer())
            {
                return;
            }

            _isPropackEnabled = HasPropackInSavedGame();
            SendPropackStatus(_isPropackEnabled);
            if (landmineVisibilityChanged != null)
            {
                landmineVisibilityChanged(_isPropackEnabled);
            }
        }

        private static bool HasPropackInSavedGame()
        {
            torrelio.ui.mazemilitia.DataManager dataManager = torrelio.ui.mazemilitia.DataManager.Instance;
            if (dataManager == null || dataManager.Gamedata == null || dataManager.Gamedata.playerProfile == null)
            {
                return false;
            }
            return dataManager.Gamedata.playerProfile.hasPropackPurchased ||
                   dataManager.Gamedata.playerProfile.hasProPackActivated;
        }
    }
}
