/*
 * Fills the endless round's reward window once its mono is found. The confirm button closes the
 * window, and the texts show the current EndlessBattle's wave record, phase score and best combo.
 * The item slots show DataCenter's phase drops, one drop per slot.
 */
using System.Collections.Generic;

/// <summary>
/// Shown when an endless round is cleared, while the bonus map comes in: the round's score, best
/// combo and the items dropped for it (DataCenter's phase drops).
/// </summary>
public class EndlessBattleReward : SingletonUI<EndlessBattleReward>
{
    private UIBattleEndlessRewardMono mono;

    public EndlessBattleReward()
    {
        assetName = "UI_BattleEndlessReward";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBattleEndlessRewardMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_confirm, Close);
        EndlessBattle _battle = Global.CurBattle as EndlessBattle;
        mono.text_wave.text = _battle.WaveRecord.ToString();
        mono.text_phase_score.text = _battle.PhaseScore.ToString();
        mono.text_max_combo.text = _battle.PhaseMaxCombo.ToString();
        Dictionary<ItemActor, int> _drop_dic = Singleton<DataCenter>.Instance.TempPhaseDropItemDic;
        // A null drop dictionary counts as no drops, which hides every slot.
        List<ItemActor> _keys = _drop_dic == null ? new List<ItemActor>() : new List<ItemActor>(_drop_dic.Keys);
        for (int i = 0; i < mono.item_list.Count; i++)
        {
            // With 3 drops and 5 slots, slots 0..2 show and 3..4 hide; drops beyond the slot count
            // are not shown.
            mono.item_list[i].gameObject.SetActive(i < _keys.Count);
            if (i < _keys.Count)
            {
                mono.item_list[i].Init(ERewardType.Item, _drop_dic[_keys[i]], _keys[i].ItemData.ItemID, false);
            }
        }
    }

    protected override void DoPanelAniOver(bool _is_open)
    {
        if (_is_open)
        {
            CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
        }
    }
}
