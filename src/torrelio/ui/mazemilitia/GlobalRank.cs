/*
 * Shows the player's global rank when enabled, tweening the number from the last seen rank to the
 * current one and sliding one arrow group, then schedules its own closing through
 * InvokeActionCancelOnDisable with 2f, closes behind a fade and runs a one-shot follow-up action.
 * DataManager holds both ranks, and the last seen rank is overwritten once a change has been
 * shown, so reopening without a new rank shows a still number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Ixnenor.MazeMilitia.Gameplaycode;

namespace torrelio.ui.mazemilitia
{
    public partial class GlobalRank : MonoBehaviour
    {
        public Text rankText;
        public RectTransform upArrows;
        public RectTransform downArrows;

        public Action postRankPanelAction;
        void OnEnable()
        {
            upArrows.gameObject.SetActive(false);
            downArrows.gameObject.SetActive(false);

            // Both arrow groups are reset to their start heights on each enable, so the slide in
            // MoveArrows replays from the same place.
            upArrows.localPosition = new Vector3(0f, (Constants.cFloatMinusTheree * Constants.cFloatOneHundred + Constants.cFloatMinusTwentyFive), 0f);
            downArrows.localPosition = new Vector3(0f, (Constants.cFloatMinusTheree * Constants.cFloatMinusOneHundred + Constants.cFloatSeventyFive), 0f);

            SetRankInUi();
        }

        private void SetRankInUi()
        {
            rankText.color = Color.white;
            int lastRank = DataManager.Instance.LastGlobalRank;
            if (DataManager.Instance.currentGlobalRank == lastRank)
            {
                rankText.text = DataManager.Instance.currentGlobalRank.ToString();
                OnRankAnmiationCompleted();
            }
            else
            {
                LeanTween.value(gameObject, UpdateGlobalRankInUi, lastRank, DataManager.Instance.currentGlobalRank, Constants.cFloatOne).setOnComplete(OnRankAnmiationCompleted);
                // A larger rank number counts as worse: last 25, current 40 tweens 25 to 40, turns
                // red and slides the down arrows to -75; last 40, current 25 turns green and
                // slides the up arrows to -225.
                rankText.color = DataManager.Instance.currentGlobalRank > lastRank ? redColor: greenColor;
                MoveArrows((DataManager.Instance.currentGlobalRank > lastRank));
                DataManager.Instance.LastGlobalRank = DataManager.Instance.currentGlobalRank;
            }
        }

        private void OnRankAnmiationCompleted()
        {
            this.InvokeActionCancelOnDisable(CloseThisPanel, 2f);
        }

        private void CloseThisPanel()
        {
            ScreenFader.Instance.StartFadeInOut(0.5f,0.5f,null,()=>
            {
                DisableInUi();
                // The action is cleared after running, so it fires once per assignment.
                if (postRankPanelAction != null)
                {
                    postRankPanelAction();
                    postRankPanelAction = null;
                }
            });            
        }

        private void UpdateGlobalRankInUi(float value)
        {
            // Tween values are truncated, so 32.7 shows as 32.
            rankText.text = ((int)value).ToString();
        }

        private void MoveArrows(bool increased)
        {
            float toPos;
            RectTransform currentObject;
            if (!increased)
            {
                toPos = -225f;
                currentObject = upArrows;
            }
            else
            {
                toPos = -75f;
                currentObject = downArrows;
            }
            currentObject.gameObject.SetActive(true);
            LeanTween.moveLocalY(currentObject.gameObject, toPos, 1f);            
        }

        public void EnableInUi()
        {
            gameObject.SetActive(true);
        }

        public void DisableInUi()
        {
            gameObject.SetActive(false);
        }
    }
}
