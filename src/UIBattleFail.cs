/// <summary>
/// The fail window of a level: exit (or a tap on its mask) goes back to the world.
/// </summary>
public class UIBattleFail : SingletonUI<UIBattleFail>
{
    private UIBattleFailMono mono;

    public UIBattleFail()
    {
        assetName = "UI_BattleFail";
        type = EUIType.None;
        appear_type = EUIAppearType.TransformBig;
        IsMain = true;
        IsNeedMask = true;
        IsNeedMaskClose = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBattleFailMono>();
        if (mono == null)
        {
            return;
        }
        mono.text_level.text = Singleton<LevelDataManager>.Instance.TempBattleLevelID.ToString();
        Register(mono.button_exit, ClickExit);
    }

    public override void Close()
    {
        ClickExit();
    }

    public void ClickExit()
    {
        BattleState.Close();
    }
}
