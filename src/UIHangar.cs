/*
 * Runs the hangar upgrade screen. On start, each attribute row is wired to ClickAddLv and popped
 * in with a staggered tween. Clicking a row's upgrade stores the attribute in current_type and
 * opens a confirm panel with the current value, the next-level value, the cost and a description.
 * Confirm only sends an upgrade request for current_type; the panel closes and the rows refresh
 * only when the HangarAddLv event reports success. The event handler is attached in DoStart and
 * detached in DoClose, which also tweens the world main panels back in.
 */
using UnityEngine;

public class UIHangar : SingletonUI<UIHangar> {
	#region Variables
	// mono
	private UIHangarMono mono;

	/// current lvup type
	private EHangerAttributeType current_type;
	#endregion
	
	#region Properties
	/// <summary>
	/// Fetches the mono on first access, so callers outside the lifecycle can reach it before
	/// DoStart runs.
	/// </summary>
	public UIHangarMono Mono {
		get {
			if (mono == null) {
				mono = this.GetUIMono<UIHangarMono>();
			}
			return mono;
			
		}
	}
	#endregion

	#region Constructor
	public UIHangar() {
		assetName = "UI_Hangar";
		type = EUIType.Hangar;
		IsMain = true;
		appear_type = EUIAppearType.PopRight;
	}
	#endregion

	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UIHangarMono>();

		// Without the mono, Init and the event subscription are skipped, so the screen shows no
		// rows and buttons do nothing.
		if(mono == null) {
			return;
		}

		Init();
		EventRegister(true);
	}

	// 帧更新
	protected override void DoUpdate(int _delta_time) {
	}
	
	// 帧更新后
	protected override void DoLateUpdate() {
		
	}

	// 销毁回调
	protected override void DoClose() {
		EventRegister(false);
		// Brings the world main panels back in as the hangar leaves.
		SingletonUI<UIWorldMain>.Instance.TweenPanels(true);
	}
	#endregion

	#region Event
	/// 事件注册
	private void EventRegister(bool _register) {
		if (_register) {
			// Must be removed in DoClose; otherwise the event keeps calling AddLvResult on a
			// closed screen.
			EventManager.Instance.HangarAddLv += AddLvResult;
		} else {
			EventManager.Instance.HangarAddLv -= AddLvResult;
		}
	}
	#endregion

	#region Initial
	/// 初始化
	private void Init() {
		System.Action callback = () => {
			CheckUIAniCallBack(EN_UIANIWhen.ui_menu_content_show);
		};

		// Each row gets ClickAddLv as its click target, so every row funnels into the one confirm
		// panel.
		for (int i = 0; i < mono.array_attribute.Length; i++) {
			mono.array_attribute[i].Init(ClickAddLv);
			// Only the last item gets the callback, so the content-shown animation hook fires
			// once, when every row is in.
			UIUtility.TweenScrollItem(EUIAppearType.PopUp, mono.array_attribute[i].GetComponent<RectTransform>(), i, 4, 0.4f, 0.25f, 2f, 0.05f, i == mono.array_attribute.Length - 1 ? callback : null);
		}

		// The mask and the cancel button share ClickCancel, so tapping outside the confirm panel
		// only hides it.
		Register(mono.button_close, ClickClose);
		Register(mono.button_cancel, ClickCancel);
		Register(mono.button_confirm, ClickConfirm);
		Register(mono.button_mask, ClickCancel);
	}

	/// 刷新界面
	private void RefreshUI() {
		for(int i = 0; i < mono.array_attribute.Length; i++) {
			mono.array_attribute[i].RefreshUI();
		}
	}
	#endregion

	#region Click
	/// 点击升级按钮
	public void ClickAddLv(EHangerAttributeType _type) {
		current_type = _type;
		SetTwiceConfirmActive(true, _type);
	}

	/// 点击关闭按钮
	public void ClickClose() {
		Close();
	}

	/// 确认
	public void ClickConfirm() {
		// The panel stays open here; it closes in AddLvResult once the result arrives.
		CClientSendMessage.Instance.SendHangarAddLv(current_type);
	}

	/// 取消
	void ClickCancel() {
		SetTwiceConfirmActive(false);
	}
	#endregion

	#region HandleMessage
	/// 升级回复
	void AddLvResult(bool _is_sucess) {
		// On failure nothing changes: the confirm panel stays open with its old values, and the
		// rows are not refreshed.
		if (_is_sucess) {
			SetTwiceConfirmActive(false);
			RefreshUI();

		}
	}
	#endregion

	#region 
	/// 设置二次确认界面
	private void SetTwiceConfirmActive(bool _active, EHangerAttributeType _type = EHangerAttributeType.turret) {
		// The _type default only matters when showing; hide calls pass no type and skip this
		// block.
		if(_active) {
			GameHero _hero = Global.MyPlayer.FightHero;
			float _before_value = _hero.GetAttributeValue(_type);
			// The next-level value comes from the table row for the current level plus one. For
			// example, level 3 reads the row for (type, 4).
			float _after_value = CSVHero_hanger.GetHero_hanger((int)_type, _hero.GetAttributeLv(_type) + 1).value;

			if(_type != EHangerAttributeType.shield) {
				mono.text_before_value.text = _before_value.ToString();
				mono.text_after_value.text = _after_value.ToString();
			} else {
				// The shield is kept in milliseconds and both values are shown in seconds, e.g.
				// 3000 in the table becomes "3s".
				mono.text_before_value.text = string.Format("{0}s", _before_value / 1000.0f);
				mono.text_after_value.text = string.Format("{0}s", _after_value / 1000.0f);
			}
			mono.text_money3.text = _hero.GetAttributeHanger(_type).cost.ToString();
			mono.text_add_lv_introduce.text = _hero.GetAttributeHanger(_type).info;
		}
		// The panel is activated before the open tween so the grow animation is visible. When
		// hiding, deactivation waits for the tween callback so the shrink can finish first.
		if (_active) {
			mono.panel_twice_confirm.SetActive(_active);
		}
		UIUtility.OpenUI(mono.panel_twice_confirm.transform, EUIAppearType.TransformBig, _active, () => {
			if(!_active) {
				mono.panel_twice_confirm.SetActive(_active);
			}
			// Both hooks fire only after the tween ends, so anything waiting on them sees the
			// panel fully open or fully closed.
			CheckUIAniCallBack(_active ? EN_UIANIWhen.ui_menu_upgrade_ask_show : EN_UIANIWhen.ui_menu_upgrade_ask_close);
			// The guide waits for the confirm panel under the second-panel names.
			CheckUIAniCallBack(_active ? EN_UIANIWhen.ui_second_panel_show : EN_UIANIWhen.ui_second_panel_hide);
		});
	}
	#endregion

	/// <summary>
	/// Lets the guide open the confirm panel for a given attribute as if its row had been clicked.
	/// </summary>
	public void GuideHangerAddLv(EHangerAttributeType _type) {
		ClickAddLv(_type);
	}
}
