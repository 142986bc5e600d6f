/// <summary>
/// Asset ids (Resources "Asset/&lt;id&gt;") of the effects laid on the battle HUD's buttons when they are ready.
/// </summary>
public enum EUIEffect
{
    UI_Rotate_Effect = 8050005,
    Ui_Defense_Effect = 8050006,
}
