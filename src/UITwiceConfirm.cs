/*
 * Shows a modal confirm dialog with content text and two buttons, each running a handler from the
 * ConfirmInfo passed to Start. DoStart fetches the mono and wires the buttons, and Start relies on
 * that mono. Start moves the dialog to the front and plays the open effect. Every close path plays
 * the close effect and then CloseUI, which sends the dialog to the back and notifies
 * MessageManager that the confirmation is over.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 二次确认组件界面(注意与弹窗Notice做区分)
/// </summary>
public class UITwiceConfirm : SingletonUI<UITwiceConfirm>
{
    private UITwiceConfirmMono mono;
    private ConfirmInfo confirm_info;

    public UITwiceConfirm()
    {
        assetName = "UI_TwiceConfirm";
        type = EUIType.TwiceConfirm;
        appear_type = EUIAppearType.TransformBig;
        IsDontDestroy = true;
        IsNeedMask = true;
        IsNoStartOpenUI = true;
        IsNoEndOpenUI = true;
        IsNeedMaskClose = true;
    }

    protected override void DoStart()
    {
        mono = this.GetUIMono<UITwiceConfirmMono>();
        // Without a mono the buttons stay unwired and Start would have nothing to fill.
        if (mono == null) return;
        Register(mono.button_confirm, ClickLeftButton);
        Register(mono.button_cancel, ClickRightButton);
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
        if (_register)
        {
        }
        else
        {
        }
    }

    public void Start(ConfirmInfo _info)
    {
        confirm_info = _info;
        mono.text_content.text = _info.content;
        mono.RefreshLanguage();
        // As the last sibling, the dialog draws above other UI under the same parent.
        root.transform.SetAsLastSibling();
        Singleton<UIHandler>.Instance.AdjustAllUI();
        SetOpenEffect(true, null);
    }

    private void ClickLeftButton()
    {
        // The parameterless handler wins when both are set; with neither set, the button only
        // closes the dialog.
        if (confirm_info.left_handler != null)
        {
            confirm_info.left_handler();
        }
        else if (confirm_info.left_param_handler != null)
        {
            confirm_info.left_param_handler(confirm_info.left_param);
        }
        SetOpenEffect(false, CloseUI);
    }

    private void ClickRightButton()
    {
        if (confirm_info.right_handler != null)
        {
            confirm_info.right_handler();
        }
        else if (confirm_info.right_param_handler != null)
        {
            confirm_info.right_param_handler(confirm_info.right_param);
        }
        SetOpenEffect(false, CloseUI);
    }

    /// <summary>
    /// Closes as the cancel button does, without its handler (back key, mask).
    /// </summary>
    public override void Close()
	{
		SetOpenEffect(false, CloseUI);
	}
    
    private void CloseUI()
    {
        // Sends the dialog behind its siblings and resets its position before AdjustAllUI
        // refreshes the UI.
        root.transform.SetAsFirstSibling();
        mono.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        Singleton<UIHandler>.Instance.AdjustAllUI();
        Singleton<MessageManager>.Instance.NotifyConfirmOver();
    }
}
