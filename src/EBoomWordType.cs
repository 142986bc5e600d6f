/// <summary>
/// The word a BoomWordControl shows over the battle (sprite spr_battle_word_&lt;name&gt;).
/// </summary>
public enum EBoomWordType
{
    Good,
    Great,
    Perfect,
}
