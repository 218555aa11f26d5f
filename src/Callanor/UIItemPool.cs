/*
 * Keeps a pool of UIItem instances copied from one template, and a list of the items currently
 * shown. ShowItem reuses a free pooled item or creates a new one, then initialises it with a Lua
 * table. Update refreshes every shown item each call and hides those that report finished. Hiding
 * resets the item and hands it back to the pool. Destroy hides everything, releases the pooled
 * objects and removes the named pool from Game.ObjectPool.
 */
using GameFramework.ObjectPool;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using XLua;

namespace Callanor
{
    public class UIItemPool
    {
        public GameObject mTemplate;
        IObjectPool<UIItemObject> mItemPool;
        List<UIItem> mActiveItems;
        public Transform Parent { get; set; }
        public int mPoolCapacity = 1;

        public UIItemPool(string name, GameObject template, int capacity)
        {
            this.mTemplate = template;
            this.mPoolCapacity = capacity;
            // A single-spawn pool lets each object be spawned by only one user at a time. capacity
            // limits how many unused objects the pool keeps.
            this.mItemPool = Game.ObjectPool.CreateSingleSpawnObjectPool<UIItemObject>(name, mPoolCapacity);
            this.mActiveItems = new List<UIItem>();
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Destroy()
        {
            this.mTemplate = null;
            this.mPoolCapacity = 1;
            // 先隐藏活跃物体
            for (int i = 0, icnt = mActiveItems.Count; i < icnt; i++)
            {
                this.mActiveItems[i].Reset();
                this.mItemPool.Unspawn(this.mActiveItems[i]);
            }
            this.mActiveItems.Clear();
            mActiveItems = null;

            // 再释放对象池
            string name = this.mItemPool.Name;
            // The active items were unspawned above, so they count as unused and can be released
            // here. Releasing a UIItemObject destroys its GameObject.
            this.mItemPool.ReleaseAllUnused();
            this.mItemPool = null;
            Game.ObjectPool.DestroyObjectPool<UIItemObject>(name);
        }

        public void Update()
        {
            // Walks backwards because HideItem removes the item from mActiveItems during the loop.
            for (int i = mActiveItems.Count - 1; i >= 0; i--)
            {
                UIItem item = this.mActiveItems[i];
                if (item.Refresh())
                    this.HideItem(item); //需要子项自己处理回收逻辑哦
            }
        }

        public void ShowItem(object userdata)
        {
            UIItem item = this.CreateItem();
            // The item is added to the active list before Init runs its Lua callbacks.
            mActiveItems.Add(item);
            item.Init(userdata);
        }

        public void HideAllItem()
        {
            for (int i = 0, icnt = mActiveItems.Count; i < icnt; i++)
            {
                this.mActiveItems[i].Reset();
                this.mItemPool.Unspawn(this.mActiveItems[i]);
            }
            this.mActiveItems.Clear();
        }

        public void HideItem(UIItem item)
        {
            item.Reset();
            this.mActiveItems.Remove(item);
            this.mItemPool.Unspawn(item);
        }

        private UIItem CreateItem()
        {
            UIItem item = null;
            // Spawn returns null when no free object exists. A new copy is then made from
            // mTemplate.
            var itemObj = mItemPool.Spawn();
            if (itemObj != null)
            {
                item = (UIItem)itemObj.Target;
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(mTemplate);
                if (Parent != null)
                {
                    // A new copy is parented only when Parent is set.
                    Tools.SetParent(go.transform, Parent, false, false, false);
                }

                item = go.GetOrAddComponent<UIItem>();
                // Passing true registers the new object as already spawned, so it stays in use
                // until HideItem or HideAllItem unspawns it.
                this.mItemPool.Register(UIItemObject.Create(item), true);
            }
            return item;
        }
    }
}
