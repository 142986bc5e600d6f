/// <summary>
/// When a story plays (story.csv Type).
/// </summary>
public enum EStoryType
{
    select_level = 1,
    battle_before = 2,
    battle = 3,
    battle_after = 4,
    battle_player_combo = 5,
}
