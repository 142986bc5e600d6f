/*
 * Shows a small item info popup near a given position. Init(item, pos[, offset]) stores the item
 * and where to show it, then places the panel, clamped inside the screen bounds. The placement is
 * applied again when the open animation ends. The detail button opens the item introduction screen
 * for the stored item. The background images are switched by language.
 */
using UnityEngine;

public class UIItemInfo : SingletonUI<UIItemInfo> {
	#region Variables
	/// <summary>
	/// Stays null until an Init(ItemActor, ...) call; ClickDetail does nothing while it is null.
	/// </summary>
	public ItemActor item;

	Vector3 pos;

	Vector3 offset;

	private UIItemInfoMono mono;
	#endregion
	
	#region Constructor
	public UIItemInfo() {
		assetName = "UI_ItemInfo";
		type = EUIType.ItemInfo;
		IsMain = true;
		appear_type = EUIAppearType.None;
		IsNeedMask = false;
	}
	#endregion
	public UIItemInfoMono Mono {
		get {
			if (mono == null) {
				mono = this.GetUIMono<UIItemInfoMono>();
			}
			return mono;
			
		}
	}

	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UIItemInfoMono>();
		
		if(mono == null) {
			return;
		}
		
		Init();
		EventRegister(true);
	}

	protected override void DoPanelAniOver(bool _is_open) {
		if (_is_open) {
			SetPos();
		}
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

	#region Initial
	/// 初始化
	private void Init() {
		SetBgActive();
		// The panel stays hidden until SetPos gives it a position.
		mono.panel_info.gameObject.SetActive(false);
		Register(mono.button_close, ClickClose);
		Register(mono.button_detail, ClickDetail);
	}

	public void Init(ItemActor _item, Vector3 _pos) {
		// The default offset lifts the popup 100 units above the given point.
		Init(_item, _pos, Vector3.up * 100);
	}

	/// 激活状态下的初始化
	public void Init(ItemActor _item, Vector3 _pos, Vector3 _offset) {
		item = _item;
		mono.lib_item.Init(_item);
		pos = _pos;
		offset = _offset;
		SetPos();
	}
	#endregion

	#region Set
	/// 设置位置
	private void SetPos() {
		// The position is set in world space first, then the offset and half the panel height are
		// added in local space, raising the panel so it sits above the point.
		mono.panel_info.gameObject.SetActive(true);
		mono.panel_info.position = pos;
		mono.panel_info.localPosition += offset + Vector3.up * mono.panel_info.sizeDelta.y / 2;
		float _pos_x = mono.panel_info.localPosition.x;
		float _pos_y = mono.panel_info.localPosition.y;
		
		// The bounds are symmetric around the local origin, taken from top_right_pos. For example,
		// with top_right at x=600 and a panel 200 wide, x is clamped to [-500, 500].
		_pos_x = Mathf.Min(_pos_x, mono.top_right_pos.localPosition.x - mono.panel_info.sizeDelta.x / 2);
		_pos_x = Mathf.Max(_pos_x, -mono.top_right_pos.localPosition.x + mono.panel_info.sizeDelta.x / 2);
		_pos_y = Mathf.Min(_pos_y, mono.top_right_pos.localPosition.y - mono.panel_info.sizeDelta.y / 2);
		_pos_y = Mathf.Max(_pos_y, -mono.top_right_pos.localPosition.y + mono.panel_info.sizeDelta.y / 2);

		mono.panel_info.localPosition = new Vector3(_pos_x, _pos_y, 0);
	}
	#endregion
	#region Click
	void ClickClose() {
		Close();
	}

	void ClickDetail() {
		if (item == null) {
			return;
		}
		UIHandler.Instance.CreateUI<UIItemIntrouce, UIItemIntrouceMono>(EUIDepth.MainFront);
		SingletonUI<UIItemIntrouce>.Instance.Init(item);
	}

	private void SetBgActive() {
		// Exactly one of each pair of backgrounds is active: English versions for English, plain
		// versions otherwise.
		bool _is_english = LanguageManager.Instance.Language == ELanguageType.English;
		mono.image_bg.gameObject.SetActive(!_is_english);
		mono.image_bg_english.gameObject.SetActive(_is_english);
		mono.image_introduce_bg.gameObject.SetActive(!_is_english);
		mono.image_introduce_bg_english.gameObject.SetActive(_is_english);
	}
	#endregion
}
