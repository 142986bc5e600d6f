/*
 * Drives a popup that shows a price and, when confirmed, sends a buy message through
 * CClientSendMessage and closes. The constructor sets the asset and display options used by
 * SingletonUI. DoStart fetches the mono, wires the three buttons and fills the detail texts.
 * Callers then pass the price through Init(int), which writes it to text_price and needs the mono
 * that DoStart found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuySweepCard : SingletonUI<UIBuySweepCard>
{
	public UIBuySweepCard()
    {
        assetName = "UI_BuySweepCard";
        type = EUIType.BuySweepCard;
        IsMain = true;
        appear_type = EUIAppearType.TransformBig;
        IsNeedMask = true;
        IsNeedMaskClose = true;
    }

    private UIBuySweepCardMono mono;

    /// <summary>
    /// Fetches the mono on first use, so callers can reach the view even before DoStart has run.
    /// </summary>
    public UIBuySweepCardMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = this.GetUIMono<UIBuySweepCardMono>();
            }
            return mono;
        }
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIBuySweepCardMono>();
        // With no mono, the buttons and texts are left unset and no events are registered.
        if(mono == null)
        {
            return;
        }
        Init();
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {

    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    private void EventRegister(bool _register)
    {
        if(_register)
        {
            
        }
        else
        {
            
        }
    }


    private void Init()
    {
        Register(mono.button_confirm, ClickConfirm);
        // Close and cancel both just close the popup; only confirm sends anything.
        Register(mono.button_close, Close);
        Register(mono.button_cancel, Close);

        mono.text_detail.text = CSVHelper.GetText(ETextType.Text_Buy_Sweep_Detail);
        mono.text_detail2.text = CSVHelper.GetText(ETextType.Text_Buy_Sweep_Detail2);
    }

    public void Init(int _price)
    {
        RefreshUI(_price);
    }

    /// <summary>
    /// Closes right after sending, without waiting for any reply.
    /// </summary>
    private void ClickConfirm()
    {
        Singleton<CClientSendMessage>.Instance.SendBuySweepCard();
        Close();
    }

    private void RefreshUI(int _price)
    {
        mono.text_price.text = _price.ToString();
    }
}
