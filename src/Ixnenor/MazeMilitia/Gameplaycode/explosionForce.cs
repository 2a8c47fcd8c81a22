/*
 * Deals one round of explosion damage each time the object is enabled. A coroutine starts the
 * effect, which plays the particles and sound, gathers colliders within radius and damages each
 * distinct root object once. The damage falls off linearly with horizontal distance. Awake adds a
 * TimedDespawn if none exists and gives it waitTime as its delay, and players are looked up by
 * root name through the game-manager provider.
 */
using System.Collections;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public partial class explosionForce : MonoBehaviour
    {

        public float radius = 5.0f;
        public float power = 200.0f;
        public float waitTime = 5.0f;
        public ParticleSystem _particleSystem;
        public float damage = 150.0f;
        public GameObject owner;
        public byte sourceWeaponId; 
        public LayerMask mask;

        public Renderer myRenderer;

        private IPlayerObjectProvider playerObjectProvider = new PlayerObjectProviderFromGameManager ();
        


        void Awake()
        {
            var tempPoolDespawn = GetComponent<TimedDespawn> ();
            if (tempPoolDespawn == null)
            {
                // Adds TimedDespawn when the object has none, so the delay below can always be
                // set.
                tempPoolDespawn = gameObject.AddComponent<TimedDespawn> ();
            }

            tempPoolDespawn.delayTime = waitTime;
            if (myRenderer == null && _particleSystem != null)
            {
                // Falls back to the particle system's own Renderer when none is assigned.
                myRenderer = _particleSystem.GetComponent<Renderer> ();
            }

        }

        void OnEnable()
        {
            StartCoroutine (EffectStater ());
        }

        IEnumerator EffectStater()
        {
            // Yields once, so the explosion runs after OnEnable has returned rather than inside
            // it.
            yield return new WaitForSeconds (0f);
            DebugHelper.Log ("Explosion Enabled : " + gameObject.name);
            ExplosionEffect ();
            yield return new WaitForSeconds (0.1f);
                
                
            
        }

        void ExplosionEffect()
        {
            if (gameObject.activeInHierarchy)
            {
                _particleSystem.Play ();

                bool showDamage = true;
                transform.rotation = Quaternion.Euler (myrotation);

                AudioManager.Instance.PlaySFX ("explosion", transform, 100f);

                Vector3 explosionPos = transform.position;


                Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);

                var damageApplyer = new System.Collections.Generic.List<Transform>();

                foreach (var hit in colliders)
                {
                    showDamage = true;
                    // Several colliders can share one root; only the first one found deals damage
                    // to it.
                    if (damageApplyer.Contains (hit.transform.root))
                        continue;

                    damageApplyer.Add (hit.transform.root);

                    if (hit.transform.root.CompareTag ("Player") || hit.transform.root.CompareTag ("Enemy"))
                    {
                        // The accessory check uses the collider's own tag, so damage can be
                        // skipped for specific accessory parts of a Player or Enemy root.
                        int accNo = AccessoryInformation.GetAccesoryNo (hit.tag);
                        if (!AccessoryInformation.IsDamageApplicable (accNo))
                        {
                            showDamage = false;
                        }
                    }

                    if (showDamage)
                    {



                        PlayerManager player = playerObjectProvider.GetPlayer (hit.transform.root.name);

                        Vector3 playerPosition = hit.transform.root.position;

                        // Flattens the target to the explosion's height, so only horizontal
                        // distance lowers the damage.
                        playerPosition.y = transform.position.y;


                        if (player)
                        {

                            // Damage falls linearly to zero at radius: with 150 damage and radius
                            // 5, a target 2 units away takes 150 × (1 − 2/5) = 90.
                            player.Damage (new DamageParameters ()
                            {

                                damage = damage * (1-((Vector3.Distance (transform.position, playerPosition)) / radius)),
                                sourceId = sourceWeaponId,
                                originalSource = owner.transform,
                                damageType = DamageParameters.DamageType.explosion


                            });
                        }



                    }





                }
            }
        }



        void OnDisable()
        {
            // Stops the particles when the object is disabled, so the next enable starts them from
            // the beginning.
            if (_particleSystem)
            {
                _particleSystem.Stop ();
            }
        }
    }
}
