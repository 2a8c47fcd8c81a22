using CnControls;
using UnityEngine;

/// <summary>
/// Turns the character view's camera pivot by drags on the touch pad: horizontal drags yaw it,
/// vertical drags pitch it within limits around the default view. It is enabled only on the
/// character screen, and ResetAllValues brings back the view it started with.
/// </summary>
public class Orbit_Camera : MonoBehaviour
{
	public string horizontalAxisName = "Horizontal";
	public string verticalAxisName = "Vertical";

	/// <summary>
	/// Degrees per second at a full axis value.
	/// </summary>
	public float xSpeed = 120f;
	public float ySpeed = 60f;

	/// <summary>
	/// Pitch limits, in degrees below and above the default view.
	/// </summary>
	public float yMinLimit = -10f;
	public float yMaxLimit = 30f;

	private Vector3 _defaultAngles;
	private float _x;
	private float _y;

	private void Awake()
	{
		_defaultAngles = transform.localEulerAngles;
		_defaultAngles.x = SignedAngle(_defaultAngles.x);
		_x = _defaultAngles.y;
		_y = _defaultAngles.x;
	}

	private void LateUpdate()
	{
		float horizontal = CnInputManager.GetAxis(horizontalAxisName);
		float vertical = CnInputManager.GetAxis(verticalAxisName);
		if (horizontal == 0f && vertical == 0f)
		{
			return;
		}

		_x += horizontal * xSpeed * Time.deltaTime;
		_y = Mathf.Clamp(_y - vertical * ySpeed * Time.deltaTime, _defaultAngles.x + yMinLimit, _defaultAngles.x + yMaxLimit);
		ApplyRotation();
	}

	/// <summary>
	/// Back to the default view, with the drags so far forgotten.
	/// </summary>
	public void ResetAllValues()
	{
		_x = _defaultAngles.y;
		_y = _defaultAngles.x;
		ApplyRotation();
	}

	private void ApplyRotation()
	{
		transform.localRotation = Quaternion.Euler(_y, _x, _defaultAngles.z);
	}

	private static float SignedAngle(float angle)
	{
		return angle > 180f ? angle - 360f : angle;
	}
}
