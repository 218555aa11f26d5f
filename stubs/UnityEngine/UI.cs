// Stand-in for the Unity engine's UI: Canvas, CanvasGroup, RectTransformUtility, Graphic/Image/Text with mesh rebuilds, Selectable/Button/Slider, event system (written from their callers in src/).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's canvas UI with immediate, self-contained behavior. A graphic builds a
    /// single quad mesh as soon as it is dirtied. EventSystem.RaycastAll asks every enabled
    /// GraphicRaycaster for hits and orders them. Graphic.Raycast and Selectable.IsInteractable
    /// walk the parent chain for raycast filters and canvas groups. Nothing here renders; root
    /// canvases only steer RectTransform placement through Canvas.Drive.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>
    /// A root canvas (no enabled canvas above it) not in world space covers the screen: overlay
    /// puts screen pixels at world x/y; screen-space-camera sits planeDistance in front of
    /// worldCamera, scaled to fill its view.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public float planeDistance { get; set; } = 100f;

        public bool isRootCanvas => ParentCanvas() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas c = this;
                for (Canvas p = ParentCanvas(); p != null; p = p.ParentCanvas())
                {
                    c = p;
                }
                return c;
            }
        }

        private Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Canvas c = t.gameObject.GetComponent<Canvas>();
                if (c != null && c.enabled)
                {
                    return c;
                }
            }
            return null;
        }

        internal Camera EventCamera => rootCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : rootCanvas.worldCamera;

        internal static bool Drive(RectTransform rt, out Vector3 pos, out Quaternion rot, out float scale, out Vector2 size)
        {
            pos = Vector3.zero;
            rot = Quaternion.identity;
            scale = 1f;
            size = new Vector2(Screen.width, Screen.height);
            Canvas c = rt.gameObject.GetComponent<Canvas>();
            if (c == null || !c.enabled || c.renderMode == RenderMode.WorldSpace || !c.isRootCanvas)
            {
                return false;
            }
            Vector2 pivot = Vector2.Scale(rt.pivot, size);
            Camera cam = c.renderMode == RenderMode.ScreenSpaceCamera ? c.worldCamera : null;
            if (cam == null)
            {
                pos = new Vector3(pivot.x, pivot.y, 0f);
                return true;
            }
            float d = c.planeDistance;
            scale = (cam.orthographic ? 2f * cam.orthographicSize : 2f * d * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad)) / size.y;
            rot = cam.transform.rotation;
            pos = cam.transform.position + rot * new Vector3((pivot.x - size.x * 0.5f) * scale, (pivot.y - size.y * 0.5f) * scale, d);
            return true;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    /// <summary>
    /// A null camera means screen space: screen x/y are world x/y.
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, 0f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Vector3 n = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, n);
            if (Mathf.Abs(denom) < 1e-8f)
            {
                return false;
            }
            float t = Vector3.Dot(rect.position - ray.origin, n) / denom;
            if (cam != null && t < 0f)
            {
                return false;
            }
            worldPoint = ray.GetPoint(t);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world))
            {
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
            => ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);

        /// <summary>
        /// The box, in root's local space, around the corners of child's active RectTransforms.
        /// </summary>
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            RectTransform[] rts = child.GetComponentsInChildren<RectTransform>(false);
            if (rts.Length == 0)
            {
                return new Bounds(Vector3.zero, Vector3.zero);
            }
            var corners = new Vector3[4];
            Bounds b = default(Bounds);
            for (int i = 0; i < rts.Length; i++)
            {
                rts[i].GetWorldCorners(corners);
                for (int j = 0; j < 4; j++)
                {
                    Vector3 p = root.InverseTransformPoint(corners[j]);
                    if (i == 0 && j == 0)
                    {
                        b = new Bounds(p, Vector3.zero);
                    }
                    b.Encapsulate(p);
                }
            }
            return b;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> mCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) => mCalls.Add(call);
        public void RemoveListener(UnityAction call) => mCalls.Remove(call);
        public void RemoveAllListeners() => mCalls.Clear();

        public void Invoke()
        {
            foreach (UnityAction a in mCalls.ToArray())
            {
                a();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public int sortingOrder;
        public int depth;
    }

    /// <summary>
    /// current is the first enabled event system (the host may also set it). Raycasts go through
    /// every enabled GraphicRaycaster.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (current == null)
            {
                current = this;
            }
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
            base.OnDisable();
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Component c in EngineLoop.sComponents.ToArray())
            {
                if (c is GraphicRaycaster r && !r.mDestroyed && r.isActiveAndEnabled)
                {
                    r.Raycast(eventData, raycastResults);
                }
            }
            // Unity orders hits by more keys, such as raycaster module, sorting layer and
            // distance. This stub uses only the canvas sortingOrder, then depth, and depth here is
            // the graphic's index in its raycaster's child search rather than Unity's draw depth.
            raycastResults.Sort((a, b) => a.sortingOrder != b.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }

        public bool IsPointerOverGameObject()
        {
            var results = new List<RaycastResult>();
            // Unity answers from the input module's last pointer raycast; this stub raycasts anew
            // at Input.mousePosition and takes no pointer id.
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Hits the raycast-target graphics of its canvas under the pointer that every raycast
    /// filter on them and their parents lets through.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                return;
            }
            Camera cam = canvas.EventCamera;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (g.raycastTarget && g.isActiveAndEnabled && g.GetComponentInParent<Canvas>() == canvas
                    && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam) && g.Raycast(eventData.position, cam))
                {
                    resultAppendList.Add(new RaycastResult { gameObject = g.gameObject, sortingOrder = canvas.sortingOrder, depth = i });
                }
            }
        }
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> mVerts = new List<UIVertex>();
        private readonly List<int> mIndices = new List<int>();

        public int currentVertCount => mVerts.Count;
        public int currentIndexCount => mIndices.Count;

        public void Clear()
        {
            mVerts.Clear();
            mIndices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            mVerts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            mIndices.Add(idx0);
            mIndices.Add(idx1);
            mIndices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = mVerts[i];
        }

        /// <summary>One vertex per index: three a triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in mIndices)
            {
                stream.Add(mVerts[i]);
            }
        }
    }

    /// <summary>
    /// SetAllDirty/SetVerticesDirty rebuild the mesh at once (when active) through
    /// OnPopulateMesh; the result is readable through vertexHelper.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        private static Material sDefaultMaterial;
        [SerializeField] private Color mColor = Color.white;
        [SerializeField] private Material mMaterial;
        [NonSerialized] private VertexHelper mVertexHelper;

        public bool raycastTarget { get; set; } = true;

        public static Material defaultGraphicMaterial => sDefaultMaterial ?? (sDefaultMaterial = new Material(Shader.Find("UI/Default")));

        public virtual Color color
        {
            get { return mColor; }
            set
            {
                mColor = value;
                SetVerticesDirty();
            }
        }

        public virtual Material material
        {
            get { return mMaterial != null ? mMaterial : defaultGraphicMaterial; }
            set
            {
                mMaterial = value;
                SetMaterialDirty();
            }
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>The mesh of the last rebuild (null before the first).</summary>
        public VertexHelper vertexHelper => mVertexHelper;

        public virtual void SetAllDirty()
        {
            SetMaterialDirty();
            SetVerticesDirty();
        }

        public virtual void SetVerticesDirty()
        {
            // Unity only marks the graphic here and rebuilds it at the next canvas update. This
            // stub replaces the mesh at once, and an inactive graphic keeps its old mesh.
            if (IsActive())
            {
                var vh = new VertexHelper();
                OnPopulateMesh(vh);
                mVertexHelper = vh;
            }
        }

        public virtual void SetMaterialDirty()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            Color32 c = color;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>False when a raycast filter on this object or a parent rejects the point.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                // Unlike Unity, the walk never stops at a parent canvas with overrideSorting, and
                // canvas groups have no ignoreParentGroups, so the filters of every ancestor
                // count.
                foreach (ICanvasRaycastFilter f in t.GetComponents<ICanvasRaycastFilter>())
                {
                    if (!(f is Behaviour b && !b.isActiveAndEnabled) && !f.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite mSprite;
        [SerializeField] private float mFillAmount = 1f;

        public Sprite sprite
        {
            get { return mSprite; }
            set
            {
                mSprite = value;
                SetAllDirty();
            }
        }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return mFillAmount; }
            set
            {
                // Unity's filled Image cuts its mesh by fillAmount and draws the sprite. This
                // Image keeps Graphic's full quad, so neither fillAmount nor sprite changes the
                // vertices.
                mFillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string mText = "";

        public virtual string text
        {
            get { return mText; }
            set
            {
                // Unity's Text builds glyph quads from the string; here the rebuild yields
                // Graphic's single quad whatever the text.
                mText = value ?? "";
                SetVerticesDirty();
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        [SerializeField] private bool mInteractable = true;

        public bool interactable
        {
            get { return mInteractable; }
            set { mInteractable = value; }
        }

        /// <summary>Interactable, and no enclosing CanvasGroup turns interaction off.</summary>
        public virtual bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable)
                {
                    return false;
                }
            }
            return mInteractable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float mValue;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        /// <summary>Clamped to minValue..maxValue.</summary>
        public virtual float value
        {
            get { return mValue; }
            // Unity also raises onValueChanged on a change and rounds when wholeNumbers is set;
            // this Slider has neither. Setting minValue or maxValue here does not re-clamp the
            // stored value, as Unity does.
            set { mValue = Mathf.Clamp(value, minValue, maxValue); }
        }
    }
}
