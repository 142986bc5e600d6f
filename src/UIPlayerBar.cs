/// <summary>
/// The bar over the world screen: the player's level, gold (Money3), gems (Money1) and energy, kept up
/// to date by the player-info event. Its plus buttons buy energy or gold with gems, or open the gem
/// packs.
/// </summary>
public class UIPlayerBar : SingletonUI<UIPlayerBar>
{
    private UIPlayerBarMono mono;

    public UIPlayerBar()
    {
        assetName = "UI_PlayerBar";
        type = EUIType.None;
        IsMain = true;
    }

    public UIPlayerBarMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIPlayerBarMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = GetUIMono<UIPlayerBarMono>();
        if (mono == null)
        {
            return;
        }
        Register(mono.button_add_energy, ClickAddEnergy);
        Register(mono.button_add_money3, ClickAddMoney3);
        Register(mono.button_add_money1, ClickAddMoney1);
        RefreshUI();
        EventRegister(true);

        // A level refused for want of energy sent the player here to buy some.
        if (Global.MyPlayer.NeedOpenEnergy)
        {
            Global.MyPlayer.NeedOpenEnergy = false;
            ClickAddEnergy();
        }
    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<EventManager>.Instance.RefreshPlayerInfo += RefreshUI;
        }
        else
        {
            Singleton<EventManager>.Instance.RefreshPlayerInfo -= RefreshUI;
        }
    }

    public void RefreshUI()
    {
        Player _player = Global.MyPlayer;
        if (root == null || _player == null)
        {
            return;
        }
        mono.text_level.text = _player.Lv.ToString();
        mono.text_money1.text = _player.Money1.ToString();
        mono.text_money3.text = _player.Money3.ToString();
        mono.text_energy.text = string.Format("{0}/{1}", _player.Energy, _player.EnergyMax);
        mono.image_exp.fillAmount = _player.ExpMax > 0 ? (float)_player.Exp / _player.ExpMax : 1f;
    }

    /// <summary>
    /// Energy for gems, after the player confirms the price.
    /// </summary>
    public void ClickAddEnergy()
    {
        int _value = CSVHelper.GetSettingIntValue(ESettingType.Buy_Energy_Value);
        int _cost = CSVHelper.GetSettingIntValue(ESettingType.Buy_Energy_Cost);
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Buy_Energy, _cost, _value), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendRechargeEnergy(_value, _cost);
        });
    }

    /// <summary>
    /// Gold for gems, after the player confirms the price.
    /// </summary>
    public void ClickAddMoney3()
    {
        int _value = CSVHelper.GetSettingIntValue(ESettingType.Buy_Gold_Value);
        int _cost = CSVHelper.GetSettingIntValue(ESettingType.Buy_Gold_Cost);
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Buy_Gold, _cost, _value), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendRechargeGold(_value, _cost);
        });
    }

    public void ClickAddMoney1()
    {
        Singleton<UIHandler>.Instance.CreateUI<UIRechargeGem, UIRechargeGemMono>(EUIDepth.MainFront);
    }
}
