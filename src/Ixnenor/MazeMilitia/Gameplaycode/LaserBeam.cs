/*
 * Casts a ray each frame from the crosshair or the laser line to find what the local player is
 * aiming at. It drives auto-fire, the out-of-range distance indicator and the crosshair's
 * visibility. ShootRay chooses the ray through GetCorrectRay, records the hit in hitForFire for
 * firing code, and passes hits within range to PlayerManager when both auto-fire switches are on.
 * Crosshair visibility is shared state: the minimap switch, the camera mode and whether the last
 * ray hit anything can each block a change. Start waits for GameManager before reading the
 * auto-fire setting and subscribing to camera-mode changes.
 */
using UnityEngine;
using System;
using System.Collections;
using Ixnenor.MazeMilitia.Gameplaycode;
using MovementEffects;
using System.Collections.Generic;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode {

	public partial class LaserBeam : MonoBehaviour
	{
		/// <summary>
		/// Auto-fire needs both this switch, set by SwitchAutoFireOn, and IsAutoFireOn, which Start
		/// copies from GameManager.
		/// </summary>
		public bool turnAutoFireOn = true;

		public Transform myTransform;
		public float range;
		public LayerMask maskForOpponentDetectingRaycast;
		public Action scriptDisable;
		public RectTransform crossHairRectTransform;
		public Camera raycastCamera;
		public PlayerManager playerManager;
		
		[SerializeField] bool _isAutoFireOn = true;

		Transform _line;
		CoroutineHandle _rayShooter;

		bool _isAimCrossHairEnablingAllowed = true, _isAimCrossHairDisabledOnMinimapSwitch;
		bool _aimCrossHairCurrentStatus = true, _crosshairNextStatus;
		bool _cameraManagerAvailable;

		public float inAccuracy;
		float _tempInaccuracy;
		bool _addingAccuracy;
		RaycastHit _hit;
		/// <summary>
		/// Last ray hit, for firing code. It is reset to the empty _tempHit when the ray misses or
		/// when ResetFireRaycastHit is called.
		/// </summary>
		public RaycastHit hitForFire;
		public RaycastHit _tempHit = new RaycastHit();
		
		protected virtual void OnScriptDisable ()
		{
			// Copying the delegate first means it cannot become null between the check and the
			// call.
			Action scriptTemp = scriptDisable;
			if (scriptTemp != null)
				scriptTemp ();
		}
		
		public Transform Line {
			get { return _line;}
			set {_line = value;}
		}

		public bool IsAutoFireOn {
			get { 
				return _isAutoFireOn;
			}
			set {
				_isAutoFireOn = value;
			}
		}

		/// <summary>
		/// DisableWorldMap false hides a visible crosshair and remembers that the minimap hid it.
		/// DisableWorldMap true shows it again only if the minimap was what hid it. The flag is
		/// cleared before EnableAimCrossHair is called because ChangeAimCrossHairState refuses any
		/// change while the flag is set. For the same reason, when hiding, the flag is set only
		/// after the call.
		/// </summary>
		public void OnMinimapSwitched (bool DisableWorldMap)
		{
			if (!DisableWorldMap && _aimCrossHairCurrentStatus) {
				EnableAimCrossHair (false);
				_isAimCrossHairDisabledOnMinimapSwitch = true;
			} else if (DisableWorldMap && _isAimCrossHairDisabledOnMinimapSwitch) {
				_isAimCrossHairDisabledOnMinimapSwitch = false;
				EnableAimCrossHair (true);
			}
		}

		void OnCameraModeChanged() {
			EnableAimCrossHair (true, true);
		}
		public void OnPlayerDied() {
			EnableAimCrossHair (false, true);
		}

		public void OnPlayerRespawned() {
			EnableAimCrossHair (true, true);
		}

		public void SwitchAutoFireOn(bool on){
			turnAutoFireOn = on;
		}

		public void EnableLaser (bool isEnable)
		{
			if (_line) {
				_line.gameObject.SetActive (isEnable);
			}
		}

		/// <summary>
		/// Skips the call when the crosshair is already in the requested state, unless compulsary
		/// is true. In third-person mode the crosshair is always turned off, whatever enable asks
		/// for.
		/// </summary>
		public void EnableAimCrossHair(bool enable, bool compulsary = false) {
			if (_aimCrossHairCurrentStatus != enable || compulsary) {
				_cameraManagerAvailable = CameraManager.Instance != null;
				if (_cameraManagerAvailable && CameraManager.Instance.cameraMode == CameraMode.ThirdPerson) {
					_crosshairNextStatus = false;
				} else {
					_crosshairNextStatus = enable;
				}

				ChangeAimCrossHairState (_crosshairNextStatus);
			}
		}

		void ChangeAimCrossHairState (bool enable)
		{
			// A change is applied only when there is a crosshair, the state really differs, the
			// last ray was allowed to enable it, and the minimap has not hidden it. This gate also
			// blocks hiding.
			if (crossHairRectTransform && _aimCrossHairCurrentStatus != enable && _isAimCrossHairEnablingAllowed && !_isAimCrossHairDisabledOnMinimapSwitch) {
				crossHairRectTransform.gameObject.SetActive (enable);
				_aimCrossHairCurrentStatus = enable;
			}
		}
		
		/// <summary>
		/// Without a CameraManager the ray follows the first-person camera. In third-person mode it
		/// starts at the laser line and points along it. In other modes it passes through the
		/// screen-space centre of the crosshair.
		/// </summary>
		Ray GetCorrectRay()
		{
			_addingAccuracy = false;
			Ray ray;
			if (CameraManager.Instance) {
				if (CameraMode.ThirdPerson != CameraManager.Instance.cameraMode) {
					ray = raycastCamera.ScreenPointToRay (Utility.RectTransformToScreenSpace (crossHairRectTransform).center);
				} else {
					ray = new Ray (Line.position, Line.forward);
				}
			} else {
				ray = new Ray(playerManager.fpsController.mycamera.position, playerManager.fpsController.mycamera.forward);
			}
			
			if (_addingAccuracy) {
				_tempRayDirection = ray.direction;
				_tempInaccuracy = UnityEngine.Random.Range (-inAccuracy, inAccuracy);
				_temp = myTransform.up;
				_tempRayDirection.x += _temp.x * _tempInaccuracy;
				_tempRayDirection.y += _temp.y * _tempInaccuracy;
				_tempRayDirection.z += _temp.z * _tempInaccuracy;
				_tempInaccuracy = UnityEngine.Random.Range (-inAccuracy, inAccuracy);
				_temp = myTransform.right;
				_tempRayDirection.x += _temp.x * _tempInaccuracy;
				_tempRayDirection.y += _temp.y * _tempInaccuracy;
				_tempRayDirection.z += _temp.z * _tempInaccuracy;
				ray.direction = _tempRayDirection;
			}
			return ray;
		}

		public void ResetFireRaycastHit()
		{
			hitForFire = _tempHit;
		}

		/// <summary>
		/// Only the local player casts. The ray reaches 200 units past range, so targets beyond
		/// firing range are still found and their extra distance can be shown. For example, with
		/// range 50 the cast reaches 250, and a hit at 70 shows 20 on the indicator but does not
		/// auto-fire.
		/// </summary>
		void ShootRay() {
			if (playerManager.IsLocalPlayer ()) {
				_rotationApplied = false;
				if (playerManager.IsAlive () && Line != null) {
					ray = GetCorrectRay ();
					if (Physics.Raycast (ray, out _hit, range + 200, maskForOpponentDetectingRaycast)) {
						if (_hit.collider) {
							_isAimCrossHairEnablingAllowed = true;
							UpdateEnemyDistance(_hit);
					
							if (IsAutoFireOn && turnAutoFireOn && _hit.distance < range) {
						
								playerManager.OnLaserHitSomething (_hit.collider);
							}
	                        // _rotationApplied is true only in frames where the ray hit a
	                        // collider.
	                        _rotationApplied = true;
						}
						hitForFire = _hit;
						// Clears _hit so the next cast starts from an empty hit.
						_hit = _tempHit;
					} else {
						hitForFire = _tempHit;
						// A miss blocks any further crosshair change until a later ray hits
						// something.
						_isAimCrossHairEnablingAllowed = false;
					}
				}
			}
		}

	    public Ray ray;

	    bool _rotationApplied;

		int _lastHitDistance, _currentHitDistance;

		void UpdateEnemyDistance(RaycastHit hit)
		{
			// The distance and cant-fire indicators are switched only when the distance
			// indicator's state differs from whether the hit lies beyond range.
			if (playerManager.playerUiManager.playerIndicator.playerDistance.gameObject.activeInHierarchy != hit.distance > range) {
				playerManager.playerUiManager.playerIndicator.playerDistance.gameObject.SetActive(hit.distance > range);
				playerManager.playerUiManager.playerIndicator.cantFire.gameObject.SetActive(hit.distance > range);
			}

			if (playerManager.playerUiManager.playerIndicator.playerDistance.gameObject.activeInHierarchy) {
				// The cast truncates toward zero. The text is rewritten only when the value moves
				// by more than 1: if 20 is shown, 21 is ignored and 22 is written.
				_currentHitDistance = (int)(hit.distance - range);
				if (Mathf.Abs(_currentHitDistance - _lastHitDistance) > 1) {
					_lastHitDistance = _currentHitDistance;
					playerManager.playerUiManager.playerIndicator.playerDistance.text = "" + _lastHitDistance;
				}
			}
		}

		void Awake() {
			myTransform = transform;
			// Starts from the crosshair's real visibility, so crossHairRectTransform must be
			// assigned before Awake runs.
			_aimCrossHairCurrentStatus = crossHairRectTransform.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Waits two end-of-frame points, then polls every two frames until GameManager exists,
		/// before reading the auto-fire setting and subscribing.
		/// </summary>
		IEnumerator Start()
		{
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			while(GameManager.Instance == null) {
				yield return null;
				yield return null;
			}

			IsAutoFireOn = GameManager.Instance.AutoFireOn;
			GameManager.cameraModeChanged += OnCameraModeChanged;
		}

		void OnDisable()
		{
			OnScriptDisable();
		}

		void OnDestroy() {
			// Removes the handler from the static event, which would otherwise keep calling into
			// this destroyed object.
			GameManager.cameraModeChanged -= OnCameraModeChanged;
		}

		/// <summary>
		/// Casts only when PlayerManager requires auto-fire or when the camera is in third-person
		/// mode.
		/// </summary>
		void LateUpdate ()
		{
			if(playerManager.autoFireRequired || CameraManager.Instance.cameraMode == CameraMode.ThirdPerson)
				ShootRay();
		}

		/// <summary>
		/// Calls ShootRay once a frame, without end, until its coroutine is stopped.
		/// </summary>
		IEnumerator<float> Shoot() {
			while(true) {
				ShootRay();
				yield return 0;
			}
		}
	}
}
