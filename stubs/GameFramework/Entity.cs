// Stand-in for the game framework's entities: EntityLogic, Entity and the entity component (written from their callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// The game's side of an entity. Each hook's userData is the one given to the call that caused
    /// it, or, when that is null, the one the entity was shown with.
    /// </summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        public Entity Entity { get; internal set; }

        protected internal virtual void OnInit(object userData)
        {
        }

        protected internal virtual void OnRecycle()
        {
        }

        /// <summary>
        /// These hooks are empty in this stub, whereas the framework's base OnShow and OnHide mark
        /// the logic available and switch its object's active state. Here the component does that
        /// around the hooks.
        /// </summary>
        protected internal virtual void OnShow(object userData)
        {
        }

        protected internal virtual void OnHide(bool isShutdown, object userData)
        {
        }

        protected internal virtual void OnAttached(EntityLogic childEntity, Transform parentTransform, object userData)
        {
        }

        protected internal virtual void OnDetached(EntityLogic childEntity, object userData)
        {
        }

        protected internal virtual void OnAttachTo(EntityLogic parentEntity, Transform parentTransform, object userData)
        {
        }

        protected internal virtual void OnDetachFrom(EntityLogic parentEntity, object userData)
        {
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }

    /// <summary>
    /// Put on every entity instance by the entity component.
    /// </summary>
    public sealed class Entity : MonoBehaviour
    {
        internal object UserData;
        internal Entity ParentEntity;
        internal readonly List<Entity> ChildEntities = new List<Entity>();

        public int Id { get; internal set; }

        public string EntityAssetName { get; internal set; }

        public string EntityGroupName { get; internal set; }

        public EntityLogic Logic { get; internal set; }
    }

    /// <summary>
    /// ShowEntity loads the prefab through the resource component and, on a later frame, clones it
    /// under its group (or reuses a hidden instance of the same asset and logic, after OnRecycle),
    /// then calls OnInit and OnShow. Hidden instances are deactivated and kept for reuse.
    /// The host lists the groups in EntityGroups before the object wakes.
    /// </summary>
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private sealed class ShowRequest
        {
            public int Id;
            public Type LogicType;
            public string AssetName;
            public string GroupName;
            public object UserData;
        }

        public string[] EntityGroups = new string[0];

        public Transform InstanceRoot = null;

        private readonly Dictionary<string, Transform> mGroupRoots = new Dictionary<string, Transform>();
        /// <summary>
        /// Hidden instances stay here with no limit, whereas the framework pools them per group
        /// with a capacity and an expiry time.
        /// </summary>
        private readonly Dictionary<string, List<Entity>> mHidden = new Dictionary<string, List<Entity>>();
        private readonly Dictionary<int, ShowRequest> mLoading = new Dictionary<int, ShowRequest>();
        private readonly Dictionary<int, Entity> mEntities = new Dictionary<int, Entity>();
        private readonly List<Entity> mOrder = new List<Entity>();
        private LoadAssetCallbacks mCallbacks;

        protected override void Awake()
        {
            base.Awake();
            mCallbacks = new LoadAssetCallbacks(OnLoadSuccess, OnLoadFailure);
            if (InstanceRoot == null)
            {
                InstanceRoot = new GameObject("Entity Instances").transform;
                InstanceRoot.SetParent(transform, false);
            }

            foreach (string groupName in EntityGroups)
            {
                if (string.IsNullOrEmpty(groupName) || mGroupRoots.ContainsKey(groupName))
                {
                    Log.Error("Entity group '{0}' is invalid or already exist.", groupName);
                    continue;
                }

                Transform root = new GameObject("Entity Group - " + groupName).transform;
                root.SetParent(InstanceRoot, false);
                mGroupRoots.Add(groupName, root);
                mHidden.Add(groupName, new List<Entity>());
            }
        }

        public Entity GetEntity(int entityId)
        {
            Entity entity;
            return mEntities.TryGetValue(entityId, out entity) && entity != null ? entity : null;
        }

        public void ShowEntity<T>(int entityId, string entityAssetName, string entityGroupName, int priority, object userData) where T : EntityLogic
        {
            ShowEntity(entityId, typeof(T), entityAssetName, entityGroupName, priority, userData);
        }

        public void ShowEntity(int entityId, Type entityLogicType, string entityAssetName, string entityGroupName, int priority, object userData)
        {
            if (entityLogicType == null || !typeof(EntityLogic).IsAssignableFrom(entityLogicType))
            {
                // The framework's component logs an error and returns for a null logic type
                // instead of throwing.
                throw new ArgumentException("Entity logic type is invalid: " + entityLogicType);
            }

            // The framework throws a GameFrameworkException for a duplicate id or an unknown
            // group, whereas this stub only logs and returns.
            if (mEntities.ContainsKey(entityId) || mLoading.ContainsKey(entityId))
            {
                Log.Error("Entity id '{0}' is already exist.", entityId);
                return;
            }

            if (entityGroupName == null || !mGroupRoots.ContainsKey(entityGroupName))
            {
                Log.Error("Entity group '{0}' is not exist.", entityGroupName);
                return;
            }

            ResourceComponent resource = GameEntry.Resource;
            if (resource == null)
            {
                return;
            }

            ShowRequest request = new ShowRequest { Id = entityId, LogicType = entityLogicType, AssetName = entityAssetName, GroupName = entityGroupName, UserData = userData };
            mLoading.Add(entityId, request);
            resource.LoadAsset(entityAssetName, typeof(GameObject), priority, mCallbacks, request);
        }

        public void HideEntity(int entityId)
        {
            HideEntity(entityId, null);
        }

        public void HideEntity(int entityId, object userData)
        {
            if (mLoading.Remove(entityId))
            {
                return;
            }

            Entity entity = GetEntity(entityId);
            if (entity == null)
            {
                // The framework throws here for an unknown id.
                Log.Warning("Can not find entity '{0}'.", entityId);
                return;
            }

            // Here children are only detached and stay shown, whereas the framework hides each
            // child entity along with its parent.
            foreach (Entity child in entity.ChildEntities.ToArray())
            {
                Detach(child, null);
            }

            Detach(entity, null);
            mEntities.Remove(entityId);
            mOrder.Remove(entity);
            // The fallback to the userData given at show time is this stub's own; the framework
            // passes the hide call's userData on unchanged.
            entity.Logic.OnHide(false, userData ?? entity.UserData);
            if (entity != null)
            {
                entity.gameObject.SetActive(false);
                mHidden[entity.EntityGroupName].Add(entity);
            }
        }

        public void AttachEntity(int childEntityId, int parentEntityId, string parentTransformPath = null, object userData = null)
        {
            Entity child = GetEntity(childEntityId);
            Entity parent = GetEntity(parentEntityId);
            if (child == null || parent == null || child == parent)
            {
                Log.Error("Can not attach entity '{0}' to entity '{1}'.", childEntityId, parentEntityId);
                return;
            }

            Transform parentTransform = parent.transform;
            if (!string.IsNullOrEmpty(parentTransformPath))
            {
                parentTransform = parent.transform.Find(parentTransformPath);
                if (parentTransform == null)
                {
                    Log.Warning("Can not find '{0}' on entity '{1}'; attaching to its root.", parentTransformPath, parentEntityId);
                    parentTransform = parent.transform;
                }
            }

            Detach(child, userData);
            child.transform.SetParent(parentTransform, false);
            child.ParentEntity = parent;
            parent.ChildEntities.Add(child);
            child.Logic.OnAttachTo(parent.Logic, parentTransform, userData ?? child.UserData);
            parent.Logic.OnAttached(child.Logic, parentTransform, userData ?? parent.UserData);
        }

        public void DetachEntity(int childEntityId, object userData = null)
        {
            Entity child = GetEntity(childEntityId);
            if (child != null)
            {
                Detach(child, userData);
            }
        }

        private void Detach(Entity child, object userData)
        {
            Entity parent = child.ParentEntity;
            if (parent == null)
            {
                child.ParentEntity = null;
                return;
            }

            parent.ChildEntities.Remove(child);
            child.ParentEntity = null;
            child.transform.SetParent(mGroupRoots[child.EntityGroupName], true);
            child.Logic.OnDetachFrom(parent.Logic, userData ?? child.UserData);
            parent.Logic.OnDetached(child.Logic, userData ?? parent.UserData);
        }

        /// <summary>
        /// No show success or failure events are fired here, unlike the framework's entity
        /// component.
        /// </summary>
        private void OnLoadSuccess(string assetName, object asset, float duration, object userData)
        {
            ShowRequest request = (ShowRequest)userData;
            ShowRequest current;
            if (!mLoading.TryGetValue(request.Id, out current) || current != request)
            {
                return;
            }

            mLoading.Remove(request.Id);
            if (!(asset is GameObject))
            {
                Log.Error("Entity asset '{0}' is not a GameObject.", assetName);
                return;
            }

            Entity entity = TakeHidden(request);
            bool reused = entity != null;
            if (!reused)
            {
                GameObject instance = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)asset, mGroupRoots[request.GroupName], false);
                EntityLogic logic = (EntityLogic)instance.GetComponent(request.LogicType);
                if (logic == null)
                {
                    logic = (EntityLogic)instance.AddComponent(request.LogicType);
                }

                entity = instance.GetOrAddComponent<Entity>();
                entity.Logic = logic;
                entity.EntityAssetName = request.AssetName;
                entity.EntityGroupName = request.GroupName;
                logic.Entity = entity;
            }

            entity.Id = request.Id;
            entity.UserData = request.UserData;
            mEntities.Add(entity.Id, entity);
            mOrder.Add(entity);
            if (reused)
            {
                // The framework recycles a hidden entity on its next update after hiding, not when
                // the instance is taken again.
                entity.Logic.OnRecycle();
            }

            entity.gameObject.SetActive(true);
            // OnInit runs on every show here, whereas in the framework a reused instance whose
            // logic type matches skips OnInit.
            entity.Logic.OnInit(request.UserData);
            entity.Logic.OnShow(request.UserData);
        }

        private Entity TakeHidden(ShowRequest request)
        {
            List<Entity> hidden = mHidden[request.GroupName];
            hidden.RemoveAll(e => e == null);
            for (int i = 0; i < hidden.Count; i++)
            {
                Entity entity = hidden[i];
                if (entity.EntityAssetName == request.AssetName && entity.Logic.GetType() == request.LogicType)
                {
                    hidden.RemoveAt(i);
                    return entity;
                }
            }

            return null;
        }

        private void OnLoadFailure(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            ShowRequest request = (ShowRequest)userData;
            ShowRequest current;
            if (mLoading.TryGetValue(request.Id, out current) && current == request)
            {
                mLoading.Remove(request.Id);
                Log.Error("Show entity '{0}' failure ({1}): {2}", request.Id, status, errorMessage);
            }
        }

        private void Update()
        {
            foreach (Entity entity in mOrder.ToArray())
            {
                Entity shown;
                if (entity == null)
                {
                    mOrder.Remove(entity);
                    if (mEntities.TryGetValue(entity.Id, out shown) && ReferenceEquals(shown, entity))
                    {
                        mEntities.Remove(entity.Id);
                    }

                    continue;
                }

                if (GetEntity(entity.Id) == entity)
                {
                    entity.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }
    }
}
