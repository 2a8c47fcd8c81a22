/*
 * Builds one task object for each unfinished task of the mission in play and keeps them in a
 * dictionary keyed by the task's position. The menu entry point creates crate and gun-shop tasks,
 * and the in-game one creates combat and item-use tasks. Each pairs the in-play list with the
 * mission's definition list by the same index and initializes the new object so that it subscribes
 * its handlers. It then detaches and replaces any earlier object at that index, so repeated calls
 * leave one subscribed object for each index they fill.
 */
using System.Collections.Generic;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class MissionTasksInitializer
    {
        /// <summary>
        /// Lazily created by Instance; the field is also public and can be read or set directly.
        /// </summary>
        public static MissionTasksInitializer instance;

        /// <summary>
        /// The key is the task's position in the in-play task list; entries are never removed here,
        /// even after a task completes.
        /// </summary>
        public Dictionary<int, IMissionTasks> missionTasksObjects = new Dictionary<int, IMissionTasks>();

        private MissionTasksInitializer() { }

        public static MissionTasksInitializer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MissionTasksInitializer();
                }

                return instance;
            }
        }

        /// <summary>
        /// Handles params that happen outside a match: renting or claiming crates and renting,
        /// unlocking or upgrading guns. Does nothing when no mission is in play.
        /// </summary>
        public void InitializeTasksInMenu()
        {
            if (MissionsManager.Instance.currentMissionInPlay != null)
            {
                // The definition list is read with the same i as the in-play list, so it must hold
                // at least as many entries in the same order; a shorter list throws at tasks[i].
                List<MissionTask> tasks = MissionsDataHolder.Instance.GetMissionDataOf(MissionsManager.Instance.currentMissionInPlay.missionId).missionTasks;
                List<MissionTaskInPlay> inPlayTasks = MissionsManager.Instance.currentMissionInPlay.missionTasks;
                IMissionTasks missionObj = null;

                for (int i = 0; i < inPlayTasks.Count; i++)
                {
                    // Reset on each pass so that a param with no case here stores nothing, instead
                    // of reusing the previous task's object.
                    missionObj = null;

                    // Completed tasks get no object, and any object stored for them earlier stays
                    // untouched.
                    if (!inPlayTasks[i].isCompleted)
                    {
                        switch (inPlayTasks[i].param)
                        {
                            case MissionParamEnum.rentCrate:
                                missionObj = new RentCrateTask();
                                break;

                            case MissionParamEnum.claimFreeCrate:
                                missionObj = new ClaimFreeCrateTask();
                                break;

                            case MissionParamEnum.gunRent:
                                missionObj = new GunRentTask();
                                break;

                            case MissionParamEnum.gunUnlock:
                                missionObj = new GunUnlockTask();
                                break;

                            case MissionParamEnum.gunUpgrade:
                                missionObj = new GunUpgradeTask();
                                break;
                        }

                        if (missionObj != null)
                        {
                            // Initialize subscribes the new object's handlers before the old
                            // object is detached below; they are separate delegates, so removing
                            // the old ones leaves the new ones attached.
                            missionObj.Initialize(i, tasks[i].value, tasks[i].taskRule, tasks[i].requiredGun, tasks[i].totalRounds);

                            // Example: a second call with task 2 still open detaches the object
                            // from the first call and stores the new one under key 2, so one crate
                            // claim counts once, not twice.
                            if (missionTasksObjects.ContainsKey(i))
                            {
                                if (missionTasksObjects[i] != null)
                                {
                                    missionTasksObjects[i].DeregisterMethods();
                                }

                                missionTasksObjects[i] = missionObj;
                            }
                            else
                            {
                                missionTasksObjects.Add(i, missionObj);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow for params that occur during a match: kills, streaks, item and weapon use,
        /// victories, headshots and experience.
        /// </summary>
        public void InitializeTasksInGame()
        {
            if (MissionsManager.Instance.currentMissionInPlay != null)
            {
                List<MissionTask> tasks = MissionsDataHolder.Instance.GetMissionDataOf(MissionsManager.Instance.currentMissionInPlay.missionId).missionTasks;
                List<MissionTaskInPlay> inPlayTasks = MissionsManager.Instance.currentMissionInPlay.missionTasks;
                IMissionTasks missionObj = null;

                for (int i = 0; i < inPlayTasks.Count; i++)
                {
                    missionObj = null;

                    if (!inPlayTasks[i].isCompleted)
                    {
                        switch (inPlayTasks[i].param)
                        {
                            // The gun, bat and knife kill params all use KillWithGunTask; the
                            // weapon it counts comes from the task's requiredGun, not from the
                            // param.
                            case MissionParamEnum.killWithGun:
                                missionObj = new KillWithGunTask();
                                break;

                            case MissionParamEnum.killWithBat:
                                missionObj = new KillWithGunTask();
                                break;

                            case MissionParamEnum.killWithKnife:
                                missionObj = new KillWithGunTask();
                                break;

                            // Knife, grenade, remote C4 and pulse pistol use all share
                            // UseNonLauncherTask, which filters by requiredGun in the same way.
                            case MissionParamEnum.useKnife:
                                missionObj = new UseNonLauncherTask();
                                break;

                            case MissionParamEnum.killInRounds:
                                missionObj = new KillInRoundsTask();
                                break;

                            case MissionParamEnum.killInRow:
                                missionObj = new KillInRowTask();
                                break;

                            case MissionParamEnum.killInRowWithGun:
                                missionObj = new KillInRowWithGunTask();
                                break;

                            case MissionParamEnum.useMedkit:
                                missionObj = new UseMedkitTask();
                                break;

                            case MissionParamEnum.useGrenade:
                                missionObj = new UseNonLauncherTask();
                                break;

                            case MissionParamEnum.useRemoteC4:
                                missionObj = new UseNonLauncherTask();
                                break;

                            case MissionParamEnum.usePulsePistol:
                                missionObj = new UseNonLauncherTask();
                                break;

                            case MissionParamEnum.victory:
                                missionObj = new VictoriesTask();
                                break;

                            case MissionParamEnum.headshots:
                                missionObj = new HeadshotTask();
                                break;

                            case MissionParamEnum.totalKill:
                                missionObj = new TotalKillTask();
                                break;

                            case MissionParamEnum.gainExp:
                                missionObj = new GainXpTask();
                                break;
                        }

                        if (missionObj != null)
                        {
                            missionObj.Initialize(i, tasks[i].value, tasks[i].taskRule, tasks[i].requiredGun, tasks[i].totalRounds);

                            if (missionTasksObjects.ContainsKey(i))
                            {
                                if (missionTasksObjects[i] != null)
                                {
                                    missionTasksObjects[i].DeregisterMethods();
                                }

                                missionTasksObjects[i] = missionObj;
                            }
                            else
                            {
                                missionTasksObjects.Add(i, missionObj);
                            }
                        }
                    }
                }
            }
        }
    }
}
