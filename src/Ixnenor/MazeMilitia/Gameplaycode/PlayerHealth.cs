/*
 * Tracks one player's health and kevlar, applies damage, health regeneration, med kits and
 * upgrades, and syncs values through the mediator. Damage is applied only on the local player or
 * an AI; remote copies get their values from SetHealth and SetKevlarHealth. The raw values are
 * stored against maxHealth and maxKevlarHealth, and the public getters scale them to a 0 to 100
 * range. HealthChanged is the single place where reaching zero kills the player and credits the
 * killer. Start must run before values are read, because it sets the maximums and the scaling
 * factors.
 */
using System.Collections.Generic;
using torrelio.ui.mazemilitia;
using UnityEngine;
using MovementEffects;
using MEC;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class PlayerHealth : MonoBehaviour, IPlayerHealthParticipant
    {
        #region Declarations
    
        public PlayerManager playerManager;
        public PlayerHealthMediator Mediator { get; set; }

        public bool hasKevlar;

        //Making them public just for debugging
        public float maxHealth;
        public float maxKevlarHealth;
        private float _health = 100;
        private float _kevlarHealth = 100;
        /// <summary>
        /// Share of the incoming damage that still reaches health after kevlar has absorbed a hit;
        /// with 0.4, a 30 damage hit takes 30 from kevlar and 12 from health.
        /// </summary>
        public float kevlarFactorOnHealthReduction = 0.4f;

        /// <summary>
        /// Minimum change in raw health from the last sent value before another network update is
        /// flagged.
        /// </summary>
        public float allowedDifference = 5;
        private float _lastSentHealth;
        
        public System.Action<bool> healthValueChanged;
        public System.Action kevlarHealthValueChanged;

        private bool _isLocalPlayer = true;

        [SerializeField] private bool _isAi;

        public bool IsAI
        {
            get => _isAi;
            set => _isAi = value;
        }

        private bool _sendData;
    
        private DamageParameters _damageParameters;
        /// <summary>
        /// How many times a zero health value is sent when the player dies.
        /// </summary>
        public int noOfTimeHealthZeroCall = 3;

        private float _lastHealth = 100;
        /// <summary>
        /// Seconds after the last hit before regeneration starts in LateUpdate.
        /// </summary>
        public float nonIncreaseThresholdAfterHit = 2;
        #endregion

        #region Health Bar Things
        private float _healthPercentage;
        private float _kevlarHealthPercentage;
        private bool _onceHealthGotZero;
        private float _tempT;
        #endregion
        
        #region My Methods
    
        public float Health
        {
            get
            {
                // _healthPercentage is 100 / maxHealth, so with maxHealth 150 and raw health 75
                // this returns 50. It stays 0 until Start computes the factor.
                return _health <= 0 ? 0 : _health * _healthPercentage;
            }
            private set
            {
                _health = value;
            
                // The send decision uses the value before it is clamped: with 100 last sent, 97
                // does not flag a send and 94 does, and any value of zero or below always flags
                // one.
                if(FastImplementations.Abs(_lastSentHealth - value) >= allowedDifference || value <= 0)
                    _sendData = true;
            
                if(_health > maxHealth)
                {
                    _health = maxHealth;
                }

                // _lastSentHealth stores the clamped value, and the next difference check compares
                // against it.
                if (_sendData)
                {
                    _lastSentHealth = _health;
                }

                HealthChanged();
            }
        }
    
        public float KevlarHealth
        {
            get { return _kevlarHealth * _kevlarHealthPercentage; }
            set
            {
                _kevlarHealth = value;

                // Kevlar is clamped to the range from 0 to maxKevlarHealth before listeners are
                // told.
                if (_kevlarHealth <= 0)
                {
                    _kevlarHealth = 0;
                }
                else
                {
                    if (_kevlarHealth > maxKevlarHealth)
                    {
                        _kevlarHealth = maxKevlarHealth;
                    }
                }
            
                KevlarHealthChanged();
            }
        }
        private void OnHealthValueChanged(bool showDamage = true)
        {
            if (healthValueChanged != null) 
                healthValueChanged.Invoke(showDamage);
        }
    
        private void OnKevlarHealthValueChanged()
        {
            if (kevlarHealthValueChanged != null)
            {
                kevlarHealthValueChanged();
            }
        }

        public void MedKitUsed()
        {
            // Works on raw health directly and skips the setter, so it neither flags a network
            // send nor runs the death check; the event gets false, so no damage is shown.
            _health += UpdateChecker.Instance.MedKitHealth;
            
            if(_health > maxHealth)
                _health = maxHealth;
            
            OnHealthValueChanged(false);
        }

        public void SetHealth(float health)
        {
            //Setting health from the network

            if (health != _health)
            {
                _health = health;

                HealthChanged();
            }
        }
    
        public void SetKevlarHealth(float health)
        {
            _kevlarHealth = health;

            KevlarHealthChanged();
        }

        public void SetLastAmmoShooter(int lastShooterId)
        {
        }
  

        public void OnPlayerDied()
        {
            enabled = false;
        }

        public void OnGameRestart()
        {
            ResetHealth();
            enabled = true;
        }

        public void OnPlayerSpawned()
        {
            OnGameRestart();
        }

        public GameObject GetLastAmmoShooter()
        {
            // Damage of type khudkushi, or damage with no original source, is credited to this
            // player's own GameObject, and HealthChanged then awards no kill.
            if (_damageParameters.damageType == DamageParameters.DamageType.khudkushi)
            {
                return gameObject;
            }
            
            return _damageParameters.originalSource != null ? _damageParameters.originalSource.gameObject : gameObject;
        }

        public void SetDamageParams(DamageParameters damageParameters)
        {
            _damageParameters = damageParameters;
        }
        
        public DamageParameters GetDamageParameters()
        {
            return _damageParameters;
        }
        
        public void TakeFullDamage()
        {
            if (IsLocalPlayer())
            {
                Health = 0;
            }
        }

        public void TakeDamage(DamageParameters damageParameters)
        {
            // Resetting the timer here delays regeneration until nonIncreaseThresholdAfterHit
            // seconds pass without another hit.
            _tempT = 0;
            
            SetDamageParams(damageParameters);
            
            if (IsLocalPlayer() || IsAI)
            {
                if (playerManager.IsAlive())
                { 
                    // Kevlar absorbs the hit only when a pro pack is available, the player is not
                    // flagged to be killed by the remote side, kevlar is above 0.5, and
                    // detectedAccessoryNo is not 3.
                    if (playerManager.propackEffector.IsProPackAvailable() && 
                        !playerManager.gonnaBeKilledByRemoter &&
                        KevlarHealth > 0.5f && 
                        damageParameters.detectedAccessoryNo != 3)
                    {
                        KevlarHealth = _kevlarHealth - damageParameters.damage;
                        // Kevlar at or below 0.5 is sent as 0.
                        SendPlayerKevlarHealthData(KevlarHealth <= 0.5f ? 0 : KevlarHealth);

                        // The reduced damage is what the next step subtracts from health.
                        damageParameters.damage *= kevlarFactorOnHealthReduction;
                    }

                    Health = _health - damageParameters.damage;
            
                    if (_sendData)
                    {
                        // The scaled health is cast to byte, which drops the fractional part; the
                        // flag is cleared only after the send.
                        SendPlayerHealthData((byte) (Health <= 0 ? 0 : Health));

                        _sendData = false;
                    }
                }
            }
        }

        public bool IsLocalPlayer()
        {
            return Mediator.IsLocalPlayer();
        }
        
        public void SendPlayerHealthData(float health)
        {
            if (health > 0)
            {
                Mediator.SendPlayerHealthData(health);
            }
            else if (health <= 0)
            {
               // A zero value starts a coroutine tied to this GameObject instead of a single send,
               // so it stops if the object is destroyed.
               Timing.RunCoroutine(SendZeroHealthRepeatation().CancelWithDestroy(gameObject));

            }
        }

        IEnumerator<float> SendZeroHealthRepeatation()
        {
            int count = 1;
            
            // With noOfTimeHealthZeroCall at 3, zero is sent three times, 0.2 seconds apart.
            while (count <= noOfTimeHealthZeroCall)
            {
                Mediator.SendPlayerHealthData(0);
                count++;
                yield return Timing.WaitForSeconds(0.2f);
            }
            yield return Timing.WaitForSeconds(0.2f);
        }

        public void SendPlayerKevlarHealthData(float health)
        {

            Mediator.SendPlayerKevlarHealthData(health);
        }

        public void SendLastShooterName(int lastAmooShooterId)
        {
            Mediator.SendLastShooterName(lastAmooShooterId);
        }

        public void IncreaseHealthBy(float percentages)
        {
            // Raises the maximum by a percentage, for example 100 raised by 20 gives 120, then
            // refills health and recomputes the scale so that full health still reads 100.
            maxHealth = maxHealth * (1 + percentages / 100f);
        
            _health = maxHealth;
        
            CalculateHealthPercentage();
        }

        public void IncreaseHealthByValue(float value)
        {
            // Adds a share of maxHealth: with maxHealth 120, a value of 10 adds 12. Assigning
            // through the setter then clamps the result and applies the send flag rule.
            _health += value * maxHealth / 100;
            Health = _health;
        }

        public void IncreaseKevlarHealthBy(float percentages)
        {
            // Same scaling as IncreaseHealthBy, applied to kevlar.
            maxKevlarHealth = maxKevlarHealth * (1 + percentages / 100);
            
            _kevlarHealth = maxKevlarHealth;
            
            CalculateKevlarHealthPercentage();
        }

        private void HealthChanged()
        {
            OnHealthValueChanged();

            // The IsAlive check lets death run once; raw health is then pinned at 0.
            if (_health <= 0 && playerManager.IsAlive())
            {
                _health = 0;
                playerManager.MakePlayerDead(_damageParameters.detectedAccessoryNo == 3);

                // GetLastAmmoShooter is checked as a Unity object for null and compared with this
                // object, so a kill is credited only to another player.
                if (GetLastAmmoShooter() && GetLastAmmoShooter() != gameObject)
                {
                    // The shooter is looked up by its GameObject name, which PlayerId sets to its
                    // UniqueId when registering.
                    playerManager.playerObjectProvider.GetPlayer(GetLastAmmoShooter().name).YouKilledEnemy(transform, _damageParameters.detectedAccessoryNo == 3);
                }
            }
        }
        
        private void KevlarHealthChanged()
        {
            // Only the local player's kevlar listeners are notified.
            if (IsLocalPlayer())
            {
                OnKevlarHealthValueChanged();
            }
        }

        private void ResetHealth()
        {
            // Goes through both setters, so the refill is clamped, flagged for sending and
            // reported to listeners.
            Health = maxHealth;
            KevlarHealth = maxKevlarHealth;
        }

        private void CalculateHealthPercentage()
        {
            // Start and IncreaseHealthBy compute this factor; a maxHealth of 0 would make it
            // infinite.
            _healthPercentage = 100 / maxHealth;
        }
        
        private void CalculateKevlarHealthPercentage()
        {
            _kevlarHealthPercentage = 100 / maxKevlarHealth;
        }

        private IEnumerator<float> SetHealthAfterSomeTime()
        {
            yield return Timing.WaitForSeconds(0.5f);
            _health = 100;
        }
        
        #endregion

        #region Unity Callbacks

        private void Awake()
        {
            PlayerHealthMediator.CreateInstance(this);
        }
        
        private System.Collections.IEnumerator Start()
        {
            // The maximums and scale factors are set before the first yield, so they are ready in
            // the first frame after Start.
            maxHealth = UpdateChecker.Instance.MaxHealth;
            maxKevlarHealth = 100;
            _health = maxHealth;
            _kevlarHealth = maxKevlarHealth;

            _lastHealth = maxHealth;
            
            CalculateHealthPercentage();
            CalculateKevlarHealthPercentage();

            // Restart events are handled only after this two second wait.
            yield return new WaitForSeconds(2.0f);

            GameManager.gameRestart += OnGameRestart;
        }

        private void LateUpdate()
        {
            // Regeneration runs only on the local player and is paused while the component is
            // disabled after death.
            if (IsLocalPlayer())
            {
                _tempT += Time.deltaTime;
                if (_tempT > nonIncreaseThresholdAfterHit && playerManager.IsAlive())
                {
                    // Health at or below 0.5 does not regenerate, and neither does full health.
                    if (_health > 0.5f && _health < maxHealth)
                    {
                        // Changes only local raw health; nothing is sent to the network here.
                        _health += Time.deltaTime * DataManager.Instance.healthIncreaseFactor;
                        if (_health > maxHealth)
                        {
                            _health = maxHealth;
                        }
                        
                        // Listeners are notified only after a drift of more than 1 from the last
                        // reported value or on reaching the maximum, which limits event calls. For
                        // example, from 50, notices come at just above 51 and then just above 52.
                        if (_health - _lastHealth > 1 || _health - _lastHealth < -1 || _health == maxHealth)
                        {
                            _lastHealth = _health;
                            OnHealthValueChanged(false);
                        }

                    }
                }
            }
        }

        private void OnDestroy()
        {
            // Removes the restart handler added in Start; removing a handler that was never added
            // has no effect.
            GameManager.gameRestart -= OnGameRestart;
        }
        
        #endregion
    }
}
