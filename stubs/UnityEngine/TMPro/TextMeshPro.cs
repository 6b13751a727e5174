// Stands in for TextMesh Pro (namespace TMPro), the engine's text package: state only.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected float m_fontSize = 36f;

        public virtual string text { get => this.m_text; set => this.m_text = value ?? string.Empty; }
        public float fontSize { get => this.m_fontSize; set => this.m_fontSize = value; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
