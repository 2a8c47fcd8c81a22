/*
 * Switches a character between animator-driven motion and a physics ragdoll by toggling the listed
 * colliders, the bodies' kinematic state and the animator. Enabling with an impact also pushes the
 * first body.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;
using MovementEffects;

public class RagdollController : MonoBehaviour
{
    public Animator myAnimator;
    public bool disableOnAwake;
    public List<Collider> ragdollColliders = new List<Collider>();
    public List<Rigidbody> bodies = new List<Rigidbody>();
    public ForceMode forceMode = ForceMode.Impulse;

    void Awake()
    {
        if (disableOnAwake)
        {
            DisableRagdoll();
        }
    }

    public void EnableRagdoll(Vector3 directionOfImpact, float impactForce, bool isLocalPlayer = false)
    {
        // A zero direction is replaced by a random one so the push still has a direction.
        if (directionOfImpact == Constants.vector3Zero) directionOfImpact = Utility.GetRandomDirection();

        if (isLocalPlayer)
        {
            // For the local player, the switch and the push both wait 0.1 seconds.
            this.InvokeActionCancelOnDestroy(() =>
            {
                EnableRagdoll();
                ApplyForceToRagdoll(directionOfImpact, impactForce);
            }, 0.1f);
        }
        else
        {
            EnableRagdoll();
            ApplyForceToRagdoll(directionOfImpact, impactForce);
        }
    }

    void ApplyForceToRagdoll(Vector3 directionOfImpact, float impactForce)
    {
        // Only bodies[0] is pushed, so the list needs at least one body; the force is impactForce
        // times GetNormalize of the direction, applied with forceMode (Impulse by default).
        bodies[0].AddForce(directionOfImpact.GetNormalize() * impactForce, forceMode);
    }

    public void DisableRagdoll()
    {
        for (int i = 0; i < ragdollColliders.Count; i++)
        {
            Collider col = ragdollColliders[i];
            col.enabled = false;
        }
        for (int i = 0; i < bodies.Count; i++)
        {
            Rigidbody body = bodies[i];
            body.isKinematic = true;
        }
        if (myAnimator != null) myAnimator.enabled = true;
    }

    public void EnableRagdoll()
    {
        // The animator is turned off before the physics takes over.
        if (myAnimator != null) myAnimator.enabled = false;
        for (int i = 0; i < ragdollColliders.Count; i++)
        {
            Collider col = ragdollColliders[i];
            col.enabled = true;
        }
        for (int i = 0; i < bodies.Count; i++)
        {
            Rigidbody body = bodies[i];
            body.isKinematic = false;
        }
    }
}
