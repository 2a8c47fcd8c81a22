/*
 * Applies continuous damage, particles and the "sawimpact" sound to whatever stays inside this
 * trigger while setOn is true. Characters, meaning roots tagged Player or Enemy, get blood
 * particles and damage unless the struck part's accessory blocks it. Anything else gets the other
 * particle set and always receives damage. Update, the inactive branch of OnTriggerStay and
 * OnTriggerExit all zero both particle sets and stop the sound, so switching setOn off quiets the
 * trap within a frame even while something is still inside.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class triggerdamage : MonoBehaviour
    {
        public float damage = 5;
        public Transform particles;
        public Transform bloodparticles;
        AnimationCurve curve;

        public bool setOn; //for a hack in sawtrap for two damage

        public GameObject owner;


        /// <summary>
        /// Root whose PlayerHealth is cached, so GetComponent runs only when a different character
        /// enters.
        /// </summary>
        Transform lastGameObject;

        PlayerHealth playerHealth;

        void Start()
        {
            // Every emission rate below is a multiplier times this curve, evaluated over each
            // particle system's cycle. It gives 0.1 of the multiplier at the start, rises to the
            // full multiplier at 0.75 and holds there. With multiplier 8, that is 0.8 rising to 8
            // per second.
            curve = new AnimationCurve();
            curve.AddKey(0.0f, 0.1f);
            curve.AddKey(0.75f, 1.0f);

            AudioManager.Instance.StopAudio("sawimpact");
        }

        void Update()
        {
            // This runs every frame while the trap is off, so it goes quiet even when no trigger
            // callback fires.
            if (!setOn)
            {
                AudioManager.Instance.StopAudio("sawimpact");

                //else remove blood during update
                ParticleSystem[] bs1 = particles.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem b1 in bs1)
                {
                    var em = b1.emission;
                    em.rate = new ParticleSystem.MinMaxCurve(0, curve);
                }

                ParticleSystem[] bs = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem b in bs)
                {
                    var em = b.emission;
                    em.rate = new ParticleSystem.MinMaxCurve(0, curve);
                }
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (setOn)
            {
                bool doDamage = true;
                //blood on character
                if (other.transform.root.CompareTag("Player") || other.transform.root.CompareTag("Enemy"))
                {
                    //check Accesory
                    //accessory
                    int accesoryNo = AccessoryInformation.GetAccesoryNo(other.transform.tag);

                    if (!AccessoryInformation.IsDamageApplicable(accesoryNo))
                    {
                        doDamage = false;
                    }

                    if (other.transform.root != lastGameObject)
                    {
                        playerHealth = other.transform.root.GetComponent<PlayerHealth>();
                        lastGameObject = other.transform.root;
                    }

                    ParticleSystem[] bs = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem b in bs)
                    {
                        var em = b.emission;
                        em.rate = new ParticleSystem.MinMaxCurve(8, curve);
                    }

                    AudioManager.Instance.PlaySFXIfNotPlaying("sawimpact", null, 100.0f);

                    if (doDamage)
                    {
                        // OnTriggerStay runs each physics step, where Time.deltaTime equals the
                        // fixed timestep, so damage acts as a per-second rate: 5 × 0.02 gives 0.1
                        // per step, or 5 per second. owner must be assigned or this throws.
                        other.transform.root.SendMessage("Damage",
                            new DamageParameters
                            {
                                damage = damage * Time.deltaTime,
                                originalSource = owner.transform, damageType = DamageParameters.DamageType.melee
                            }, SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    // Non-character objects get the other particle set at the higher multiplier of
                    // 20 and are always sent damage; roots without a Damage receiver ignore it.
                    ParticleSystem[] ps = particles.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem p in ps)
                    {
                        var em = p.emission;
                        em.rate = new ParticleSystem.MinMaxCurve(20, curve);
                    }

                    AudioManager.Instance.PlaySFXIfNotPlaying("sawimpact", null, 100.0f);

                    other.transform.root.SendMessage("Damage",
                        new DamageParameters
                        {
                            damage = damage * Time.deltaTime,
                            originalSource = owner.transform, damageType = DamageParameters.DamageType.melee
                        }, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                //else remove blood 
                ParticleSystem[] bs1 = particles.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem b1 in bs1)
                {
                    var em = b1.emission;
                    em.rate = new ParticleSystem.MinMaxCurve(0, curve);
                }

                ParticleSystem[] bs = bloodparticles.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem b in bs)
                {
                    var em = b.emission;
                    em.rate = new ParticleSystem.MinMaxCurve(0, curve);
                }

                AudioManager.Instance.StopAudio("sawimpact");
            }
        }

        /// <summary>
        /// Zeroes both sets when any collider leaves, even if another is still inside; the next
        /// OnTriggerStay turns them back on.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            ParticleSystem[] bs1 = particles.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem b1 in bs1)
            {
                var em = b1.emission;
                em.rate = new ParticleSystem.MinMaxCurve(0, curve);
            }

            ParticleSystem[] bs = bloodparticles.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem b in bs)
            {
                var em = b.emission;
                em.rate = new ParticleSystem.MinMaxCurve(0, curve);
            }

            AudioManager.Instance.StopAudio("sawimpact");
        }
    }
}
