/*
 * Turns the object about its up axis by horizontal mouse movement while the left button is held,
 * scaled by an inspector-set sensitivity; the other lifecycle methods do nothing.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MouseLookCustom : MonoBehaviour
    {
        [SerializeField]
        private float _sensitivity;

        private void Awake()
        {
            
        }

        private void OnEnable()
        {
            
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButton(0))
            {
                // Mouse X is a per-frame delta, so no mouse movement or a zero sensitivity leaves
                // the rotation unchanged.
                transform.Rotate(Constants.vector3Up * Input.GetAxis("Mouse X") * _sensitivity);
            }
        }

        private void OnDisable()
        {
            
        }

        private void OnDestroy()
        {
            
        }
    }
}
