/*
 * Shows the splash screen. Init sets up the save manager and then switches to the login state
 * after half a second; the screen has no per-frame work.
 */
using UnityEngine;

public class UILogo : SingletonUI<UILogo> {
	#region Variables
	private UILogoMono mono;
	#endregion
	
	#region Constructor
	public UILogo() {
		assetName = "UI_Logo";
		type = EUIType.None;
		IsMain = true;
		IsNeedMask = true;
		IsNoNeedCache = true;
	}
	#endregion
	public UILogoMono Mono {
		get {
			if (mono == null) {
				mono = this.GetUIMono<UILogoMono>();
			}
			return mono;
			
		}
	}

	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UILogoMono>();
		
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
		SaveManager.Instance.Init();
		// The save manager is set up before the delayed switch to the login state.
		Global.DelayToDo(0.5f, () => {LorbeVik.StateTransform.Instance.TransformState(LorbeVik.StateManager.StateDefine.STATE_LOGIN);});
	}
	#endregion
}
