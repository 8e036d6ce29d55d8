// Stand-in for UnityEngine.UI's Graphic, Image, RawImage and Text (Unity UI): what a UI element shows, and its tint.
namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        // The canvas renderer's colour that CrossFadeColor sets (Selectable tints); kept apart from color as in Unity.
        internal Color crossFadeColor = Color.white;

        // Unity's [RequireComponent] gives a Graphic a RectTransform; here UI objects are made with one (the start class
        // passes typeof(RectTransform)).
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }

        internal bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        // Sets the colour at once: nothing reads it while a fade would run.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            crossFadeColor = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, crossFadeColor.a);
        }
    }

    public partial class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); } }

        // Placeholder sprites carry no pixel size, so the rect keeps its size (Unity does nothing without a sprite).
        public virtual void SetNativeSize()
        {
        }
    }

    public partial class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    public partial class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
