/*
 * Keeps a loading fraction and mirrors it into a slider and a percent label. A value set before
 * the widgets are bound is only stored, and DoStart starts the display at zero.
 */
using UnityEngine;

/// <summary>
/// The window shown while a battle loads; BattleScene fills Progress (0..1) and closes it when done.
/// </summary>
public class UIBattleLoading : SingletonUI<UIBattleLoading>
{
    private UIBattleLoadingMono mono;
    private float progress = 0f;

    public UIBattleLoading()
    {
        assetName = "UI_BattleLoading";
        type = EUIType.None;
        IsMain = true;
    }

    public float Progress
    {
        get { return progress; }
        set
        {
            progress = Mathf.Clamp01(value);
            if (mono != null)
            {
                mono.slider_progress.value = progress;
                // Mathf.RoundToInt turns 0.456 into 46, so the label reads 46%.
                mono.text_progress.text = string.Format("{0}%", Mathf.RoundToInt(progress * 100));
            }
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBattleLoadingMono>();
        if (mono == null)
        {
            return;
        }
        Progress = 0f;
    }
}
