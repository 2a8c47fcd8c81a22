/*
 * Counts headshot kills by the local player toward a mission task. Initialize resumes the count
 * from the stored task value, and RegisterMethods subscribes to killedWithHeadshot when a game
 * manager and local player exist. Each event adds one, writes the count back and unsubscribes once
 * the configured rule is met; the weapon name is not used.
 */
using UnityEngine.SocialPlatforms;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
	public class HeadshotTask : MissionTasksCommon
	{
		
		private int totalKillsRequired;
		private int kills=0;
		private TaskCompletionRules completionRule;
		
		public override void Initialize(int index, float requiredValue, TaskCompletionRules rule, string requiredGun = null, int inRounds = -1)
		{
			totalKillsRequired = (int) requiredValue;
			completionRule = rule;
			kills = (int) MissionsManager.Instance.GetCurrentValueOfParameter(index);
			
			
			base.Initialize(index, 0, TaskCompletionRules.Greater_Or_Equal);
		}

		
		public override void RegisterMethods()
		{
			if (GameManager.Instance && GameManager.Instance.LocalPlayer)
			{
				GameManager.Instance.LocalPlayer.killedWithHeadshot += OnHeadShot;
			}
		}
		
		public override void DeregisterMethods()
		{
			if (GameManager.Instance && GameManager.Instance.LocalPlayer)
			{
				GameManager.Instance.LocalPlayer.killedWithHeadshot -= OnHeadShot;
			}
		}

		void OnHeadShot(string weaponName)
		{
			kills++;
			
			// With Greater_Or_Equal and 5 required, the fifth headshot completes the task.
			var isChallengeSatisfied = MissionsManager.Instance.IsConditionSatisfied(completionRule, kills, totalKillsRequired);
			MissionsManager.Instance.ModifyTaskValue(TaskIndex, kills , isChallengeSatisfied);

			if (isChallengeSatisfied)
			{
				DeregisterMethods();
			}
		}
	}
}
