/*
 * A placed remote bomb that, once detonated, waits waitdetonate seconds, spawns its explosion from
 * the Bullet pool with its owner, weapon id, radius and damage, and then returns itself to that
 * pool.
 */
using System.Collections.Generic;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class remotebomb : MonoBehaviour
	{
		public Transform explosion;
		public GameObject owner;
		public byte sourceWeaponId;
		public float waitdetonate = 0.8f;
		public float radiusOfEffect = 10f;
		public float damage = 150f;
		public bl_MiniMapItem miniMapItem;
		public remotebomb()
		{
		}
		public void detonate()
		{
			// CancelWithDestroy stops the pending explosion if this object is destroyed during the
			// wait.
			Timing.RunCoroutine(this.explode(this.waitdetonate).CancelWithDestroy(base.gameObject));
		}
		private IEnumerator<float> explode(float waittime)
		{
			yield return Timing.WaitForSeconds(waittime);
			explosionForce Component = PoolManager.Pools["Bullet"].Spawn(this.explosion, base.transform.position, base.transform.rotation).GetComponent<explosionForce>();
			Component.owner = this.owner;
			Component.sourceWeaponId = this.sourceWeaponId;
			Component.radius = this.radiusOfEffect;
			Component.damage = this.damage;
			PoolManager.Pools["Bullet"].Despawn(base.transform);
			yield break;
		}
		private void OnDisable()
		{
			// Runs when the bomb is despawned, so its minimap marker disappears with it.
			this.miniMapItem.HideItem();
		}
	}
}
