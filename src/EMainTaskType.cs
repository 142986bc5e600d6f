/// <summary>
/// Small type of a main task (task.csv task_type). The ID_ names are the level modes' pass tasks; GUID stays the highest value, as save and load walk 0..GUID.
/// </summary>
public enum EMainTaskType
{
    ID_1 = 1,
    PlayerLvCustom = 2,
    EquipLvCustom = 3,
    EquipPurple = 4,
    NumberAbove = 5,
    ID_8 = 8,
    ID_9 = 9,
    GUID = 10,
}
