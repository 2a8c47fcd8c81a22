/*
 * Shows a directional arrow for each source that recently damaged the player, then fades and
 * shrinks it over time. DamageTaken either refreshes the entry for a known source or spawns a new
 * pooled arrow. Update then rotates, fades and rescales the arrows each frame, and despawns one
 * whose alpha has reached zero or whose source is gone. The HUD object deactivates itself when the
 * list empties and DamageTaken reactivates it, so Update runs only while arrows exist.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using System;
	using System.Collections.Generic;
	using PathologicalGames;
    using UnityEngine;
    using UnityEngine.UI;

	/// <summary>
	/// Equality compares only the hash codes of the origin transforms, so List.IndexOf in
	/// DamageTaken can find an entry using a probe that has nothing but origin set.
	/// </summary>
	public struct Attacker : IEquatable<Attacker>
	{
		public Transform origin;
		public float damageTime;
		public Image image;
		public bool Equals(Attacker other) {
            return other.origin.GetHashCode() == origin.GetHashCode();
		}
	}

	public class DamageHUD : MonobehaviorBase
	{
		public RectTransform centerPivot;
		public Sprite damageArrow;
		public GameObject referenceImage;
		public float damageArrowOffset = -135f;
		public float damageArrowDuration = 1f;
		public float scalefactor = 1.2f;
		public float scalebackSpeed = 1.2f;
		public List<Attacker> attackers = new List<Attacker>();

		private Transform _playerTransform;
		private Attacker _tempAttacker1;

		void Awake()
		{
			_playerTransform = myTransform.root;
		}

		/// <summary>
		/// While this is true, Update neither shows nor hides any arrows.
		/// </summary>
		bool _isAddingAttacker;
		void Update(){
			if(!_isAddingAttacker){
				if(attackers.Count > 0){
					ShowHud();
				}
				else if(gameObject.activeInHierarchy){
                    gameObject.SetActive(false);
                }
			}
		}
        Transform _tempTransform;
        private void ShowHud()
        {
            for (int i = 0; i < attackers.Count; i++)
            {
                _tempAttacker1 = attackers[i];
                // An arrow is removed once it has fully faded or its source transform has been
                // destroyed; the return ends the pass for this frame, so the remaining arrows are
                // updated on the next frame.
                if (_tempAttacker1.image.color.a <= 0 || _tempAttacker1.origin == null)
                {
                    DespawnAttackerArrow(_tempAttacker1, i);
                    return;
                }
                _tempAttacker1 = UpdateAttackerArrow(attackers[i]);
            }
        }

        private void DespawnAttackerArrow(Attacker attacker, int index)
        {
            PoolManager.Pools["Bullet"].Despawn(attacker.image.transform.parent);
            attackers.RemoveAt(index);
        }

        private Attacker UpdateAttackerArrow(Attacker attacker)
        {
            if (_playerTransform != null && attacker.origin != null)
            {
                eulerAngles = attacker.image.transform.parent.eulerAngles;
                // The z rotation is the negated horizontal angle from the player's facing to the
                // source, shifted by damageArrowOffset (default -135). A further 90 degrees is
                // added when the source is the player's own root transform.
                eulerAngles.z = -Utility.LookAtAngleHorizontal(_playerTransform.position, _playerTransform.forward, attacker.origin.position) + damageArrowOffset +
                                ((attacker.origin.GetHashCode() == _playerTransform.GetHashCode()) ? 90 : 0);
                attacker.image.transform.parent.eulerAngles = eulerAngles;
                _tempColor = attacker.image.color;
                // Alpha falls linearly from 1 at the hit to 0 after damageArrowDuration seconds:
                // with a duration of 1 and 0.25 s elapsed, alpha is 0.75. Once it is 0 or below,
                // ShowHud despawns the arrow.
                _tempColor.a = (damageArrowDuration - (Time.time - attacker.damageTime)) / damageArrowDuration;
                attacker.image.color = _tempColor;
                localScale = attacker.image.transform.localScale;
                // Each frame the scale eases back toward one from the enlarged scalefactor at a
                // rate set by scalebackSpeed, which gives a shrinking pulse after each hit.
                localScale = FastImplementations.V3Lerp(localScale, Constants.vector3One, Time.deltaTime * scalebackSpeed);
                attacker.image.transform.localScale = localScale;
            }
            return attacker;
        }
        private void AddAttacker(DamageParameters damageParameters)
        {
            Attacker attacker = new Attacker();
            attacker.origin = damageParameters.originalSource;
            attacker.damageTime = Time.time;
            // The arrow is spawned from the "Bullet" pool under centerPivot. The Image sits on its
            // first child, and the spawned parent is what gets rotated and later despawned.
            _tempTransform = PoolManager.Pools["Bullet"].Spawn(referenceImage, centerPivot);
            _tempTransform.localPosition = Constants.vector3Zero;
            _tempTransform.localScale = Constants.vector3One;
            attacker.image = _tempTransform.GetChild(0).GetComponent<Image>();
            attacker.image.sprite = damageArrow;
            attacker.image.transform.localScale = Constants.vector3One * scalefactor;
            // The entry is oriented and faded once before it is stored, so it already points the
            // right way on its first frame.
            attackers.Add(UpdateAttackerArrow(attacker));
            attacker.image.transform.parent.gameObject.SetActive(true);
        }

        private Attacker tempAttacker;
		public void DamageTaken(DamageParameters damageParameters){
            // Damage with no source produces no arrow.
            if (damageParameters.originalSource != null)
            {
                tempAttacker.origin = damageParameters.originalSource;

                int index = attackers.IndexOf(tempAttacker);
                if (index != -1)
                {
                    // A repeat hit from a known source restarts its fade and pulse. Because the
                    // entry is a struct, the modified copy has to be written back into the list.
                    tempAttacker = attackers[index];
                    tempAttacker.damageTime = Time.time;
                    _tempColor2 = attackers[index].image.color;
                    _tempColor2.a = 1f;
                    tempAttacker.image.color = _tempColor2;
                    tempAttacker.image.transform.localScale = Constants.vector3One * scalefactor;
                    attackers[index] = tempAttacker;
                }
                else
                {
                    _isAddingAttacker = true;
                    AddAttacker(damageParameters);
                    _isAddingAttacker = false;
                }
                // The HUD may have hidden itself when the list emptied, so it is re-enabled here
                // to let Update run again.
                if (!gameObject.activeInHierarchy)
                {
                    gameObject.SetActive(true);
                }
            }
        }
	}
}
