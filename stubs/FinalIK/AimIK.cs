// Stand-in for Final IK (RootMotion.FinalIK: AimIK and its aim solver).
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();

        // The component solves once a frame after animation, as the library's does.
        void LateUpdate() { solver.Update(); }
    }

    [Serializable]
    public class IKSolverAim
    {
        public Transform transform;
        public Transform target;
        public Vector3 axis = Vector3.forward;
        public Vector3 poleAxis = Vector3.up;
        public float poleWeight;

        /// Turns the aimed transform so that its local axis points at the target. There is no bone chain
        /// headless, so the aimed transform itself turns; the pole has no pole target here and only keeps its values.
        public void Update()
        {
            if (transform == null || target == null || axis == Vector3.zero) return;
            Vector3 toTarget = target.position - transform.position;
            if (toTarget.sqrMagnitude < 1e-8f) return;
            transform.rotation = Quaternion.FromToRotation(transform.rotation * axis, toTarget) * transform.rotation;
        }
    }
}
