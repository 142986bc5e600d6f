/// <summary>
/// Kind of a task.csv row (its type column). Save and load walk 0..Achievement.
/// </summary>
public enum ETaskType
{
    MainTask = 0,
    Achievement = 1,
}
