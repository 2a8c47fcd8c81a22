/*
 * Moves a pooled explosive projectile and turns its impact into a pooled explosion. Each time the
 * object is enabled, its motion is reset and it is launched along its local forward axis. A timed
 * despawn retires projectiles that hit nothing. On a hit, the explosion receives the owner, weapon
 * id, radius and damage before the projectile returns to the Bullet pool.
 */
using UnityEngine;
using PathologicalGames;
using MovementEffects;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class rocket:MonoBehaviour
	{
		public GameObject explosion;
		public GameObject owner;
		public byte sourceWeaponId;
		public ForceMode forceMode;
		public Rigidbody myRigidbody;
		public float speed = 100.0f,waitTime = 5.0f,radiusOfEffect = 10.0f,damage = 150.0f;

		private void Awake()
		{
			// Adds a TimedDespawn if none is present, so the projectile returns to the pool after
			// waitTime seconds even with no hit.
			TimedDespawn despawn = GetComponent<TimedDespawn>();
			if(despawn==null)
			{
				despawn =  gameObject.AddComponent<TimedDespawn>();
			}
			despawn.delayTime = waitTime;
		}

		private void Start()
		{
		}

		private void OnEnable()
		{
			// Clears leftover motion from the previous pooled use before launching.
			myRigidbody.angularVelocity = Constants.vector3Zero;
			myRigidbody.velocity =  Constants.vector3Zero;
			myRigidbody.AddRelativeForce(0.0f, 0.0f, speed,forceMode);
		}
		public virtual void OnCollisionEnter()
		{

			var spawnedExplosionForce =
				PoolManager.Pools["Bullet"].Spawn(explosion, transform.position, Quaternion.identity)
					.GetComponent<explosionForce>();
			spawnedExplosionForce.owner = this.owner;
			spawnedExplosionForce.sourceWeaponId = this.sourceWeaponId;
			spawnedExplosionForce.radius = radiusOfEffect;
			spawnedExplosionForce.damage = damage;
			PoolManager.Pools["Bullet"].Despawn(transform);
		}

		/// <summary>
		/// Triggers explode only when the root of the other object is tagged Player; any other
		/// trigger is passed through.
		/// </summary>
		public virtual void OnTriggerEnter(Collider other)
		{
			if (other.transform.root.CompareTag("Player"))
			{

				var spawnedExplosionForce =
					PoolManager.Pools["Bullet"].Spawn(explosion, transform.position, Quaternion.identity)
						.GetComponent<explosionForce>();
				spawnedExplosionForce.owner = this.owner;
				spawnedExplosionForce.sourceWeaponId = this.sourceWeaponId;
				spawnedExplosionForce.radius = radiusOfEffect;
				spawnedExplosionForce.damage = damage;

				PoolManager.Pools["Bullet"].Despawn(transform);
			}

		}

		private void Despawn()
		{
			PoolManager.Pools["Bullet"].Despawn(transform);
		}
	}
}
