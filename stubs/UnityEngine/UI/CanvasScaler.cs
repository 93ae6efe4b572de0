// Stand-in for UnityEngine.UI.CanvasScaler: works out its root canvas's scaleFactor from the
// screen size and the reference resolution, when enabled and every frame.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; }
        // 0 matches the width, 1 the height (MatchWidthOrHeight).
        public float matchWidthOrHeight { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected override void OnDisable()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.scaleFactor = 1f;
            }
            base.OnDisable();
        }

        protected virtual void Update()
        {
            Handle();
        }

        void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas)
            {
                return;
            }
            // ConstantPixelSize and ConstantPhysicalSize both leave the factor at 1 in this stub,
            // whereas Unity uses the scaler's scaleFactor setting for the first and the screen DPI
            // for the second.
            float scale = 1f;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize && referenceResolution.x > 0f && referenceResolution.y > 0f)
            {
                float w = Screen.width / referenceResolution.x;
                float h = Screen.height / referenceResolution.y;
                switch (screenMatchMode)
                {
                    case ScreenMatchMode.MatchWidthOrHeight:
                        // Blends the two ratios on a log scale.
                        float lw = Mathf.Log(w, 2f), lh = Mathf.Log(h, 2f);
                        scale = Mathf.Pow(2f, lw + (lh - lw) * matchWidthOrHeight);
                        break;
                    case ScreenMatchMode.Expand:
                        scale = w < h ? w : h;
                        break;
                    case ScreenMatchMode.Shrink:
                        scale = w > h ? w : h;
                        break;
                }
            }
            canvas.scaleFactor = scale;
        }
    }
}
