// Stand-in for TMPro's TMP_Text and TextMeshProUGUI (TextMesh Pro): a UI graphic that keeps its text; nothing is laid out or
// drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract partial class TMP_Text : Graphic
    {
        [SerializeField] string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public partial class TextMeshProUGUI : TMP_Text
    {
    }
}
