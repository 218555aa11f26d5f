/*
 * Forwards the framework's entity lifecycle callbacks to the CEntity passed as user data, so
 * CEntity subclasses react without deriving from EntityLogic.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public class CEntityLogic : EntityLogic
    {
        /// <summary>
        /// The base initialization runs before the wrapper's OnInit.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            if (userData != null)
            {
                (userData as CEntity).OnInit();
            }
        }

        /// <summary>
        /// The wrapper is bound and its transform set before base.OnShow runs, so the entity is
        /// already placed when the base show logic executes.
        /// </summary>
        protected override void OnShow(object userData)
        {
            if (userData != null)
            {
                (userData as CEntity).OnShow(this);
            }
            base.OnShow(userData);
        }

        /// <summary>
        /// The base hide runs first, then the wrapper drops its reference to this logic.
        /// </summary>
        protected override void OnHide(bool isShutdown, object userData)
        {
            base.OnHide(isShutdown, userData);
            if (userData != null)
            {
                (userData as CEntity).OnHide();
            }
        }

        /// <summary>
        /// Only the fact of attachment is forwarded; the child entity, transform and user data are
        /// not passed to the wrapper.
        /// </summary>
        protected override void OnAttached(EntityLogic childEntity, Transform parentTransform, object userData)
        {
            base.OnAttached(childEntity, parentTransform, userData);
            if (userData != null)
            {
                (userData as CEntity).OnAttached();
            }
        }

        protected override void OnDetached(EntityLogic childEntity, object userData)
        {
            base.OnDetached(childEntity, userData);
            if (userData != null)
            {
                (userData as CEntity).OnDetached();
            }
        }

        protected override void OnAttachTo(EntityLogic parentEntity, Transform parentTransform, object userData)
        {
            base.OnAttachTo(parentEntity, parentTransform, userData);
            if (userData != null)
            {
                (userData as CEntity).OnAttachTo();
            }
        }

        protected override void OnDetachFrom(EntityLogic parentEntity, object userData)
        {
            base.OnDetachFrom(parentEntity, userData);
            if (userData != null)
            {
                (userData as CEntity).OnDetachFrom();
            }
        }
	}
}
