/// <summary>
/// Who speaks a story line (story.csv actor_type).
/// </summary>
public enum EStoryActorType
{
    Player = 1,
    Npc = 2,
}
