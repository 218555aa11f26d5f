namespace Callanor.CombatLogic
{
    /// <summary>
    /// Indexes the state array built in Fighter._createFighterStates, so the order must match it.
    /// </summary>
    public enum FighterState
    {
        Idle,
        Walk,
        Attack,
        Skill,
        Victory,
        Dead,
        AttackMove,
    }
}
