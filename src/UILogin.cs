/*
 * Runs the loading screen. Init resets the bar, picks the logo by language, shows the version and
 * starts the Loading coroutine. Loading sets up the managers one per frame, sends login and
 * analytics calls, and can apply an unlock-all cheat. It then tops the bar up to full and switches
 * to the world state, unless the login guide takes over. The bar grows from two places: DoUpdate
 * adds real frame time for roughly the first 0.8 seconds, and the coroutine adds 0.05 per frame at
 * the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILogin : SingletonUI<UILogin> {
	#region Variables
	/// 进度条变量
	float progress = 0.0f;

	/// <summary>
	/// Total frame time already added by DoUpdate; once it passes 0.8 seconds, DoUpdate stops
	/// growing the bar.
	/// </summary>
	float progress_time_add = 0;

	/// <summary>
	/// Stays false until the coroutine's first yield, so the bar sits at zero for the first frame.
	/// </summary>
	bool update_progress = false;

	private UILoginMono mono;
	#endregion
	
	#region Constructor
	public UILogin() {
		assetName = "UI_Login";
		type = EUIType.None;
		IsMain = true;
		IsNeedMask = true;
		IsNoNeedCache = true;
	}
	#endregion
	public UILoginMono Mono {
		get {
			if (mono == null) {
				mono = this.GetUIMono<UILoginMono>();
			}
			return mono;
			
		}
	}

	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = this.GetUIMono<UILoginMono>();
		
		if(mono == null) {
			return;
		}
		
		Init();
		EventRegister(true);
	}

	// 帧更新
	protected override void DoUpdate(int _delta_time) {
		if (update_progress) {
			// The check runs before the add, so the total can pass 0.8 by one frame. For example,
			// at 0.79 with a 0.03 frame, progress reaches about 0.82 and stops there.
			if (progress_time_add <= 0.8f) {
				float _delta_time2 = Time.deltaTime;
				progress_time_add += _delta_time2;
				progress += _delta_time2;
			}
			if (progress > 1.0f) {
				progress = 1.0f;
			}
			mono.image_loading.fillAmount = progress;
			// Truncated, so 0.999 shows as 99%; only the clamp to 1.0 shows 100%.
			mono.text_progress.text = string.Format("{0}%", (int)(progress * 100));
		}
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
		progress = 0;
		mono.image_loading.fillAmount = 0;
		mono.image_loading_bg.gameObject.SetActive(false);
		SetLogoByLanguage();

		mono.text_version.text = "version: " + SettingManager.Instance.GameVersion;
		Global.StartCoroutine(Loading());
	}

	/// 加载过程(协程)
	IEnumerator Loading() {
		// Initial Yield =========
		yield return null;
		// The bar and its background appear together, one frame after Init.
		update_progress = true;
		mono.image_loading_bg.gameObject.SetActive(true);

		// Each init step is followed by a one-frame yield, so the bar keeps redrawing between
		// them.
		yield return null;

		// TableManager Load File && Init =========
		TableManager.Instance.Init();
		yield return null;

		// Platform_SDK Init =========
		LorbeVik.Platform.Instance.Init();
		yield return null;

		// MessageManager Init =========
		MessageManager.Instance.Init();
		yield return null;

		// InputManager Init ===========
		InputManager.Instance.Init();
		yield return null;

		// AudioManager Init ===========
		AudioManager.Instance.Init();
		yield return null;

		// ClientSendMessage Init ========
		CClientSendMessage.Instance.SendLogin();
		yield return null;

		StoryManager.Instance.Init();
		yield return null;

		// SDK Init情报统计 ========
		LorbeVik.Platform.Instance.Agent.SendLogin();
		LorbeVik.Platform.Instance.Agent.SendLoginGood();
		LorbeVik.Platform.Instance.Agent.SendGameInfo();

		// 设置订阅通知
		Local.ServerPlayerManager.Instance.HandleSetPushTags();

		// 解锁关卡
		if (GuideManager.Instance.IsNeedGuide && SettingManager.Instance.UnlockAll) {
			StoryManager.Instance.JumpAllStory();
			GuideManager.Instance.JumpAllGuide();
			Local.ServerLevelManager.Instance.CheatAllLevel(ELevelType.Normal);
			Local.ServerLevelManager.Instance.CheatAllLevel(ELevelType.Elite);
			Local.ServerLevelManager.Instance.CheatAllLevel(ELevelType.Purgatory);
			Local.ServerPlayerManager.Instance.HandleAddExp(50000);
			Local.ServerPlayerManager.Instance.HandleChangeMoney1(50000);
		}

		// Other Init ===========
		while (progress < 1.0f) {
			progress += 0.05f;
			yield return null;
		}

		yield return new WaitForSeconds(0.15f);
		// If the login guide check returns true, no state change happens here.
		if(!GuideManager.Instance.CheckGuide(EGuideCheckWhen.Login)) {
			LorbeVik.StateTransform.Instance.TransformState(LorbeVik.StateManager.StateDefine.STATE_WORLD);
		}
	}

	/// 设置不同语言下的Logo界面
	private void SetLogoByLanguage() {
		if(LanguageManager.Instance.Language == ELanguageType.English) {
			mono.image_logo.gameObject.SetActive(false);
			mono.image_logo_english.gameObject.SetActive(true);
		} else {
			mono.image_logo.gameObject.SetActive(true);
			mono.image_logo_english.gameObject.SetActive(false);
		}
	}
	#endregion
}
