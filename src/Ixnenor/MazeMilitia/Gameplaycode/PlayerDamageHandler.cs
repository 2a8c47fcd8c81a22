/*
 * Filters and scales incoming damage for one player before handing it to that player's health and
 * UI. Damage runs the headshot or general damage hooks, cuts the result to a tenth and applies
 * ability reductions. It may then make grenade- or C4-specific calls, and it changes health only
 * while the takeDamage flag is on. Restart and respawn turn the flag off and back on after the
 * shield timer, and death turns it off. GasDamage adjusts gas damage for the local player and then
 * goes through Damage.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
public class PlayerDamageHandler
{
    private PlayerManager _player;
    public delegate float OnDamage(float damage);
    /// <summary>
    /// Defaults to false, so a new handler ignores health loss until EnableTakeDamage runs.
    /// </summary>
    public bool takeDamage;
    public OnDamage onDamageOccured;
    public OnDamage headShotOccured;
    public OnDamage onPulsePistolDamage;
    public PlayerDamageHandler(PlayerManager playerManager)
    {
        _player = playerManager;
    }

    public void OnGameRestart()
    {
        DisableTakeDamage();
        // The re-enable is scheduled on the player component, giving a damage-free window of
        // ShieldTimer seconds.
        _player.InvokeActionCancelOnDestroy(EnableTakeDamage, UpdateChecker.Instance.ShieldTimer);
    }

    public void OnPlayerRespawned()
    {
        OnGameRestart();
    }

    public void OnPlayerDied()
    {
        DisableTakeDamage();
    }

    public void EnableTakeDamage()
    {
        takeDamage = true;
    }

    public void DisableTakeDamage()
    {
        takeDamage = false;
    }

    float OnDamageOccured(float damage)
    {
        if (onDamageOccured != null)
        {
            return onDamageOccured(damage);
        }
        return damage;
    }

    float OnHeadShotOccured(float damage)
    {
        if (headShotOccured != null)
        {
            return headShotOccured(damage);
        }
        return damage;
    }

    public void Damage(DamageParameters damageParameters)
    {
        if(damageParameters.detectedAccessoryNo == (int)DetectedAccessory.Head)
        {
            damageParameters.damage *= UpdateChecker.Instance.HeadShotDamageMultiPlier;

            if(headShotOccured!=null)
            {
                // Each headshot handler is called separately, and the lowest result wins; results
                // above the current damage are ignored. Example: 50 damage with a multiplier of 2
                // becomes 100, and handlers returning 80 then 60 leave 60.
                var events = headShotOccured.GetInvocationList();

                for (int i = 0; i < events.Length; i++)
                {
                    if (events[i] != null)
                    {
                        var dmg = ((OnDamage)events[i]).Invoke(damageParameters.damage);
                        if (dmg < damageParameters.damage)
                        {
                            damageParameters.damage = dmg;
                        }
                    }
                }
            }
        }
        else
        {
            // A multicast onDamageOccured returns only its last handler's result, unlike the
            // headshot path.
            damageParameters.damage = OnDamageOccured(damageParameters.damage);
        }

        // Zero or negative damage skips everything below, including the health and UI updates.
        if (damageParameters.damage>0)
        {
            // Example: 60 becomes 6 here, before the ability parameters reduce it further.
            damageParameters.damage *= 0.1f;
            damageParameters.damage = _player.playerAbilityParameters.GetApplicableDamage(damageParameters.damage);
            if(_player.IsAlive())
            {
                _player.BijuKaikVagyuHoBhai();
                _player.playerHealth.SetDamageParams(damageParameters);
                if (damageParameters.sourceId == torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(("FragGrenade")).weaponId)
                {
                    // The kevlar factor applies only with a pro pack and more than 0.5 kevlar.
                    // With health 5, damage 6 and no pro pack, 5 < 6 calls MotaSutaliyaThiVagyu.
                    if (_player.playerHealth.Health < (damageParameters.damage * ((_player.propackEffector.IsProPackAvailable() && _player.playerHealth.KevlarHealth > 0.5f) ? _player.playerHealth.kevlarFactorOnHealthReduction : 1)))
                    {
                        _player.MotaSutaliyaThiVagyu();
                    }
                }
                else if (damageParameters.sourceId == torrelio.ui.mazemilitia.WeaponUpgradeDataHolder.Instance.GetWeaponUpgradeDataOf(("RemoteC4")).weaponId)
                {
                    if (_player.playerHealth.Health < damageParameters.damage)
                    {
                        _player.SauthiMotaSutaliyaThiVagyu();
                    }
                }
            }

            if (takeDamage)
            {
                if (_player.IsLocalPlayer() || _player.IsAI)
                {
                    // Health changes only for the local player or an AI. The UI is still told of
                    // the hit when gameethaydamagenailevanu is set.
                    if (!_player.gameethaydamagenailevanu)
                    {
                        _player.playerHealth.TakeDamage(damageParameters);
                    }
                    if (_player.playerUiManager != null)
                    {
                        _player.playerUiManager.DamageTaken(damageParameters);
                    }
                }
            }
        }

    }

    //pulse pistol damage event

    float OnPulsePistolDamageEvent(float damage)
    {
        if (onPulsePistolDamage != null)
        {
            return onPulsePistolDamage(damage);
        }
        return damage;
    }

    //gas damage
    public void GasDamage(DamageParameters damageParameters)
    {
        if (_player.IsLocalPlayer())
        {
            // The onPulsePistolDamage hooks adjust gas damage first. With a pro pack active or
            // purchased, the damage is then scaled by a percentage, so 40 with a 50 setting
            // becomes 20.
            damageParameters.damage = OnPulsePistolDamageEvent(damageParameters.damage);
            if(torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasProPackActivated|| torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.playerProfile.hasPropackPurchased)
            {
                damageParameters.damage*= torrelio.ui.mazemilitia.DataManager.Instance.proPackGasGunDamagePercentage / 100f;
            }
            Damage(damageParameters);
        }
        // Non-local players only record the damage parameters here, and their health is not
        // changed by this method.
        _player.playerHealth.SetDamageParams(damageParameters);
    }
}
}
