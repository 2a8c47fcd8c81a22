namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    /// <summary>
    /// Drives the third-person character's Animator: the weapon layer (fire, reload, grenade,
    /// shield), weapon-specific controllers, and the climb, crouch and jump poses.
    /// </summary>
    public class ThirdPersonAnimationController : MonoBehaviour
    {
        public Animator animator;

        /// <summary>
        /// The character's own controller, which weapons with a controller of their own return
        /// to. Taken from the Animator at Awake when none is set.
        /// </summary>
        public RuntimeAnimatorController overrideController;

        private static readonly int ClimbingId = Animator.StringToHash("Climbing");
        private static readonly int CrouchingId = Animator.StringToHash("Crouching");
        private const string JumpTrigger = "Jump";

        private void Awake()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            if (overrideController == null && animator != null)
            {
                overrideController = animator.runtimeAnimatorController;
            }
        }

        public void SetDefaultRuntimeAnimatorController()
        {
            SetRuntimeAnimatorController(overrideController);
        }

        /// <summary>
        /// Swapping the controller resets the Animator, so it is only assigned when it differs.
        /// </summary>
        public void SetRuntimeAnimatorController(RuntimeAnimatorController controller)
        {
            if (animator != null && animator.runtimeAnimatorController != controller)
            {
                animator.runtimeAnimatorController = controller;
            }
        }

        public void SetFloat(int id, float value)
        {
            if (animator != null)
            {
                animator.SetFloat(id, value);
            }
        }

        public void SetFloat(string parameterName, float value)
        {
            if (animator != null)
            {
                animator.SetFloat(parameterName, value);
            }
        }

        public void SetTrigger(string trigger)
        {
            if (animator != null)
            {
                animator.SetTrigger(trigger);
            }
        }

        public void Climbing(bool start)
        {
            if (animator != null)
            {
                animator.SetBool(ClimbingId, start);
            }
        }

        public void Crouching(bool start)
        {
            if (animator != null)
            {
                animator.SetBool(CrouchingId, start);
            }
        }

        public void Jump()
        {
            SetTrigger(JumpTrigger);
        }
    }
}
