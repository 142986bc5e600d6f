using UnityEngine;
using UnityEngine.UI;
using LorbeVik;

/// <summary>
/// Animates a newly unlocked menu button. Init(btn, action, action2) copies the real button's icons
/// and word image onto a display button, waits 1 second, then moves the panel over 1 second from
/// its start position to btn.target_pos. The first move update hides the title and runs action2.
/// When the move ends, the panel is put back, the real button is activated and action runs.
/// </summary>
public class UINewOptionUnlock : SingletonUI<UINewOptionUnlock> {
	#region Variables
	private System.Action action = null;

	private System.Action<Button> action_btn = null;

	private UINewOptionUnlockMono mono;
	#endregion
	
	#region Properties
	public UINewOptionUnlockMono Mono {
		get {
			if (mono == null) {
				mono = this.GetUIMono<UINewOptionUnlockMono>();
			}
			return mono;
			
		}
	}
	#endregion

	#region Constructor
	/// 构造函数
	public UINewOptionUnlock() {
		assetName = "UI_NewOptionUnlock";
		type = EUIType.NewOptionUnlock;
		IsMain = true;
		IsNeedMask = true;
	}
	#endregion
	
	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UINewOptionUnlockMono>();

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
		// Hidden until an Init call with a button shows it.
		mono.panel_unlock_option.SetActive(false);
	}

	public void Init(ButtonUnlockAni _btn, System.Action _action, System.Action _action2) {
		mono.panel_unlock_option.SetActive(true);
		mono.obj_title.SetActive(true);
		// These children must exist under the display button and the source must have image_icon,
		// or Find returns null and GetComponent throws; image_icon02 is optional on the source
		// only.
		Image _img_icon_dst = mono.button_unlock.transform.Find("image_icon").GetComponent<Image>();
		Image _img_icon2_dst = mono.button_unlock.transform.Find("image_icon02").GetComponent<Image>();

		Image _img_icon_src = _btn.transform.Find("image_icon").GetComponent<Image>();

		// 设置图标相关的
		_img_icon_dst.sprite = _img_icon_src.sprite;
		// The icon position is copied as well, so the display matches the source button's layout.
		_img_icon_dst.rectTransform.localPosition = _img_icon_src.rectTransform.localPosition;

			_img_icon_dst.SetNativeSize();

		Transform _tran_icon2 = _btn.transform.Find("image_icon02");
		if (_tran_icon2 != null) {
			Image _img_icon2_src = _tran_icon2.GetComponent<Image>();
			_img_icon2_dst.sprite = _img_icon2_src.sprite;
			_img_icon2_dst.rectTransform.localPosition = _img_icon2_src.rectTransform.localPosition;
				_img_icon2_dst.SetNativeSize();

			if(!_img_icon2_dst.gameObject.activeSelf) {
				_img_icon2_dst.gameObject.SetActive(true);
			}
		} else {
			// A second icon left over from an earlier unlock is hidden when the new source has
			// none.
			if (_img_icon2_dst.gameObject.activeSelf) {
				_img_icon2_dst.gameObject.SetActive(false);
			}
		}
			
		// 设置文字相关的
		Image _img_word_dst = mono.button_unlock.transform.Find("image_word").GetComponent<Image>();
		Image _img_word_src = _btn.transform.Find("image_word").GetComponent<Image>();
		
		_img_word_dst.sprite = _img_word_src.sprite;
		_img_word_dst.SetNativeSize();
			
		// Saved before the tween so the panel can be moved back when it ends.
		Vector3 _start_pos = mono.panel_unlock_option.transform.position;
		Singleton<TweenManager>.Instance.CreateValueTweener(mono.panel_unlock_option.transform, 0f, 1f, 1.0f, (x) => {
			// The title is active only until the first update, so action2 runs exactly once per
			// call.
			if(mono.obj_title.activeSelf) {
				mono.obj_title.SetActive(false);
				if (_action2 != null)
					_action2();
			}
			// For example, x=0.5 puts the panel halfway from its start to target_pos.
			mono.panel_unlock_option.transform.position = _start_pos + x * (_btn.target_pos - _start_pos);
		}).SetStartDelayTime(1.0f).SetOverCallBack(()=> {
			// Moving the panel back to its start leaves it ready for the next unlock.
			mono.panel_unlock_option.transform.position = _start_pos;
			// The real button appears only after the copy has reached its spot.
			_btn.transform.gameObject.SetActive(true);
			if(_action != null) {
				_action();
			}
		}).SetOverDelayTime(0.1f).Open();
	}
	#endregion
}
