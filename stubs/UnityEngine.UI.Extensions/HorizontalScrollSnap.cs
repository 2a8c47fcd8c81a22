// Stand-in for Unity UI Extensions (HorizontalScrollSnap: a scroll view that snaps to one page at a time).
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen;
        public int CurrentPage { get; private set; }
        Transform _screensContainer;

        // Public: the game's copy of the library opened it so callers can re-apply StartingScreen.
        public void OnEnable()
        {
            // The pages are the children of the ScrollRect's content (this object's own children without one).
            ScrollRect scroll = GetComponent<ScrollRect>();
            _screensContainer = scroll != null && scroll.content != null ? scroll.content : transform;
            DistributePages();
            GoToScreen(StartingScreen);
        }

        public void GoToScreen(int screenIndex)
        {
            int count = _screensContainer != null ? _screensContainer.childCount : 0;
            if (count == 0) { CurrentPage = screenIndex; return; }
            CurrentPage = Mathf.Clamp(screenIndex, 0, count - 1);
            if (_screensContainer == transform) return;
            Vector3 p = _screensContainer.localPosition;
            _screensContainer.localPosition = new Vector3(-_screensContainer.GetChild(CurrentPage).localPosition.x, p.y, p.z);
        }

        // Lays the pages side by side, one view width apart, as the library does.
        void DistributePages()
        {
            if (_screensContainer == null || _screensContainer == transform) return;
            float width = transform is RectTransform rt ? rt.rect.width : 0f;
            for (int i = 0; i < _screensContainer.childCount; i++)
            {
                Transform page = _screensContainer.GetChild(i);
                page.localPosition = new Vector3(i * width, 0f, page.localPosition.z);
            }
        }
    }
}
