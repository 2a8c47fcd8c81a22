/*
 * Each LateUpdate, while the owning player needs auto-fire, casts a ray from the current aiming
 * point and checks whether it hits a collider on the PlayerDetector layer. A newly hit detector,
 * or a switch from one detector to another, is reported to the PlayerManager through PlayerPakdayo
 * and PlayerBhagiGayo. The PlayerManager to report is looked up by object name. Losing the hit
 * reports PlayerBhagiGayo and clears the target. The target goes to the player's rotation only
 * when auto-aim was on in GameManager.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
	using System.Collections;
	using UnityEngine;

	public class PlayerDetector : MonoBehaviour
	{
		public LayerMask mask 													=		new LayerMask();
		public PlayerManager player;
	
		private LaserBeam _laser;
		private IPlayerObjectProvider _playerObjectProvider = new PlayerObjectProviderFromGameManager();
		public Ray ray;
		private RaycastHit _tempHit = new RaycastHit();
		private int _detectorLayer;
		public bool isAutoAimEnabled;
		private RaycastHit _hit;
		private Transform _targetPlayer;
    
		private void Awake()
		{
			_laser = player.weaponManager.laserBeam;
			_detectorLayer = LayerMask.NameToLayer("PlayerDetector");
		}

		private IEnumerator Start()
		{
			// Checks every second frame until GameManager exists, then copies the auto-aim setting
			// once.
			while (GameManager.Instance == null)
			{
				yield return null;
				yield return null;
			}
			isAutoAimEnabled = GameManager.Instance.AutoAimOn;
		}

		Ray GetCorrectRay()
		{
			if (CameraManager.Instance)
			{
				// Non-third-person modes aim through the crosshair's screen centre, while third
				// person casts from the laser line itself.
				if (CameraManager.Instance.cameraMode != CameraMode.ThirdPerson)
				{
					ray = _laser.raycastCamera.ScreenPointToRay(_laser.crossHairRectTransform.RectTransformToScreenSpace().center);
				}
				else
				{
					ray = new Ray(_laser.Line.position, _laser.Line.forward);
				}
			}
			else
			{
				ray = new Ray(player.fpsController.mycamera.position, player.fpsController.mycamera.forward);
			}
			return ray;
		}

		void ActionOnPlayerDetection(RaycastHit _hit)
		{

			if(_targetPlayer != null)
			{
				// Nothing is reported while the same detector stays under the ray, so each target
				// is announced once per acquisition.
				if (_targetPlayer.GetHashCode() != _hit.collider.transform.GetHashCode())
				{
					player.PlayerBhagiGayo(_playerObjectProvider.GetPlayer(_targetPlayer.root.name));
					player.PlayerPakdayo(_playerObjectProvider.GetPlayer(_hit.transform.name));
				}
			}
			else
			{
				player.PlayerPakdayo(_playerObjectProvider.GetPlayer(_hit.transform.name));
			}
		}

		void ActionOnPlayerNotDetected()
		{
			if(_targetPlayer != null)
			{
				player.PlayerBhagiGayo(_playerObjectProvider.GetPlayer(_targetPlayer.root.name));
				_targetPlayer = null;
			}
		}
    
		private void LateUpdate()
		{
			if (player.autoFireRequired)
			{
				if (player.IsLocalPlayer() && player.IsAlive() && _laser.Line != null)
				{
					// The ray reaches 200 units past the laser range, and trigger colliders count
					// as hits.
					if (Physics.Raycast(GetCorrectRay(), out _hit, _laser.range + 200, mask,
						QueryTriggerInteraction.Collide))

					{
						if (_hit.collider != null)
						{
							if (_hit.collider.gameObject.layer == _detectorLayer)
							{
								ActionOnPlayerDetection(_hit);
								_targetPlayer = _hit.collider.transform;

							}
							else
							{
								ActionOnPlayerNotDetected();
							}
						}
						else
						{
							ActionOnPlayerNotDetected();
						}
						_hit = _tempHit;
					}
					else
					{
						ActionOnPlayerNotDetected();
					}
				}
				else
				{
					ActionOnPlayerNotDetected();
				}
				// Passing null when auto-aim is off keeps detection events firing without pulling
				// the rotation toward the target.
				player.playerRotation.SetTargetPlayer(isAutoAimEnabled ? _targetPlayer : null);
			}
		}
	}
}
