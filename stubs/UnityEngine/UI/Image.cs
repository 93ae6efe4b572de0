// Stand-in for UnityEngine.UI.Image: a sprite with a colour and a fill amount.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        // Kept within 0..1.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        // Sizes the rectangle to the sprite's pixel size; the placeholder sprites have none, so
        // the size stays as it is.
        public virtual void SetNativeSize()
        {
        }
    }
}
