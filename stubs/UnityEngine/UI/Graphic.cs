// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: what is shown (sprite, text, colour) kept as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;
        [SerializeField]
        private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            // Only stores the colour; Unity also marks the graphic's vertices dirty.
            set => m_Color = value;
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        private static Material s_DefaultMaterial;

        /// Unity's rule: with no material set, the default UI material (one shared placeholder here).
        public virtual Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                // Unity returns the canvas's default UI material; here it is one shared Material
                // made with a null shader.
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}
