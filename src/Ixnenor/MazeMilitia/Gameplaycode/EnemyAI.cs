using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// A pooled enemy that goes for the nearest living player within its detection range and
    /// strikes it when close enough. The player it is after is registered with EnemyManager, so
    /// the manager can tell how many enemies are after each player.
    /// </summary>
    public class EnemyAI : MonoBehaviour
    {
        public float moveSpeed = 3f;
        public float detectionRange = 30f;
        public float attackRange = 2f;

        /// <summary>
        /// Damage of one strike as sent to the player, which scales hits down by ten.
        /// </summary>
        public float attackDamage = 100f;
        public float attackInterval = 1f;

        private PlayerManager _target;
        private float _nextAttackTime;

        private void Update()
        {
            SetTarget(FindNearestPlayer());
            if (_target == null)
            {
                return;
            }

            Vector3 myPosition = transform.position;
            Vector3 targetPosition = _target.transform.position;
            Vector3 direction = targetPosition - myPosition;
            direction.y = 0f;
            if (direction.sqrMagnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }

            if (Vector3.Distance(myPosition, targetPosition) > attackRange)
            {
                transform.position = FastImplementations.MoveTowards(myPosition, targetPosition, moveSpeed * Time.deltaTime);
            }
            else if (Time.time >= _nextAttackTime)
            {
                _nextAttackTime = Time.time + attackInterval;
                // No source: PlayerHealth credits a kill to its shooter as a registered player, which an
                // enemy is not, so the player stays its own last shooter.
                _target.Damage(new DamageParameters
                {
                    damage = attackDamage,
                    damageType = DamageParameters.DamageType.melee
                });
            }
        }

        private PlayerManager FindNearestPlayer()
        {
            if (GameManager.Instance == null)
            {
                return null;
            }

            PlayerManager nearest = null;
            float nearestDistance = detectionRange;
            foreach (PlayerManager player in GameManager.Instance.playerList.Values)
            {
                if (player == null || !player.IsAlive())
                {
                    continue;
                }
                float distance = Vector3.Distance(transform.position, player.transform.position);
                if (distance <= nearestDistance)
                {
                    nearest = player;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        private void SetTarget(PlayerManager target)
        {
            if (_target == target)
            {
                return;
            }

            if (_target != null && EnemyManager.Instance)
            {
                EnemyManager.Instance.DeregisterEnemyWithTargetPlayer(_target.playerHealth, this);
            }
            _target = target;
            if (_target != null && EnemyManager.Instance)
            {
                EnemyManager.Instance.RegisterEnemyWithTargetPlayer(_target.playerHealth, this);
            }
        }

        /// <summary>
        /// Despawned, or stopped by its death: it lets go of its player.
        /// </summary>
        private void OnDisable()
        {
            SetTarget(null);
        }
    }
}
