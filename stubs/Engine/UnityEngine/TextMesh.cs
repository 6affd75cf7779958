// Stand-in for the Unity engine's TextMesh (3D text): it keeps its values; nothing is drawn. (Its anchor and
// alignment are left out: TextAnchor belongs with the UI text.)
namespace UnityEngine
{
    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private int m_FontSize;
        [SerializeField] private float m_CharacterSize = 1f;

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
    }
}
