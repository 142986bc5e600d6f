/// <summary>
/// The steps of a battle, in the order a battle goes through them.
/// </summary>
public enum EBattleStep
{
    None,
    Start_UI_Perform,
    Start_Actor_Perform,
    Start_Battle,
    Update,
    Wait,
    WaitEnd,
    PhaseResult,
    End,
}
