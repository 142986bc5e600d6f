/// <summary>
/// The word a BoomWordControl shows over the battle (sprite spr_battle_word_&lt;name&gt;), in the
/// order of monster.csv's types 1..3 (normal, elite, boss) whose fall it marks.
/// </summary>
public enum EBoomWordType
{
    Good,
    Great,
    Perfect,
}
