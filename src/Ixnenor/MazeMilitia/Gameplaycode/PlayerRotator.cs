/*
 * Yaws the player from the horizontal look input. Input builds up a target rotation, and a current
 * rotation follows it, directly or by lerp when smoothRotation is set. LateUpdate writes the
 * current rotation to the transform only after GiveRotationControl(true); otherwise it gets there
 * only through ApplyRotation. RotateTowardsTarget turns toward another transform on the horizontal
 * plane. On any frame it runs before LateUpdate, LateUpdate's follow speed is reduced by
 * rotationSpeedDecrementfactor.
 */
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public partial class PlayerRotator : MonoBehaviour
	{
		public Transform myTransform;
		public float speed 															= 10.0f;
		public float speedTowardsPlayer 															= 20.0f;
		private PlayerManager _playerManager;
		private float yRot;

		public float rotationMultiplier 										= 1.0f;
		private float _deltaTime;

		public bool smoothRotation;

		private bool _applyRotationFromHere;
		private bool _allowUpdateFromLateUpdate															   = true;
		public float rotationSpeedDecrementfactor			=1;
		public bool rotateTowardsPlayer;
		private bool rotationReversed;

		public PlayerRotator()
		{
			rotationSpeedDecrementfactor = 1;
		}

		public void LateUpdate()
		{
			if (_allowUpdateFromLateUpdate)
			{
				if (_playerManager.IsLocalPlayer() && _playerManager.IsAlive())
				{
					_deltaTime = Time.deltaTime;

					// Input is multiplied by sensitivity, scale factor, frame time and multiplier,
					// so turning per second does not depend on frame rate.
					yRot = CnControls.CnInputManager.GetAxis("CnHorizontal1") *
					       torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.mouseSensitivity *
					       Constants.InputScaleFactor * _deltaTime * rotationMultiplier;
					_targetLocalRotation *= Quaternion.Euler(0, yRot, 0);
					// Speed 10 with a factor of 4 follows at 2.5. Factors below 1 clamp to 1, so
					// the slowdown never speeds rotation up.
					RotatePlayer(_targetLocalRotation, rotationReversed? speed/Mathf.Clamp(rotationSpeedDecrementfactor, 1, 100):speed);
					if (_applyRotationFromHere)
					{
						ApplyRotation();
					}
					// Cleared each frame, so the slowdown covers only frames in which
					// RotateTowardsTarget ran.
					rotationReversed = false;
				}
			}
		}

		public void RotateTowardsTarget(Transform target)
		{
			
			if (rotateTowardsPlayer)
			{
				_targetPosition = target.position;
            
				_localPlayerPosition = myTransform.position;
            
				_targetPosition.y = _localPlayerPosition.y;
            
				// The target's height is set to the player's, so the look rotation is yaw only.
				_lookRotation = Quaternion.LookRotation(_targetPosition - _localPlayerPosition);
                
				if(Quaternion.Angle(_currentLocalRotation, _lookRotation)>1f)
				{
					RotatePlayer(_lookRotation, speedTowardsPlayer);
					// The target is synced to the new rotation, so the next frame's input builds
					// on it instead of snapping back.
					_targetLocalRotation = _currentLocalRotation;
				}
				else
				{
					DebugHelper.Log("Allowing Update from Rotate towards target");
					// Once within 1 degree of the target, LateUpdate input handling is turned back
					// on.
					AllowUpdateFromLateUpdate(true);
				}
			}
			rotationReversed = true;
		}
        
		public void ApplyRotation()
		{
			myTransform.localRotation = _currentLocalRotation;
		}
		
		public void GiveRotationControl(bool give)
		{
			_applyRotationFromHere = give;
		}

		public void AllowUpdateFromLateUpdate(bool allow)
		{
			_allowUpdateFromLateUpdate = allow;
		}

		void RotatePlayer(Quaternion _targetRotation, float smoothSpeed)
		{
			_tempRotation = _targetRotation;
			if (smoothRotation)
			{
				_tempRotation = Quaternion.Lerp(_currentLocalRotation, _tempRotation, smoothSpeed * _deltaTime);
			}
			_currentLocalRotation = _tempRotation;
		}
		
		private void Awake()
		{
			myTransform = transform;
			_playerManager = GetComponent<PlayerManager>();
			_targetLocalRotation = myTransform.localRotation;
			_currentLocalRotation = _targetLocalRotation;
		}
	}
}
