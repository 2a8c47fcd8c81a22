/*
 * Yaws the local, living player from horizontal look input each LateUpdate and, when a target is
 * set, pulls the rotation toward that target. Pitch is applied in the same frame through
 * PlayerVerticalRotation. After that, the current yaw is eased toward the target yaw and written
 * to the transform. Passing null to SetTargetPlayer stops the pull.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PlayerRotation : MonobehaviorBase
{
	private float _yRot;
	public float speed 															= 10.0f;
	public float speedOfAttraction=10.0f;
	public PlayerManager playerManager;
	private Transform _targetPlayer;

	public float rotationMultiplier = 1f;

	private float _deltaTime;
	public PlayerVerticalRotation playerVerticalRotation;
	private void OnEnable()
	{
		_currentLocalRotation = myTransform.localRotation;
	}

	private void Start()
	{
		_targetLocalRotation = myTransform.localRotation;
	}
    
	private void LateUpdate()
	{
		if (playerManager.playerId.IsLocalPlayer() && playerManager.IsAlive())
		{
			_deltaTime = Time.deltaTime;
            
			_yRot = CnControls.CnInputManager.GetAxis("CnHorizontal1") *
			        torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.mouseSensitivity *
			        Constants.InputScaleFactor * _deltaTime * rotationMultiplier;

			_targetLocalRotation *= Quaternion.Euler(0, _yRot, 0);
			if (_targetPlayer != null)
			{
				// Each frame the rotation moves a fraction speedOfAttraction*deltaTime of the way
				// toward the target: about 0.17 at 10 and 60 fps. Input can therefore still work
				// against the pull.
				_targetLocalRotation = Quaternion.Lerp(_targetLocalRotation, Quaternion.LookRotation(GetDirectionOfRotation()), speedOfAttraction * _deltaTime);
			}
			playerVerticalRotation.LateUpdateCall(_targetPlayer);
			// The current rotation trails the target the same way, at speed*deltaTime per frame.
			_currentLocalRotation = Quaternion.Lerp(_currentLocalRotation, _targetLocalRotation, speed*_deltaTime);
			myTransform.localRotation = _currentLocalRotation;
		}
	}

	Vector3 GetDirectionOfRotation()
	{
		Vector3 t = Constants.vector2Zero;
		if (CameraManager.Instance != null)
		{
			if (CameraManager.Instance.cameraMode != CameraMode.ThirdPerson)
			{
				// FPS measures from the camera, and the other non-third-person modes from the
				// current weapon. Both flatten the target to that height, so only yaw results.
				if (CameraManager.Instance.cameraMode == CameraMode.FPS)
				{
					_localPlayerPosition = playerManager.weaponManager.laserBeam.raycastCamera.transform.position;
				}
				else
				{
					_localPlayerPosition = playerManager.weaponManager.currentWeapon.transform.position;
				}
				_targetPosition = _targetPlayer.position;
				_targetPosition.y = _localPlayerPosition.y;
				t = _targetPosition - _localPlayerPosition;

			}
			else
			{
				// The forward direction is turned by the angle around the up axis between the
				// camera's forward and the camera-to-target vector at player height. The player
				// therefore turns as far as the camera would need to face the target.
				t = transform.forward;
				_localPlayerPosition = myTransform.position;
				Vector3 playerPos = _targetPlayer.position;
				playerPos.y = _localPlayerPosition.y;
				Vector3 cameraPos = playerManager.weaponManager.laserBeam.raycastCamera.transform.position;
				cameraPos.y = _localPlayerPosition.y;
				playerPos.x -= cameraPos.x;
				playerPos.y -= cameraPos.y;
				playerPos.z -= cameraPos.z;
				float angle = Utility.AngleAroundAxis(playerManager.weaponManager.laserBeam.raycastCamera.transform.forward, playerPos, Constants.vector3Up);
				// Very small angles are skipped and the current forward is kept.
				if (angle.Abs() > 0.001f)
				{
					t = Quaternion.Euler(0, angle, 0) * t;
				}
			}
		}
		else
		{
			// Without a CameraManager the current weapon is the origin.
			_localPlayerPosition = playerManager.weaponManager.currentWeapon.transform.position;
			_targetPosition = _targetPlayer.position;
			_targetPosition.y = _localPlayerPosition.y;
			t = _targetPosition - _localPlayerPosition; 
			
		}
		return t;
	}

	public void SetTargetPlayer(Transform targetPlayer)
	{
		_targetPlayer = targetPlayer;
	}
}
