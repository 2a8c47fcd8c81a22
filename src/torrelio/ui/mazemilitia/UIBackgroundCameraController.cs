/*
 * Drives a background menu camera that orbits a maze and can fly along two spline paths built from
 * marker objects. Awake caches the transform, records the starting angles and turns the children
 * of each path parent into arrays of world positions. Enabling the component starts an endless
 * coroutine that spins the parent pivot, and disabling the component stops it. Each spline run
 * moves the camera for 12 seconds while turning it, then hands control back to the orbit
 * coroutine. Only one orbit coroutine runs at a time, because each start first stops the previous
 * one held in _rotationAroundMase.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public partial class UIBackgroundCameraController : MonoBehaviour
    {
        public Transform myTransform;
        [SerializeField] public Transform path1ParentTransform;
        [SerializeField] public Transform path2ParentTransform;
        
        /// <summary>
        /// Starts as the spline through path1Points. RunOnBezierPath2 overwrites it with the path 2
        /// spline, so a later RunOnBezierPath1 follows path 2.
        /// </summary>
        private LTSpline bezierPath;
        private LTSpline bezierPath2;

        [SerializeField] public Ixnenor.MazeMilitia.Gameplaycode.GateController gateController;
        
        private System.Collections.IEnumerator _rotationAroundMase;
        private LTDescr _bezierPathTween;
        public float speedOfRotation = 0.5f;


        private void OnEnable()
        {
            StartCameraRun();
        }

        private void OnDisable()
        {
            StopRotationAroundMaze();
        }

        public void StartCameraRun()
        {
            StartRotationAroundMaze();
        }
        
        private void RunOnBezierPath1()
        {
            // Cancelling the previous tween stops two moves from fighting over the camera's
            // position.
            if (_bezierPathTween != null)
            {
                LeanTween.cancel(_bezierPathTween.uniqueId);
                _bezierPathTween = null;
            }
            
            _bezierPathTween = LeanTween.move(gameObject, bezierPath, 12).setOnUpdate
                (
                    (float a) =>
                    {
                        myTransform.Rotate(Constants.vector3Down,  Time.deltaTime*2f);
                    }
                ).setOnComplete(() =>
                    {
                        // Skips restarting the orbit if the object was deactivated during the
                        // flight, since StartCoroutine needs an active object.
                        if (gameObject.activeInHierarchy)
                        {
                            StartRotationAroundMaze();
                        }
                    }
                );

        }
        
        
        private void RunOnBezierPath2()
        {
            bezierPath = new LTSpline(path2Points);
            // This tween is not stored in _bezierPathTween, so RunOnBezierPath1 cannot cancel it.
            LeanTween.move(gameObject, bezierPath, 12).setOnUpdate
                (
                    (float a) =>
                    {
                        myTransform.Rotate(Constants.vector3Down, Time.deltaTime*6.5f);
                    }
                ).setOnComplete(() =>
                    {
                        // Points the camera at the pivot before the orbit resumes.
                        myTransform.LookAt(myTransform.parent);
                        
                        if (_rotationAroundMase != null)
                        {
                            StopCoroutine(_rotationAroundMase);
                            _rotationAroundMase = null;
                        }
                        _rotationAroundMase = RotateAroundMaze();
                        StartCoroutine(_rotationAroundMase);
                    }
                );
        }

        private void Awake()
        {
            myTransform = transform;
            
            _starttingParentLocalRotation = myTransform.parent.eulerAngles;
            _startingCameraLocalRotation = myTransform.eulerAngles;
            
            // The points follow child order, so reordering the children in the hierarchy changes
            // the shape of the spline.
            path1Points = new Vector3[path1ParentTransform.childCount];
            for (int i = 0; i < path1ParentTransform.childCount; i++)
            {
                path1Points[i] = path1ParentTransform.GetChild(i).position;
            }

            path2Points = new Vector3[path2ParentTransform.childCount];
            for (int i = 0; i < path2ParentTransform.childCount; i++)
            {
                path2Points[i] = path2ParentTransform.GetChild(i).position;
            }
            
            bezierPath = new LTSpline(path1Points);
        }

        private void StopRotationAroundMaze()
        {
            if (_rotationAroundMase != null)
            {
                StopCoroutine(_rotationAroundMase);
                _rotationAroundMase = null;
            }
        }

        private void StartRotationAroundMaze()
        {
            if (_rotationAroundMase != null)
            {
                StopCoroutine(_rotationAroundMase);
                _rotationAroundMase = null;
            }
            
            _rotationAroundMase = RotateAroundMaze();
            StartCoroutine(_rotationAroundMase);
        }

        private System.Collections.IEnumerator RotateAroundMaze()
        {
            var pivot = myTransform.parent;
            while (true)
            {
                // speedOfRotation is in degrees per second: at 0.5, one full turn of the pivot
                // takes 720 seconds.
                pivot.Rotate(Constants.vector3Down, Time.deltaTime * speedOfRotation);
                // The lerp factor is tiny, about 0.0000117 per frame at 60 fps, so the camera
                // turns toward the pivot very slowly.
                myTransform.forward = Vector3.Lerp(myTransform.forward, myTransform.parent.position-myTransform.position, Time.deltaTime * 0.0007f);
                yield return null;
            }
        }
    }
}
