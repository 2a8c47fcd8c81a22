/*
 * Makes one HUD element editable: dragging moves it to the pointer, a slider sets its uniform
 * scale, and both are saved through DataManager under elementName + "Position" and elementName +
 * "Scale". Start subscribes to the shared CustomHUDPanel and seeds missing keys, OnEnable loads
 * saved values and OnDisable saves them. Pressing an element announces it through the panel, and
 * each subscribed controller shows its slider only if it is the one pressed. Reset returns
 * position and scale to the values captured in Awake.
 */
using torrelio.ui.mazemilitia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class CustomHUDObjectController : MonobehaviorBase, IDragHandler, IPointerDownHandler
    {
        #region Public Fields

        /// <summary>
        /// CustomHUDObjectSetter builds its keys the same way, so an equal elementName shares the
        /// saved layout.
        /// </summary>
        public string elementName;
        public Slider scaleSlider;
        /// <summary>
        /// Extra upward gap between the element's scaled top edge and the slider.
        /// </summary>
        public float yDelta;
        float _defaultScale;

        #endregion Public Fields


        #region Private Fields

        Vector2 _startingSizeDelta;
        RectTransform _slideRectTransform;

        #endregion Private Fields

        #region BaseClass Callbacks

        void Awake()
        {
            _startingSizeDelta = myRectTransform.sizeDelta;
            _defaultScale = transform.localScale.x;
            _slideRectTransform = scaleSlider.GetComponent<RectTransform>();
            // Captured before OnEnable applies saved data, so it keeps the scene layout that
            // OnResetToDefault restores.
            _defaultPosition = transform.position;
        }

        void Start()
        {
            MainMenuManager.Instance.customHudPanel.resetToDefault += OnResetToDefault;
            MainMenuManager.Instance.customHudPanel.uiItemClicked += OnUiItemClicked;

            // Start runs after the first OnEnable, so these writes only seed keys that did not
            // exist yet, storing the scene layout.
            if (!DataManager.Instance.ExistsData(elementName + "Position", false))
            {
                DataManager.Instance.SaveData<Vector3>(transform.position, elementName + "Position", false);
            }

            if (!DataManager.Instance.ExistsData(elementName + "Scale", false))
            {
                DataManager.Instance.SaveData<float>(scaleSlider.value, elementName + "Scale", false);
            }
        }

        void OnEnable()
        {
            scaleSlider.gameObject.SetActive(false);

            if (DataManager.Instance.ExistsData(elementName + "Position", false))
            {
                transform.position = DataManager.Instance.LoadData<Vector3>(elementName + "Position", false);
            }

            if (DataManager.Instance.ExistsData(elementName + "Scale", false))
            {
                scaleSlider.value = DataManager.Instance.LoadData<float>(elementName + "Scale", false);
                // Scale is uniform on all axes, built from the slider value.
                myRectTransform.localScale = Constants.vector3One * scaleSlider.value;
            }

            else
            {
                // _defaultScale is localScale.x from Awake, so with no saved scale the slider
                // starts at the element's scene scale.
                scaleSlider.value = _defaultScale;
            }

            RePositionSlider();


        }

        void OnDisable()
        {
            // Saving on disable keeps drags and slider changes made while editing.
            DataManager.Instance.SaveData<Vector3>(transform.position, elementName + "Position", false);
            DataManager.Instance.SaveData<float>(scaleSlider.value, elementName + "Scale", false);
        }

        void OnDestroy()
        {
            // Unity object checks skip unsubscribing when the manager or panel is already
            // destroyed, such as during scene teardown.
            if (MainMenuManager.Instance
                && MainMenuManager.Instance.customHudPanel)
            {
                MainMenuManager.Instance.customHudPanel.resetToDefault -= OnResetToDefault;
                MainMenuManager.Instance.customHudPanel.uiItemClicked -= OnUiItemClicked;
            }
        }

        #endregion BaseClass Callbacks

        #region Custom HUD Functions

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer's screen position becomes the transform position, so the element's pivot
            // follows the pointer.
            transform.position = eventData.position;
            RePositionSlider();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Broadcasts to every subscribed controller, including this one, which then shows its
            // own slider.
            MainMenuManager.Instance.customHudPanel.UiItemClicked(this.gameObject);
        }

        public void OnResetToDefault()
        {
            transform.position = _defaultPosition;
            myRectTransform.localScale = Constants.vector3One * _defaultScale;
            scaleSlider.value = _defaultScale;
            RePositionSlider();
            scaleSlider.gameObject.SetActive(false);
        }

        public void OnScaleSliderChanged()
        {
            myRectTransform.localScale = Constants.vector3One * scaleSlider.value;
            RePositionSlider();
        }

        void RePositionSlider()
        {
            // Offset is half the unscaled height times the scale plus yDelta; for height 100,
            // scale 1.2 and yDelta 20 the slider sits 100/2*1.2+20 = 80 units above the element's
            // anchored position.
            _slideRectTransform.anchoredPosition = myRectTransform.anchoredPosition
                + Constants.vector2Up * ((myRectTransform.sizeDelta.y / 2f * scaleSlider.value) + yDelta);
        }

        public void OnUiItemClicked(GameObject uiItem)
        {
            // Only the pressed element keeps its slider; every other subscribed element hides its
            // own.
            if (uiItem.GetHashCode() != this.gameObject.GetHashCode())
            {
                scaleSlider.gameObject.SetActive(false);
            }

            else
            {
                // Pressing an element whose slider is already shown neither hides nor repositions
                // it.
                if (!scaleSlider.gameObject.activeInHierarchy)
                {
                    scaleSlider.gameObject.SetActive(true);
                    RePositionSlider();
                }
            }
        }

        #endregion Custom HUD Functions
    }
}
