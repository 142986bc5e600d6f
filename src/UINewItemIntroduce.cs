/*
 * Shows newly unlocked items one after another. Init plays an unlock sound and shows the item
 * returned by NewItemIntroDataManager.GetNeedIntroItem. Confirm calls Close, which shows the next
 * returned item if there is one, and otherwise unsubscribes, closes and clears the singleton
 * reference. A gamepad agent is built over every child button so the screen can be driven by
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UINewItemIntroduce : SingletonUI<UINewItemIntroduce> {
	#region Variables
	UIGamepadAgent gamepad_Agent;

	private UINewItemIntroduceMono mono;
	#endregion
	
	#region Properties
	public UINewItemIntroduceMono Mono {
		get {
			// Not lazy: this stays null until DoStart has run.
			return mono;
		}
	}
	#endregion

	#region Constructor
	/// 构造函数
	public UINewItemIntroduce() {
		assetName = "UI_NewItemIntroduce";
		type = EUIType.NewItemIntroduce;
		appear_type = EUIAppearType.TransformBig;
		IsNeedMask = true;
	}
	#endregion
	
	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UINewItemIntroduceMono>();
		
		if(mono == null) {
			return;
		}

		Init();
		Register(mono.button_confirm, ClickConfirm);

		// Lets the gamepad agent navigate every button under the screen, including inactive ones.
		List<Button> _list = new List<Button>(mono.GetComponentsInChildren<Button>());
		gamepad_Agent = new UIGamepadAgent(this, _list);
		gamepad_Agent.Init();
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

	public override void Close() {
		ItemActor _item = NewItemIntroDataManager.Instance.GetNeedIntroItem();
		if(_item != null) {
			Debug.Log(_item.ItemData.Name);
			// The screen stays open and only its item changes; the unlock sound is not played
			// again.
			Init(_item);
		} else {
			// DoClose is called first so the gamepad events are detached before closing.
			DoClose();
			base.Close();
			ms_instance = null;
		}
	}
	#endregion
	
	#region Event
	/// 事件注册
	private void EventRegister(bool _register) {
		// The agent must already exist; DoStart creates it before the first call.
		gamepad_Agent.EventRegister(_register);
		if (_register) {

		} else {

		}
	}
	#endregion

	#region Initial
	/// 初始化
	public void Init() {
		SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.LevelUnlockItem, 1.0f);
		ItemActor _item = NewItemIntroDataManager.Instance.GetNeedIntroItem();
		if(_item != null) {
			Init(_item);
		}
	}

	/// 激活状态下的初始化
	public void Init(ItemActor _item) {
		mono.lib_item.Init(_item);
	}

	public void ClickConfirm() {
		Close();
	}

	#endregion
}
