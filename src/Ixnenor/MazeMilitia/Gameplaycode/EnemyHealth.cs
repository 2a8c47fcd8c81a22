using System;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The health of a pooled enemy. Hits arrive as "Damage" messages on the enemy's root. At
    /// zero health the enemy stops fighting, the player whose hit killed it is credited with the
    /// kill and the kill feed shows it, EnemyManager shrinks it back into its pool, and
    /// enemyKilled tells EnemyManager to send a new one. Each spawn starts at full health.
    /// </summary>
    public class EnemyHealth : MonoBehaviour
    {
        public static Action enemyKilled;

        public float maxHealth = 100f;

        private float _health;
        private bool _isDead;
        private EnemyAI _enemyAI;

        public bool IsAlive
        {
            get { return !_isDead; }
        }

        public void Damage(DamageParameters damageParameters)
        {
            if (_isDead || damageParameters.damage <= 0f)
            {
                return;
            }

            _health -= damageParameters.damage;
            if (_health <= 0f)
            {
                Die(damageParameters.originalSource);
            }
        }

        private void Die(Transform source)
        {
            _isDead = true;
            if (_enemyAI != null)
            {
                _enemyAI.enabled = false;
            }
            PlayerManager shooter = source != null ? source.GetComponent<PlayerManager>() : null;
            if (shooter != null)
            {
                shooter.YouKilledEnemy(transform);
                shooter.OnOnePlayerDied(name, shooter.playerId.PlayerName, shooter.weaponManager.currentWeaponName, false);
            }
            if (EnemyManager.Instance)
            {
                EnemyManager.Instance.KillEnemy(gameObject);
            }
            if (enemyKilled != null)
            {
                enemyKilled();
            }
        }

        private void Awake()
        {
            _enemyAI = GetComponent<EnemyAI>();
        }

        private void OnEnable()
        {
            _health = maxHealth;
            _isDead = false;
            if (_enemyAI != null)
            {
                _enemyAI.enabled = true;
            }
        }
    }
}
