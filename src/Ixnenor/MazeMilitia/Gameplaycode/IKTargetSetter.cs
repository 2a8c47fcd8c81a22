/*
 * Drives a Final IK AimIK solver by swapping its aim transform and target and by adjusting its
 * axes and pole weight. On enable it applies the configured aimTransform and aimTarget unless
 * isAutomaticSettingAllowed is off. The transform and target setters assign and call solver.Update
 * only when the value actually changes.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using RootMotion.FinalIK;
    using UnityEngine;

    public class IKTargetSetter : MonoBehaviour
    {
        public Transform myTransform;
        public Transform aimTransform;
        public Transform aimTarget;
        public AimIK aimIk;
        public bool isAutomaticSettingAllowed = true;

        public Transform GetCurrentAimTransform()
        {
            return aimIk.solver.transform;
        }
        public Transform GetCurrentAImTarget()
        {
            return aimIk.solver.target;
        }
        public void SetAimIKParameters()
       {
            // Each part is checked and applied on its own, so changing both transform and target
            // updates the solver twice.
            if (aimIk.solver.transform != aimTransform)
            {
                aimIk.solver.transform = aimTransform;
                aimIk.solver.Update();
            }
            if (aimIk.solver.target != aimTarget)
            {
                aimIk.solver.target = aimTarget;
                aimIk.solver.Update();
            }
        }

        public void SetAimTransform(Transform targetAimTransform)
        {
            if (aimIk.solver.transform != targetAimTransform)
            {
                aimIk.solver.transform = targetAimTransform;
                aimIk.solver.Update();
            }
        }

        public void SetAimTarget(Transform targetAimTarget)
        {
            if (aimIk.solver.target != targetAimTarget)
            {
                aimIk.solver.target = targetAimTarget;
                aimIk.solver.Update();
            }
        }
        public void SetAimAxis(Vector3 deltaPosition)
        {
            // Adds to the current axis, so repeated calls build up; AssignAimAxis replaces the
            // axis instead.
            aimIk.solver.axis += deltaPosition;
        }
        public void AssignAimAxis(Vector3 aimAxis)
        {
            if (aimIk.solver.axis != aimAxis)
            {
                aimIk.solver.axis = aimAxis;
            }
        }
        public void SetPoleWeight(float value)
        {
            // Assigned with no comparison, unlike the assign methods.
            aimIk.solver.poleWeight = value;
        }
        public void AssignPoleAxis(Vector3 poleAxis)
        {
            if (aimIk.solver.poleAxis != poleAxis)
            {
                aimIk.solver.poleAxis = poleAxis;
            }
        }
        void Awake()
        {
            myTransform = this.transform;
        }
        void OnEnable()
        {
            if (isAutomaticSettingAllowed)
            {
                SetAimIKParameters();
            }
        }
    }
}
