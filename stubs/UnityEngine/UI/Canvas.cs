// Stand-in for UnityEngine.Canvas and RenderMode. A root screen-space canvas spans the screen:
// its RectTransform is centred on the screen, sized Screen / scaleFactor and scaled by
// scaleFactor (which its CanvasScaler sets), so the UI below it is laid out in screen pixels.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        float scale = 1f;

        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        // Set by the CanvasScaler.
        internal float scaleFactor
        {
            get { return scale; }
            set
            {
                scale = value > 0f ? value : 1f;
                FitScreen();
            }
        }

        // No canvas above it.
        internal bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal void FitScreen()
        {
            RectTransform rt = transform as RectTransform;
            if ((object)rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas)
            {
                return;
            }
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            rt.localScale = new Vector3(scale, scale, scale);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        // Lays out the root canvas above t before its screen area is read.
        internal static void FitRootOf(Transform t)
        {
            Canvas root = null;
            for (; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null)
                {
                    root = c;
                }
            }
            if (root != null)
            {
                root.FitScreen();
            }
        }
    }
}
