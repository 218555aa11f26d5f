namespace Callanor.CombatLogic
{
    /// <summary>
    /// Combat compares these by order, so they are listed in the order a combat goes through them.
    /// </summary>
    public enum CombatState
    {
        Idle,
        Loading,
        Loaded,
        Editing,
        Started,
        Finished,
    }
}
