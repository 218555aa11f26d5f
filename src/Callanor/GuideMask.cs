/*
 * Draws a full-rect overlay with a rectangular hole over a chosen target, and lets pointer input
 * through only at that hole. Play places the serialized hole rect and button over the target,
 * stores the hole as mTarget and refreshes at once. Each LateUpdate then measures the hole's
 * bounds in this object's local space; when they change, it marks the graphic dirty so
 * OnPopulateMesh rebuilds the frame-shaped mesh. IsRaycastLocationValid reads the same mTarget, so
 * the drawn hole and the click pass-through come and go together. Close clears mTarget, which
 * collapses the hole on the next refresh, and then runs the callback given to Play.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class GuideMask : MaskableGraphic, ICanvasRaycastFilter
    {
        [SerializeField] private RectTransform mTargetArea;

        [SerializeField] private RectTransform mButton;

        private RectTransform mTarget;

        /// <summary>
        /// Hole corners in this transform's local space, cached so RefreshView rebuilds only when
        /// they move; both zero means no hole.
        /// </summary>
        private Vector2 mTargetMin = Vector2.zero;

        private Vector2 mTargetMax = Vector2.zero;

        private Action mAction;

        protected override void Awake()
        {
            base.Awake();

            if (mTargetArea == null)
            {
                Log.Error("Target Area is null");
            }

            // Runs only when no callback was set before the first activation. Play sets mAction
            // before activating the object, so a first activation through Play skips this.
            if (mAction == null)
            {
                Close();
            }
        }

        protected override void OnDestroy()
        {
            mAction = null;
            base.OnDestroy();
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // Returning false inside the hole lets clicks there reach what lies beneath.
            // Everywhere else, and everywhere once Close has cleared mTarget, the mask blocks them.
            return mTarget == null || !RectTransformUtility.RectangleContainsScreenPoint(mTargetArea, sp, eventCamera);
        }

        public void Close()
        {
            mTarget = null;

            if (mAction != null)
            {
                mAction.Invoke();
            }
        }

        public void Play(RectTransform target, Action action)
        {
            mAction = action;
            gameObject.SetActive(true);
            mButton.gameObject.SetActive(true);
            var targetPos = RectTransformUtility.WorldToScreenPoint(Game.GameData.UICamera, target.position);
            // If the screen point can't be mapped into this rect, the guide ends at once and the
            // callback fires.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, targetPos, Game.GameData.UICamera, out var localPoint) == false)
            {
                Close();
                return;
            }

            // Copying the target's 3D position first keeps its z; the next line then replaces only
            // x and y.
            mTargetArea.anchoredPosition3D = target.anchoredPosition3D;
            mTargetArea.anchoredPosition = localPoint;
            mTargetArea.sizeDelta = target.rect.size;

            mButton.anchoredPosition = localPoint;
            mButton.sizeDelta = target.rect.size;

            // Forcing the rect update lets the bounds read in RefreshView see the new placement
            // this frame. The direct LateUpdate call then rebuilds the mesh now, not in the next
            // frame's LateUpdate.
            mTargetArea.ForceUpdateRectTransforms();
            mTarget = mTargetArea;

            mTarget.ForceUpdateRectTransforms();
            LateUpdate();
        }

        private Vector2 _maskRectLeftTop;
        private Vector2 _maskRectLeftBottom;
        private Vector2 _maskRectRightTop;
        private Vector2 _maskRectRightBottom;
        private Vector2 _targetRectLeftTop;
        private Vector2 _targetRectRightBottom;

        /// <summary>
        /// 重写绘制方法
        /// </summary>
        /// <param name="toFill"></param>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();

            // 网格为8个顶点：外框四角与镂空区域四角
            #region 计算顶点

            // rect代表的是整个UI的范围
            Rect maskRect = rectTransform.rect;
            var halfW = maskRect.width * 0.5f;
            var halfH = maskRect.height * 0.5f;

            // 外框四角
            _maskRectLeftTop.Set(-halfW, halfH);
            _maskRectLeftBottom.Set(-halfW, -halfH);
            _maskRectRightTop.Set(halfW, halfH);
            _maskRectRightBottom.Set(halfW, -halfH);

            // 镂空区域左上、右下角（左下、右上即为mTargetMin、mTargetMax）
            _targetRectLeftTop.Set(mTargetMin.x, mTargetMax.y);
            Vector2 targetRectLeftBottom = mTargetMin;
            Vector2 targetRectRightTop = mTargetMax;
            _targetRectRightBottom.Set(mTargetMax.x, mTargetMin.y);

            #endregion 计算顶点

            #region 添加顶点

            // 0号顶点(左外下)
            toFill.AddVert(_maskRectLeftBottom, color, Vector2.zero);
            // 1号顶点(左内下)
            toFill.AddVert(targetRectLeftBottom, color, Vector2.zero);
            // 2号顶点(右内下)
            toFill.AddVert(_targetRectRightBottom, color, Vector2.zero);
            // 3号顶点(右外下)
            toFill.AddVert(_maskRectRightBottom, color, Vector2.zero);
            // 4号顶点(右内上)
            toFill.AddVert(targetRectRightTop, color, Vector2.zero);
            // 5号顶点(右外上)
            toFill.AddVert(_maskRectRightTop, color, Vector2.zero);
            // 6号顶点(左内上)
            toFill.AddVert(_targetRectLeftTop, color, Vector2.zero);
            // 7号顶点(左外上)
            toFill.AddVert(_maskRectLeftTop, color, Vector2.zero);

            #endregion 添加顶点

            #region 添加三角面（基于顶点索引）

            // Four trapezoids of two triangles each fill the bands below, right of, above and left
            // of the hole. Example: an 800x600 rect with hole (-50,-20)-(50,20) has outer corners
            // at (±400,±300), and the bottom band spans y -300 to -20. With no target, all inner
            // vertices sit at (0,0), so the bands meet there and cover the whole rect.
            toFill.AddTriangle(0, 1, 2);
            toFill.AddTriangle(2, 3, 0);
            toFill.AddTriangle(3, 2, 4);
            toFill.AddTriangle(4, 5, 3);
            toFill.AddTriangle(6, 7, 5);
            toFill.AddTriangle(5, 4, 6);
            toFill.AddTriangle(7, 6, 1);
            toFill.AddTriangle(1, 0, 7);

            #endregion 添加三角面（基于顶点索引）
        }

        private void LateUpdate()
        {
            RefreshView();
        }

        void RefreshView()
        {
            Vector2 min;
            Vector2 max;
            // A hole rect switched off with SetActive counts as no target.
            if (mTarget != null && mTarget.gameObject.activeSelf)
            {
                // The bounds are in this transform's local space, the same space OnPopulateMesh
                // uses for its vertices.
                Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform, mTarget);
                min = bounds.min;
                max = bounds.max;
            }
            else
            {
                min = Vector2.zero;
                max = Vector2.zero;
            }
            if (mTargetMin != min || mTargetMax != max)
            {
                mTargetMin = min;
                mTargetMax = max;
                // Rebuilding only on change keeps a steady hole from regenerating the mesh every
                // frame.
                SetAllDirty();
            }
        }
    }
}
