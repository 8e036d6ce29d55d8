// Stand-in for UnityEngine's CanvasGroup (Unity UI): group alpha and interactivity read by the UI raycast and Selectables.
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }
}
