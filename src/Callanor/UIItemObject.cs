/*
 * Wraps a UIItem so the GameFramework object pool can hold it. Create takes a pooled wrapper for
 * the item. When the pool drops the object, Release destroys the item's whole GameObject.
 */
using GameFramework;
using GameFramework.ObjectPool;
using System;
using UnityEngine;

namespace Callanor
{
    public class UIItemObject : ObjectBase
    {
        public static UIItemObject Create(object target)
        {
            UIItemObject item = ReferencePool.Acquire<UIItemObject>();
            item.Initialize(target);
            return item;
        }

        protected override void Release(bool isShutdown)
        {
            UIItem item = (UIItem)Target;
            // Unity's == is true for a component that has already been destroyed, so that case
            // returns here as well.
            if (item == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }
}
