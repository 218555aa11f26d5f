/*
 * Animates a unit through the AnimationInstancing component found when it is shown, while movement
 * stays with Entity3D's NavMeshAgent. Between show and hide every PlayAnim and stop goes to that
 * component, and outside that span they do nothing.
 */
namespace Callanor.CombatLogic
{
    /// <summary>
    /// An Entity3D animated on the GPU through its prefab's AnimationInstancing.
    /// </summary>
    public class Entity3DInstance : Entity3D
    {
        private AnimationInstancing.AnimationInstancing mInstancing;

        public Entity3DInstance(Config cfg) : base(cfg)
        {
        }

        public override void OnShow(CEntityLogic ent)
        {
            mInstancing = ent.GetComponentInChildren<AnimationInstancing.AnimationInstancing>();
            base.OnShow(ent);
        }

        public override void OnHide()
        {
            base.OnHide();
            mInstancing = null;
        }

        public override void PlayAnim(string name, float fade)
        {
            if (mInstancing == null)
            {
                return;
            }

            if (fade > 0f)
            {
                mInstancing.CrossFade(name, fade);
            }
            else
            {
                mInstancing.PlayAnimation(name);
            }
        }

        /// <summary>
        /// Entity3D.PlayAnim routes Anim3DState.None here.
        /// </summary>
        protected override void _stopAnim()
        {
            if (mInstancing != null)
            {
                mInstancing.Stop();
            }
        }
    }
}
