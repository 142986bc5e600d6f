/// <summary>
/// Who speaks a story line (story.csv actor_type).
/// </summary>
public enum EStoryActorType
{
    None = 0,
    Player = 1,
    Npc = 2,
}
