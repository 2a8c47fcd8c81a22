/*
 * Flies an arrow forward when it is enabled and handles what it hits. Each time it is enabled, it
 * resets its physics, detaches from any parent and pushes itself forward. On a collision it
 * attaches to the object it hit. If damage applies, it sends a Damage message to that object's
 * root and freezes.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Ixnenor.MazeMilitia.Gameplaycode{	
	public class arrow : MonoBehaviour {

		public GameObject owner;
		public byte sourceWeaponId;
		public float speed = 100;
		public float damage = 50;
        public Rigidbody myRigidbody;
        private int projectileLayer;

        public ForceMode foreMode = ForceMode.Impulse;

		/// <summary>
		/// Root transforms hit during the current flight, so one object is not hit twice; cleared
		/// in OnEnable.
		/// </summary>
		List<Transform> tempList = new List<Transform>();

		void Start () {
            projectileLayer = LayerMask.NameToLayer("Projectiles");
		}


		void OnEnable(){
            // Undo the kinematic freeze and any leftover motion from an earlier flight before
            // launching again.
            myRigidbody.isKinematic = false;
            myRigidbody.velocity = Constants.vector3Zero;
            myRigidbody.angularVelocity = Constants.vector3Zero;

            tempList.Clear();

			transform.parent = null;

			// The force is relative, so the arrow moves along its own local z axis, the way it
			// faces.
			myRigidbody.AddRelativeForce(0, 0, speed, foreMode);
		}

		void OnCollisionEnter(Collision collision){

            bool damaging = true;
            Collider other = collision.collider;
            DebugHelper.Log("Object Detected in front of arrow in trigger : " + other.name);
            if (other.transform.root.gameObject == owner || tempList.Contains(other.transform.root) || other.gameObject.layer == projectileLayer)
                return;

            ContactPoint contacts = collision.contacts[0];

            transform.position = contacts.point;

			// The hit is recorded and the arrow attached even when no damage will apply.
			tempList.Add (other.transform.root);
			transform.parent = other.transform;
			if (other.transform.root.CompareTag ("Player") || other.transform.root.CompareTag ("Enemy")) {
                // For tagged players and enemies, this replaces the contact point with the hit
                // collider's own position.
                transform.position = other.transform.position;
                int hitAccessoryNo = AccessoryInformation.GetAccesoryNo(other.tag);
                if (!AccessoryInformation.IsDamageApplicable(hitAccessoryNo))
                {
                    damaging = false;
                }
            }

            if (damaging)
            {
                other.transform.root.SendMessage("Damage", new DamageParameters { damage = damage, damageType = DamageParameters.DamageType.projectile, sourceId = sourceWeaponId, originalSource = owner.transform}, SendMessageOptions.DontRequireReceiver);

                // Only a damaging hit freezes the arrow; otherwise it stays under physics while
                // parented.
                if (myRigidbody)
                {
                    myRigidbody.isKinematic = true;                    
                }

            }
			
			
		}
	}
}
