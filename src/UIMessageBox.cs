using UnityEngine;

/// <summary>
/// Shows a message box that stays alive between uses. Start(message) fills the text, refreshes the
/// language images, moves the box to the front, re-adjusts all UI and plays the open effect. The
/// center button runs the message's center_handle and then closes; cancel and Close only close.
/// Every close ends in CloseUI, which resets the box's position and notifies MessageManager.
/// </summary>
public class UIMessageBox : SingletonUI<UIMessageBox> {
	#region Variables
	private UIMessageBoxMono mono;

	/// <summary>
	/// Set by Start; ClickCenterButton reads center_handle from it, so Start must run before any
	/// button click.
	/// </summary>
	private Message message;
	#endregion
	
	#region Constructor
	public UIMessageBox() {
		assetName = "UI_MessageBox";
		type = EUIType.MessageBox;
		appear_type = EUIAppearType.PopDown;
		IsDontDestroy = true;
		IsNeedMask = true;
		IsNoStartOpenUI = true;
		IsNoEndOpenUI = true;
		IsNeedMaskClose = true;
	}
	#endregion

	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = GetUIMono<UIMessageBoxMono>();
		
		if(mono == null) {
			return;
		}

		Register(mono.button_confirm, ClickCenterButton);
		Register(mono.button_cancel, ClickCancel);

		EventRegister(true);
	}
	
	// 帧更新
	protected override void DoUpdate(int _detal_time) {
		
	}
	
	// 帧更新后
	protected override void DoLateUpdate() {
		
	}
	
	// 销毁回调
	protected override void DoClose() {
		EventRegister(false);
	}
	
	/// <summary>
	/// Closes as the cancel button does (back key, mask); the box is kept, as it is marked not to be destroyed.
	/// </summary>
	public override void Close() {
		// The same path as the cancel button.
		SetOpenEffect(false, CloseUI);
	}
	#endregion
	
	#region Event
	/// 事件注册
	private void EventRegister(bool _register) {
		if (_register) {

		} else {

		}
	}
	#endregion

	/// 初始化数据
	public void Start(Message _message) {
		message = _message;
		mono.text_content.text = message.content;
		mono.RefreshLanguage();
		// Moving to the last sibling draws the box above the other UI under the same parent.
		root.transform.SetAsLastSibling();
		UIHandler.Instance.AdjustAllUI();
		SetOpenEffect(true);
	}

	/// 点击上方按钮
	void ClickCenterButton() {
		if (message.center_handle != null) {
			message.center_handle();
		}
		SetOpenEffect(false, CloseUI);
	}

	/// 点击下方按钮
	void ClickCancel() {
		SetOpenEffect(false, CloseUI);
	}

	private void CloseUI() {
		// Puts the box back at its anchored origin, so the next Start begins from a known spot.
		mono.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		MessageManager.Instance.NotifyMessageBoxOver();
	}
}
