namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A player's special-kill counters for the scoreboard: survivor, revenge, grenade, melee,
    /// remote C4 and long-shot kills, and the kill streaks (double kill up to godlike). The owner
    /// counts; every change is sent through the mediator, and the other copies of the player keep
    /// the values they receive.
    /// </summary>
    public class GamePlayEventSync : MonoBehaviour, IGamePlayEventSyncParticipant, IPlayerParticipant
    {
        public const string SurvivorEvent = "Survivor";
        public const string RevengeEvent = "Revenge";
        public const string GrenadeKillEvent = "GrenadeKill";
        public const string MeleeKillEvent = "MeleeKill";
        public const string RemoterKillEvent = "RemoterKill";
        public const string LongShotEvent = "LongShot";
        public const string DoubleKillEvent = "DoubleKill";
        public const string TripleKillEvent = "TripleKill";
        public const string MultiKillEvent = "MultiKill";
        public const string UltraKillEvent = "UltraKill";
        public const string KillingSpreeEvent = "KillingSpree";
        public const string BloodThirstyEvent = "BloodThirsty";
        public const string RampageEvent = "Rampage";
        public const string DominatingEvent = "Dominating";
        public const string UnstoppableEvent = "Unstoppable";
        public const string GodLikeEvent = "GodLike";

        /// <summary>
        /// The streak events by kills in a row, as InGameEvents announces them: 2 is a double
        /// kill, 11 is godlike.
        /// </summary>
        private static readonly string[] StreakEvents =
        {
            DoubleKillEvent, TripleKillEvent, MultiKillEvent, UltraKillEvent, KillingSpreeEvent,
            BloodThirstyEvent, RampageEvent, DominatingEvent, UnstoppableEvent, GodLikeEvent
        };

        private const int FirstStreak = 2;

        [SerializeField] private bool _isAi;

        private readonly Dictionary<string, int> _eventCounts = new Dictionary<string, int>();

        public GamePlayEventSyncMediator Mediator { get; set; }

        public bool IsAI
        {
            get { return _isAi; }
            set { _isAi = value; }
        }

        #region Counters

        public int NoOfSurvivor { get { return GetCount(SurvivorEvent); } set { SetCount(SurvivorEvent, value); } }
        public int NoOfRevenge { get { return GetCount(RevengeEvent); } set { SetCount(RevengeEvent, value); } }
        public int NoOfGrenadeKill { get { return GetCount(GrenadeKillEvent); } set { SetCount(GrenadeKillEvent, value); } }
        public int NoOfMeleeKill { get { return GetCount(MeleeKillEvent); } set { SetCount(MeleeKillEvent, value); } }
        public int NoOfRemoterKill { get { return GetCount(RemoterKillEvent); } set { SetCount(RemoterKillEvent, value); } }
        public int NoOfLongShot { get { return GetCount(LongShotEvent); } set { SetCount(LongShotEvent, value); } }
        public int NoOfDoubleKill { get { return GetCount(DoubleKillEvent); } set { SetCount(DoubleKillEvent, value); } }
        public int NoOfTripleKill { get { return GetCount(TripleKillEvent); } set { SetCount(TripleKillEvent, value); } }
        public int NoOfMultiKill { get { return GetCount(MultiKillEvent); } set { SetCount(MultiKillEvent, value); } }
        public int NoOfUltraKill { get { return GetCount(UltraKillEvent); } set { SetCount(UltraKillEvent, value); } }
        public int NoOfKillingSpree { get { return GetCount(KillingSpreeEvent); } set { SetCount(KillingSpreeEvent, value); } }
        public int NoOfBloodThirsty { get { return GetCount(BloodThirstyEvent); } set { SetCount(BloodThirstyEvent, value); } }
        public int NoOfRampage { get { return GetCount(RampageEvent); } set { SetCount(RampageEvent, value); } }
        public int NoOfDominating { get { return GetCount(DominatingEvent); } set { SetCount(DominatingEvent, value); } }
        public int NoOfUnstoppable { get { return GetCount(UnstoppableEvent); } set { SetCount(UnstoppableEvent, value); } }
        public int NoOfGodLike { get { return GetCount(GodLikeEvent); } set { SetCount(GodLikeEvent, value); } }

        #endregion

        #region MonoBehaviour Callbacks

        private void Awake()
        {
            if (Mediator == null)
            {
                GamePlayEventSyncMediator.CreateInstance(this);
            }
        }

        #endregion

        /// <summary>
        /// Takes the kills in a row of the current life and counts the streak it reaches, e.g.
        /// the third kill in a row adds a triple kill. Counts outside 2..11 add nothing.
        /// </summary>
        public void EventKillSet(int eventKill)
        {
            int index = eventKill - FirstStreak;
            if (index >= 0 && index < StreakEvents.Length)
            {
                SetCount(StreakEvents[index], GetCount(StreakEvents[index]) + 1);
            }
        }

        /// <summary>
        /// Clears every counter on this copy. Every copy of the player clears its own at the same
        /// restart, so nothing is sent.
        /// </summary>
        public void ResetEventData()
        {
            _eventCounts.Clear();
        }

        #region IGamePlayEventSyncParticipant

        public bool IsLocalPlayer()
        {
            return Mediator != null && Mediator.IsLocalPlayer();
        }

        public void SendGameEventCount(string eventName, int count)
        {
            if (Mediator != null)
            {
                Mediator.SendGameEventCount(eventName, count);
            }
        }

        /// <summary>
        /// A counter of the player's owner, received from the network; kept without sending it
        /// back.
        /// </summary>
        public void ReceiveGameEventCount(string eventName, int count)
        {
            if (!string.IsNullOrEmpty(eventName))
            {
                _eventCounts[eventName] = count;
            }
        }

        #endregion

        private int GetCount(string eventName)
        {
            int count;
            return _eventCounts.TryGetValue(eventName, out count) ? count : 0;
        }

        private void SetCount(string eventName, int count)
        {
            _eventCounts[eventName] = count;
            if (IsLocalPlayer())
            {
                SendGameEventCount(eventName, count);
            }
        }
    }
}
