/*
 * Gives each UI group its own canvas that overrides sorting, with a sorting order of depth ×
 * 10000, so depth 2 sorts at 20000.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class LuaGuiGroupHelper : UIGroupHelperBase
    {
        public const int DepthFactor = 10000;

        private int m_Depth = 0;
        private Canvas m_CachedCanvas = null;

        /// <summary>
        /// Relies on Awake having cached the canvas before the framework sets a depth.
        /// </summary>
        public override void SetDepth(int depth)
        {
            m_Depth = depth;
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * depth;
        }

        private void Awake()
        {
            m_CachedCanvas = gameObject.GetOrAddComponent<Canvas>();
            gameObject.GetOrAddComponent<GraphicRaycaster>();
            transform.SetPositionZ(0f);
        }

        /// <summary>
        /// Reapplies the stored depth and stretches the RectTransform to fill its parent with zero
        /// offsets.
        /// </summary>
        private void Start()
        {
            m_CachedCanvas.overrideSorting = true;
            m_CachedCanvas.sortingOrder = DepthFactor * m_Depth;
            RectTransform transform = GetComponent<RectTransform>();
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.anchoredPosition = Vector2.zero;
            transform.sizeDelta = Vector2.zero;
        }
    }
}
