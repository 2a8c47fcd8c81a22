/*
 * Makes an object a breakable explosive: Damage lowers hitpoints, and the next Update at zero or
 * below spawns spawnobject and the explosion prefab, pushes each Rigidbody within radius with an
 * upward modifier of 3, then destroys the object.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class explosive: MonoBehaviour
    {

        public Transform spawnobject;
        public float hitpoints = 100.0f;
        public float radius = 3.0f;
        public float power = 100.0f;
        public GameObject explosion;

        void Start()
        {


        }

        void Update()
        {
            if (hitpoints <= 0)
            {
                Instantiate (spawnobject, transform.position, transform.rotation);
                Instantiate (explosion, transform.position, Constants.quaternionIdentity);

                Vector3 explosionPos = transform.position;

                Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
                foreach (Collider hit in colliders)
                {
                    if (hit.GetComponent<Rigidbody> () != null)
                    {
                        Rigidbody rig = hit.GetComponent<Rigidbody> ();
                        rig.AddExplosionForce (power, explosionPos, radius, 3.0f);
                    }


                }
                Destroy (gameObject);
            }
        }

        void Damage(float damage)
        {
            // No lower bound is kept, and any value at or below zero sets off the explosion on the
            // next Update.
            hitpoints -= damage;
        }
    }
}
