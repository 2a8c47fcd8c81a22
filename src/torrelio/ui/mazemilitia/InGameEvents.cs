/*
 * Shows kill-event banners in gameplay one at a time. Each trigger appends a name to eventList and
 * asks InPlayEventEnable to show the queue head. While a banner is animating, the eventEnable flag
 * makes later names wait in the list. The LeanTween chain runs a rotate, then a delayed move, then
 * ResetAnimations. ResetAnimations clears the flag and shows the next queued name, so a burst of
 * events plays back in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public class InGameEvents : MonoBehaviour
    {
        /// <summary>
        /// The first instance to wake becomes the shared one; later instances leave it unchanged.
        /// </summary>
        public static InGameEvents Instance;

        public GameObject inGamePlayEvents;
        public Image inGamePlayEventImage;
        /// <summary>
        /// True from the moment a banner starts until ResetAnimations finishes; it is the only
        /// guard against overlapping animations.
        /// </summary>
        private bool eventEnable = false;
        int eventKill;

        public List<string> eventList = new List<string>();

        /// <summary>
        /// Only the exact streak values 2 through 11 queue a banner. For example, setting 3 adds
        /// "Triple Kill", while 1, 12 or any higher value adds nothing. The counter itself is
        /// stored whatever the value.
        /// </summary>
        public int EventKill
        {
            get { return eventKill; }
            set
            {
                eventKill = value;

                switch (eventKill)
                {
                    case 2:
                        eventList.Add("Double Kill");
                        // This passes the queue head, not the name just added; if a banner is
                        // already playing, the head stays queued until ResetAnimations.
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 3:
                        eventList.Add("Triple Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 4:
                        eventList.Add("Multi Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 5:
                        eventList.Add("Ultra Kill");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 6:
                        eventList.Add("Killing Spree");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 7:
                        eventList.Add("Blood Thirsty");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 8:
                        eventList.Add("Rampage");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 9:
                        eventList.Add("Dominating");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 10:
                        eventList.Add("Unstoppable");
                        InPlayEventEnable(eventList[0]);
                        break;
                    case 11:
                        eventList.Add("GodLike");
                        InPlayEventEnable(eventList[0]);
                        break;

                    default:
                        break;
                }
            }
        }

        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        public void ResetAllValues()
        {
            eventList.Clear();
            // Setting zero goes through the setter but hits the default case, so a reset never
            // queues a banner.
            EventKill = 0;
        }

        public void FirstBloodEventCall()
        {
            eventList.Add("First Blood");
            InPlayEventEnable(eventList[0]);
        }

        public void GrenadeKillEventCall()
        {
            eventList.Add("Grenade Kill");
            InPlayEventEnable(eventList[0]);
        }

        public void RemoterKillEventCall()
        {
            eventList.Add("Remoter Kill");
            InPlayEventEnable(eventList[0]);
        }

        public void HeadShotKillEventCall()
        {
            eventList.Add("Head Shot");
            InPlayEventEnable(eventList[0]);
        }

        public void LongShotEventCall()
        {
            eventList.Add("LongShot");
            InPlayEventEnable(eventList[0]);
        }

        public void RevengeEventCall()
        {
            eventList.Add("Revenge");
            InPlayEventEnable(eventList[0]);
        }

        public void SurvivorEventCall()
        {
            eventList.Add("Survivor");
            InPlayEventEnable(eventList[0]);
        }

        public void MeleeKilleEventCall()
        {
            eventList.Add("Melee Kill");
            InPlayEventEnable(eventList[0]);
        }

        /// <summary>
        /// Callers always pass eventList[0], so RemoveAt(0) removes exactly the name being shown.
        /// When busy, nothing is removed and the name waits. The sprite is loaded from "UI/" plus
        /// the event name, and the first child's Text shows the name in upper case.
        /// </summary>
        void InPlayEventEnable(string _eventName)
        {
            if (!eventEnable)
            {
                eventEnable = true;
                eventList.RemoveAt(0);
                MainMenuManager.Instance.LoadSprite(inGamePlayEventImage, "UI/"+_eventName);
                inGamePlayEventImage.transform.GetChild(0).GetComponent<Text>().text = _eventName.ToUpper();
                StartRotationAnimation();
            }
        }

        void StartRotationAnimation()
        {
            // The container turns to 130 degrees while the image turns to -130 relative to it, so
            // the image's net rotation ends at zero.
            LeanTween.rotateLocal(inGamePlayEvents, new Vector3(0, 0, 130), 0.5f).setEase(LeanTweenType.easeInSine).setOnStart(()=> {
                inGamePlayEvents.SetActive(true);
                LeanTween.rotateLocal(inGamePlayEventImage.gameObject, new Vector3(0, 0, -130), 0.5f).setEase(LeanTweenType.easeInSine);
            }).setOnComplete(() => {
                StartMovementAnimation();
            });
        }

        void StartMovementAnimation()
        {
            // The banner holds for 1.8 seconds before sliding out to (50, 100). Then it is hidden,
            // its sprite is unloaded and the pose is reset.
            LeanTween.moveLocal(inGamePlayEvents, new Vector3(50, 100, 0), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.8f).setOnComplete(() => {
                inGamePlayEvents.SetActive(false);
                MainMenuManager.Instance.UnloadResourceImage(inGamePlayEventImage);
                ResetAnimations();
            });
        }

        void ResetAnimations()
        {
            inGamePlayEvents.transform.localEulerAngles = Constants.vector3Zero;
            inGamePlayEventImage.transform.localEulerAngles = Constants.vector3Zero;
            // Restores the starting position that the next slide-out begins from.
            inGamePlayEvents.transform.localPosition = new Vector3(50f, -50f, 0f);
            // The flag must be cleared before the next dequeue; otherwise InPlayEventEnable would
            // skip it and the queue would stall.
            eventEnable = false;
            if(eventList.Count > 0)
            {
                InPlayEventEnable(eventList[0]);
            }
        }
    }
}
