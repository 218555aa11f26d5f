namespace Callanor.CombatLogic
{
    /// <summary>
    /// A plain shown prefab (level, grid block, bullet).
    /// </summary>
    public class NormalEntity : CEntity
    {
        public NormalEntity(Config cfg) : base(cfg)
        {
        }

        public static NormalEntity Create(Config cfg)
        {
            return new NormalEntity(cfg);
        }

        /// <summary>
        /// Null until the entity is shown.
        /// </summary>
        public CEntityLogic GetUnit()
        {
            return mUnit;
        }
    }
}
