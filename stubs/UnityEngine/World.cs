// Stand-in for the Unity engine's Camera, BoxCollider + Physics.Raycast, Animator and AI.NavMeshAgent (written from their callers in src/).
namespace UnityEngine
{
    /// <summary>
    /// A perspective (or orthographic) camera over the whole Screen.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        internal static Camera sMain;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>
        /// The camera the host set, else the first active camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                if (sMain)
                {
                    return sMain;
                }
                foreach (Component c in EngineLoop.sComponents)
                {
                    if (c is Camera cam && !cam.mDestroyed && cam.gameObject.tag == "MainCamera" && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
            set { sMain = value; }
        }

        private Vector2 HalfExtents(float distance)
        {
            float h = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Screen pixels (x, y) and the depth in front of the camera (z).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float nx = half.x != 0f ? local.x / half.x : 0f;
            float ny = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            return transform.position + transform.rotation * new Vector3(nx * half.x, ny * half.y, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, far - near);
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal abstract bool Raycast(Ray ray, out RaycastHit hit);
    }

    /// <summary>
    /// A box (center, size) in its transform's local space.
    /// </summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                enter = Mathf.Max(enter, t1);
                exit = Mathf.Min(exit, t2);
            }
            if (enter > exit || enter < 0f)
            {
                return false;
            }
            hit = new RaycastHit { point = ray.GetPoint(enter), distance = enter, collider = this };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>
        /// The nearest hit among enabled colliders on active objects whose layer is in layerMask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Component c in EngineLoop.sComponents)
            {
                if (c is Collider col && col.enabled && !col.mDestroyed && (layerMask & (1 << col.gameObject.layer)) != 0
                    && col.gameObject.activeInHierarchy && col.Raycast(ray, out RaycastHit hit)
                    && hit.distance <= maxDistance && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    /// <summary>
    /// Records the state asked for (CurrentState, CurrentFade); no animation is sampled.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public float CurrentFade { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
            CurrentFade = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            CurrentState = stateName;
            CurrentFade = normalizedTransitionDuration;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// No navmesh: each frame the agent moves its transform straight toward the destination at
    /// its speed (stopping stoppingDistance short) and turns to face the way it goes.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 mDestination;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 destination => hasPath ? mDestination : transform.position;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent.");
                return false;
            }
            mDestination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
        }

        private void OnDisable()
        {
            ResetPath();
        }

        private void Update()
        {
            if (!hasPath || isStopped || Time.deltaTime <= 0f)
            {
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = mDestination - pos;
            float left = to.magnitude - stoppingDistance;
            if (left <= 0f)
            {
                return;
            }
            transform.position = Vector3.MoveTowards(pos, mDestination, Mathf.Min(speed * Time.deltaTime, left));
            var flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
