// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy composing position, rotation and scale (written from its callers in src/).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's parent and child list and computes world position, rotation and scale
    /// on every read by walking up the parents, with no cached matrices. RectTransform overrides
    /// the local getters: a root screen-space canvas is placed from Canvas.Drive, and any other
    /// RectTransform is placed from its parent's rect, its anchors and its anchoredPosition.
    /// Writing position on a RectTransform only stores anchoredPosition and z.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal List<Transform> mChildren = new List<Transform>();
        [SerializeField] internal Vector3 mLocalPosition;
        [SerializeField] internal Quaternion mLocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 mLocalScale = Vector3.one;

        internal virtual Vector3 GetLocalPosition() => mLocalPosition;
        internal virtual void SetLocalPosition(Vector3 value) => mLocalPosition = value;
        internal virtual Quaternion GetLocalRotation() => mLocalRotation;
        internal virtual Vector3 GetLocalScale() => mLocalScale;

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return GetLocalRotation(); }
            set { mLocalRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return GetLocalScale(); }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale => mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public int childCount => mChildren.Count;

        public Transform GetChild(int index) => mChildren[index];

        /// <summary>
        /// A '/'-separated path of child names below this transform, inactive children included.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                t = t.mChildren.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.mParent)
            {
                if (t == other)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Can not parent a transform under itself: " + name);
                return;
            }
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = null;
            if (p != null)
            {
                SetParentRaw(p);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                localScale = p == null ? ws : Vector3.InverseScale(ws, p.lossyScale);
            }
            if (was != go.activeInHierarchy)
            {
                EngineLoop.ActiveChanged(go, !was);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            mParent = p;
            p.mChildren.Add(this);
        }

        internal void ReplaceWith(Transform other)
        {
            other.mParent = mParent;
            if (mParent != null)
            {
                mParent.mChildren[mParent.mChildren.IndexOf(this)] = other;
            }
            other.mChildren.AddRange(mChildren);
            foreach (Transform c in mChildren)
            {
                c.mParent = other;
            }
            mChildren.Clear();
            other.mLocalRotation = mLocalRotation;
            other.mLocalScale = mLocalScale;
            other.SetLocalPosition(mLocalPosition);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return mParent == null ? r : mParent.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (mParent != null)
            {
                p = mParent.InverseTransformPoint(p);
            }
            return Vector3.InverseScale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }
    }

    /// <summary>
    /// Anchors, pivot, sizeDelta and anchoredPosition are kept; the rect and the local position
    /// follow from the parent's rect. A root screen-space canvas is driven to cover the screen.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 mPivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 mSizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 mAnchored;

        public Vector2 anchorMin { get => mAnchorMin; set => mAnchorMin = value; }

        public Vector2 anchorMax { get => mAnchorMax; set => mAnchorMax = value; }

        public Vector2 pivot { get => mPivot; set => mPivot = value; }

        public Vector2 sizeDelta { get => mSizeDelta; set => mSizeDelta = value; }

        public Vector2 anchoredPosition { get => mAnchored; set => mAnchored = value; }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(mAnchored.x, mAnchored.y, mLocalPosition.z); }
            set
            {
                mAnchored = value;
                mLocalPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return mAnchored - Vector2.Scale(mSizeDelta, mPivot); }
            set
            {
                Vector2 max = offsetMax;
                mSizeDelta = max - value;
                mAnchored = value + Vector2.Scale(mSizeDelta, mPivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return mAnchored + Vector2.Scale(mSizeDelta, Vector2.one - mPivot); }
            set
            {
                Vector2 min = offsetMin;
                mSizeDelta = value - min;
                mAnchored = min + Vector2.Scale(mSizeDelta, mPivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size;
                if (Canvas.Drive(this, out _, out _, out _, out size) == false)
                {
                    Rect pr = ParentRect();
                    size = Vector2.Scale(pr.size, mAnchorMax - mAnchorMin) + mSizeDelta;
                }
                return new Rect(-Vector2.Scale(size, mPivot), size);
            }
        }

        /// <summary>
        /// This body is empty. Unity recomputes a RectTransform's rect and driven values here, but
        /// this stub works out the rect and local position from anchors and the parent's rect on
        /// every read, so there is nothing pending to update.
        /// </summary>
        public void ForceUpdateRectTransforms()
        {
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }

        private Rect ParentRect() => mParent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            Vector2 min = pr.min + Vector2.Scale(pr.size, mAnchorMin);
            Vector2 max = pr.min + Vector2.Scale(pr.size, mAnchorMax);
            return min + Vector2.Scale(max - min, mPivot);
        }

        internal override Vector3 GetLocalPosition()
        {
            if (Canvas.Drive(this, out Vector3 wp, out _, out _, out _))
            {
                return mParent == null ? wp : mParent.InverseTransformPoint(wp);
            }
            Vector2 p = AnchorReference() + mAnchored;
            return new Vector3(p.x, p.y, mLocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            mAnchored = (Vector2)value - AnchorReference();
            mLocalPosition.z = value.z;
        }

        internal override Quaternion GetLocalRotation()
        {
            if (Canvas.Drive(this, out _, out Quaternion wr, out _, out _))
            {
                return mParent == null ? wr : Quaternion.Inverse(mParent.rotation) * wr;
            }
            return mLocalRotation;
        }

        internal override Vector3 GetLocalScale()
        {
            if (Canvas.Drive(this, out _, out _, out float s, out _))
            {
                Vector3 ws = new Vector3(s, s, s);
                return mParent == null ? ws : Vector3.InverseScale(ws, mParent.lossyScale);
            }
            return mLocalScale;
        }
    }
}
