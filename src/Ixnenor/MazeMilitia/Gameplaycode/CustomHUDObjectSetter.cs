/*
 * Applies a saved HUD layout to an in-game element: Awake captures the scene position and scale,
 * then overrides them with any values saved under elementName + "Position" and "Scale". OnEnable
 * reapplies the cached values, and when the custom HUD panel is disabled, SetMe reloads them after
 * 0.5 seconds so edits made there take effect.
 */
using torrelio.ui.mazemilitia;
using UnityEngine;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class CustomHUDObjectSetter : MonobehaviorBase
    {
        #region Public Fields

        public string elementName;

        #endregion Public Fields

        #region Private Fields

        Vector2 _startingSizeDelta;
        /// <summary>
        /// Cached uniform scale, applied to all three axes; starts at 1 until Awake reads
        /// localScale.x.
        /// </summary>
        float _savedScale = 1f;

        #endregion Private Fields

        #region BaseClass Callbacks

        void Awake()
        {
            _startingSizeDelta = myRectTransform.sizeDelta;
            _savedScale = myRectTransform.localScale.x;
            _savedPosition = myTransform.position;

            LoadAndAssign();

        }

        void Start()
        {
            MainMenuManager.Instance.customHudPanel.disabled += SetMe;
        }

        void OnDestroy()
        {
            if (MainMenuManager.Instance
                && MainMenuManager.Instance.customHudPanel)
            {
                MainMenuManager.Instance.customHudPanel.disabled -= SetMe;
            }
        }

        /// <summary>
        /// Reapplies only the cache, so the element changes only after LoadAndAssign has run.
        /// </summary>
        void OnEnable()
        {
            transform.position = _savedPosition;
            myRectTransform.localScale = Constants.vector3One * _savedScale;
        }

        #endregion BaseCallBacks

        #region CustomHUDData

        void LoadAndAssign()
        {
            if (DataManager.Instance.ExistsData(elementName + "Position", false))
            {
                _savedPosition = DataManager.Instance.LoadData<Vector3>(elementName + "Position", false);
                transform.position = _savedPosition;
            }

            if (DataManager.Instance.ExistsData(elementName + "Scale", false))
            {
                _savedScale = DataManager.Instance.LoadData<float>(elementName + "Scale", false);
                myRectTransform.localScale = Constants.vector3One * _savedScale;
            }
        }


        /// <summary>
        /// The reload is deferred by 0.5 seconds through InvokeAction instead of running inside the
        /// disabled event.
        /// </summary>
        void SetMe()
        {
            this.InvokeAction(LoadAndAssign, 0.5f);
        }

        #endregion CustomHUDData
    }
}
