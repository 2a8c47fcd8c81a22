/*
 * Pitches its transform from vertical look input when PlayerRotation calls LateUpdateCall each
 * frame. The pitch is kept as one accumulated angle, clamped near the limits, and the transform is
 * eased toward it.
 */
using UnityEngine;
using Ixnenor.MazeMilitia.Gameplaycode;

public class PlayerVerticalRotation : MonobehaviorBase
{
	[SerializeField]
	private float _cummulativeAngle;
    
	private float _yRot;
	public float speed 															= 10.0f;
	public float speedOfAttraction=10.0f;

	public float rotationMultiplier 										= 1.0f;

	public float maxVerticalLimit = 80f;
	public float minVerticalLimit = -80f;
	private float _deltaTime;
	private float _xRot;

	private void OnEnable()
	{
		_currentLocalRotation = Constants.quaternionIdentity;
		// DeltaAngle turns the stored 0–360 euler x into a signed angle, so 350 becomes -10.
		_cummulativeAngle = Mathf.DeltaAngle(0f, myTransform.localEulerAngles.x);
		_targetLocalRotation = Constants.quaternionIdentity;
	}

	private void Start()
	{
		_targetLocalRotation = myTransform.localRotation;
	}

	public void LateUpdateCall(Transform targetPlayer)
	{
		_deltaTime = Time.deltaTime;
            
		_xRot = CnControls.CnInputManager.GetAxis("CnVertical1") *
		        torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.mouseSensitivity *
		        Constants.InputScaleFactor * _deltaTime * rotationMultiplier;
		
		_cummulativeAngle -= _xRot;
		// The clamp reaches one degree past each limit: -81 to 81 with defaults.
		_cummulativeAngle = _cummulativeAngle.Clamp(minVerticalLimit - 1f, maxVerticalLimit + 1f);
		_targetLocalRotation = Quaternion.Euler(_cummulativeAngle, 0, 0);
            
		// Eases toward the pitch at speed*deltaTime per call.
		_currentLocalRotation = Quaternion.Lerp(_currentLocalRotation, _targetLocalRotation, speed*_deltaTime);
		myTransform.localRotation = _currentLocalRotation;
	}
}
