/*
 * Floating panel that shows the name, health and position of the player under the local player's
 * aim. HavePlayerBatav switches it to a new target, subscribes to that target's health events and
 * reveals it after enableTime. HaveSantaiJa schedules the panel to hide after disableTime, and a
 * new HavePlayerBatav in between cancels the hide. Each LateUpdate projects the target's head into
 * canvas coordinates with the local player's raycast camera. The result is clamped to a vertical
 * band that OnCameraModeChanged chooses for each camera mode.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using UnityEngine;
	using UnityEngine.UI;

	public class PlayerIndicatorCanvas : MonobehaviorBase
	{
		public Text playerName;
		public Text playerDistance;
		public Image cantFire;
		public Image healthBar;
		public RectTransform canvasRectTransform;

		/// <summary>
		/// The local player, whose laser camera does the projection. The player being shown is
		/// _targetPlayer.
		/// </summary>
		private PlayerManager _playerManager;
		public CanvasGroup canvasGroup;
		private bool _isDisabled;
		private MovementEffects.CoroutineHandle _disabler;
		private PlayerManager _targetPlayer;

		public float minYAnchorFps = 30f;
		public float minYAnchorTps = 110f;
		public float maxYAnchorFps = 65f;
		public float maxYAnchorTps = 145f;
		public float offsetFromTop = -15f;
		public float disableTime = 1.0f;
		public float enableTime = 0.1f;
		/// <summary>
		/// Used until OnCameraModeChanged first sets the band for FPS or third person.
		/// </summary>
		private float _minYAnchor = 35f;
		private float _maxYAnchor = 40f;
		private bool _repositionPanel = true;
		private Vector2 _targetAnchorPosition;

		public void Initialize(PlayerManager player)
		{
			_playerManager = player;
			healthBar.fillAmount = 1;
		}

		private void HealthChanged(bool showDamage = false)
		{
			if (_targetPlayer != null)
			{
				// A health of 75 fills the bar to 0.75.
				healthBar.fillAmount = _targetPlayer.playerHealth.Health * 0.01f;
			}
		}

		private void RegisterMethods(PlayerManager player)
		{
			player.playerHealth.healthValueChanged += HealthChanged;
		}
    
		private void UnRegisterMethods(PlayerManager player)
		{
			player.playerHealth.healthValueChanged -= HealthChanged;
		}

		public void InitializePlayerIndicator(PlayerManager player)
		{
			playerName.text = player.playerId.PlayerName;
			RegisterMethods(player);
		}

		public void HavePlayerBatav(PlayerManager targetPlayer)
		{
			// Any pending hide is cancelled first, so re-targeting within disableTime keeps the
			// panel visible.
			MonoBehaviourExtension.CancelInvokeAction(this, _disabler);
			_isDisabled = false;
			
			if (targetPlayer != null)
				if (!gameObject.activeInHierarchy || _targetPlayer.playerId.Id != targetPlayer.playerId.Id)
				{
					_targetPlayer = targetPlayer;
					InitializePlayerIndicator(targetPlayer);
					// The panel stays transparent for enableTime, 0.1 s by default, while
					// LateUpdate already places it on the new target.
					canvasGroup.alpha = 0;
					gameObject.SetActive(true);
					MonoBehaviourExtension.InvokeActionCancelOnDestroy(this, () => { canvasGroup.alpha = 1; }, enableTime);
				}
		}

		public void HaveSantaiJa(PlayerManager targetPlayer)
		{
			if (!_isDisabled)
				_disabler = MonoBehaviourExtension.InvokeActionCancelOnDestroy(this, () =>
				                                             {
					                                             UnRegisterMethods(targetPlayer);
					                                             gameObject.SetActive(false);
					                                             _isDisabled = true;
				                                             }, disableTime);
		}

		public void OnCameraModeChanged(CameraMode cameraMode)
		{
			_repositionPanel = true;
			switch (cameraMode)
			{
				case CameraMode.FPS:
					_minYAnchor = minYAnchorFps;
					_maxYAnchor = maxYAnchorFps;
					myRectTransform.pivot = new Vector2(0.5f, .0f);
					myRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
					myRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
					// Repositions at once instead of waiting for the next frame.
					LateUpdate();
					break;
				case CameraMode.ThirdPerson:
					_minYAnchor = minYAnchorTps;
					_maxYAnchor = maxYAnchorTps;
					myRectTransform.pivot = new Vector2(0.5f, .0f);
					myRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
					myRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
					LateUpdate();
					break;
					// Top view pins the panel at offsetFromTop below the top centre and turns off
					// per-frame repositioning.
					case CameraMode.TopView:
					_repositionPanel = false;
					myRectTransform.pivot = new Vector2(0.5f, 1f);
					myRectTransform.anchorMax = new Vector2(0.5f, 1f);
					myRectTransform.anchorMin = new Vector2(0.5f, 1f);
					myRectTransform.anchoredPosition = new Vector2(myRectTransform.anchoredPosition.x, offsetFromTop);
					break;
			}
		}

		private void LateUpdate()
		{
			if (_targetPlayer != null)
			{
				if (_repositionPanel && _targetPlayer.IsAlive())
				{
					_targetPosition3D = _targetPlayer.transform.position;
					// The projected point is playerheight above the target's position, so the
					// panel sits over the head.
					_targetPosition3D.y += _targetPlayer.playerheight;
					_targetAnchorPosition = Utility.WorldToCanvasPosition(canvasRectTransform,
						_playerManager.weaponManager.laserBeam.raycastCamera, _targetPosition3D);
					// With FPS defaults, a projected y of 200 becomes 65 and -10 becomes 30.
					_targetAnchorPosition.y = _targetAnchorPosition.y.Clamp(_minYAnchor, _maxYAnchor);
					myRectTransform.anchoredPosition = _targetAnchorPosition;
				}
			}
			else
			{
				// With no target there is nothing to show, so the panel deactivates itself.
				gameObject.SetActive(false);
			}
		}
	}
}
