/*
 * Resets the animator's jump bool whenever the state using this behaviour exits.
 */
using UnityEngine;

public class LandStateBehaviour : StateMachineBehaviour
{
    private int jumpId = Animator.StringToHash("jump");
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(jumpId, false);
    }
}
