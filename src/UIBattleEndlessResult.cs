using LorbeVik;

/// <summary>
/// The end of an endless run: its score, the record (marked when this run beat it), the rounds
/// cleared and the gold the score earned. Leaving goes back to the level screen's endless panel.
/// </summary>
public class UIBattleEndlessResult : SingletonUI<UIBattleEndlessResult>
{
    private UIBattleEndlessResultMono mono;

    public UIBattleEndlessResult()
    {
        assetName = "UI_BattleEndlessResult";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsMain = true;
        IsNeedMask = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBattleEndlessResultMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_exit, ClickExit);
        BaseBattle _battle = Global.CurBattle;
        EndlessBattle _endless = _battle as EndlessBattle;
        mono.text_score.text = _battle.Score.ToString();
        mono.text_record.text = Global.MyPlayer.EndLessScoreRecord.ToString();
        mono.text_wave.text = _endless == null ? "0" : _endless.WaveRecord.ToString();
        mono.text_gold.text = _battle.Gold.ToString();
        mono.obj_new_record.SetActive(_endless != null && _battle.Score > _endless.LastRecord);
    }

    protected override void DoPanelAniOver(bool _is_open)
    {
        if (_is_open)
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
        }
    }

    /// <summary>
    /// Closing the result (a tap on its mask) leaves the battle the same way as exit.
    /// </summary>
    public override void Close()
    {
        ClickExit();
    }

    public void ClickExit()
    {
        Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_LEVEL);
    }
}
