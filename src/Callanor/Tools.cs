using UnityEngine;
using UnityEngine.EventSystems;

namespace Callanor
{
    public static class Tools
    {
        /// <summary>
        /// False when the scene has no event system.
        /// </summary>
        public static bool IsPointerOverUIObject()
        {
            EventSystem eventSystem = EventSystem.current;
            return eventSystem != null && eventSystem.IsPointerOverGameObject();
        }

        /// <summary>
        /// Projects a world point through worldCamera and gives it in parent's local space; false
        /// when the point is behind the camera or off the parent's plane.
        /// </summary>
        public static bool WorldToUILocalPoint(float x, float y, float z, Camera worldCamera, Camera uiCamera, RectTransform parent, out float ox, out float oy)
        {
            ox = 0f;
            oy = 0f;
            if (worldCamera == null || parent == null)
            {
                return false;
            }

            Vector3 screenPos = worldCamera.WorldToScreenPoint(new Vector3(x, y, z));
            Vector2 localPos;
            if (screenPos.z < 0f || !RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, new Vector2(screenPos.x, screenPos.y), uiCamera, out localPos))
            {
                return false;
            }

            ox = localPos.x;
            oy = localPos.y;
            return true;
        }

        /// <summary>
        /// Moves the item across the screen toward where the world point shows, speed UI units a
        /// second; true once it is there.
        /// </summary>
        public static bool ScreenScreenTowards(RectTransform rectTransform, float speed, float x, float y, float z)
        {
            float ox, oy;
            if (!WorldToUILocalPoint(x, y, z, Game.GameData.Camera, Game.GameData.UICamera, rectTransform.parent as RectTransform, out ox, out oy))
            {
                return false;
            }

            Vector3 current = rectTransform.localPosition;
            Vector3 target = new Vector3(ox, oy, current.z);
            float distance = Vector3.Distance(current, target);
            float step = speed * Time.deltaTime;
            if (distance <= step)
            {
                rectTransform.localPosition = target;
                return true;
            }

            rectTransform.localPosition = Vector3.Lerp(current, target, step / distance);
            return false;
        }

        /// <summary>
        /// Parents child under parent keeping its local values, then resets those asked for.
        /// </summary>
        public static void SetParent(Transform child, Transform parent, bool resetPosition, bool resetRotation, bool resetScale)
        {
            child.SetParent(parent, false);
            if (resetPosition)
            {
                child.localPosition = Vector3.zero;
            }

            if (resetRotation)
            {
                child.localRotation = Quaternion.identity;
            }

            if (resetScale)
            {
                child.localScale = Vector3.one;
            }
        }
    }
}
