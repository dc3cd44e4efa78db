// Stand-in for UnityEngine.UI layout: HorizontalLayoutGroup, LayoutRebuilder and CanvasScaler (settings only, no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private float m_Spacing;

        public float spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing; Unity recalculates the layout under the root at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get => m_MatchWidthOrHeight;
            set => m_MatchWidthOrHeight = value;
        }
    }
}
