/*
 * Shows a monster introduction during battle. DoStart pauses the battle. Init(monster, transform)
 * fills the texts and icon, hides the intro panel, binds the background to ClickClose and starts
 * WaitTimeClose. The coroutine runs three steps on real time: a 0.2-second camera pan to the
 * monster, 4 seconds with the intro shown, and a 0.2-second pan back. It then runs the action
 * once, restores camera follow, unpauses, tells the guide the intro is over and closes. Tapping
 * during the middle step jumps straight to the pan back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMonsterIntroduce : SingletonUI<UIMonsterIntroduce> {
	#region Variables
	private UIMonsterIntroduceMono mono;

	private System.Action action;

	/// <summary>
	/// Shared by the coroutine and ClickClose, which can move it forward from 1 to 2.
	/// </summary>
	private int cur_step = 0;

	/// <summary>
	/// Uses realtimeSinceStartup, which Time.timeScale does not affect.
	/// </summary>
	private float step_startTime;

	private Transform tr_monster;
	#endregion
	
	#region Constructor
	public UIMonsterIntroduce() {
		assetName = "UI_MonsterIntroduce";
		type = EUIType.MonsterIntroduce;
	}
	#endregion
	
	#region Main
	// 初始化，找组件
	protected override void DoStart() {
		mono = GetUIMono<UIMonsterIntroduceMono>();
		
		if(mono == null) {
			return;
		}

		Init();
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
		Global.CurBattle.PauseGame(true);
	}

	/// 激活状态下的初始化
	public void Init(CSVMonster_manual _monster, Transform _tran) {
		mono.text_barrage.text = _monster.word_barrage;
		mono.text_trait.text = _monster.word_trait;
		mono.image_moster_icon.sprite = ResourceManager.Instance.LoadSprite(EAtlasType.BattleCommon, _monster.icon_name);
		mono.image_moster_icon.SetNativeSize();
		mono.panel_introduce.SetActive(false);
		tr_monster = _tran;
		Register(mono.button_bg, ClickClose);
		mono.StartCoroutine(WaitTimeClose(_monster));
	}

	public void AddAction(System.Action _action) {
		// Replaces any earlier action; it runs once when the sequence ends and is then cleared.
		action = _action;
	}

	/// 镜头移向怪物并显示介绍，然后移回并关闭
	IEnumerator WaitTimeClose(CSVMonster_manual _monster) {
		cur_step = 0;
		step_startTime = Time.realtimeSinceStartup;
		// Camera follow is stopped so the pan can move the camera directly; OpenFollow restores it
		// at the end.
		Global.CurBattle.Scene.CamearController.StopFollow();

		// Durations in seconds for steps 0, 1 and 2.
		float[] _arr_space = new float[3] {0.2f, 4.0f, 0.2f};
		Transform _tr_camera = Global.MainCamera.transform;
		Vector3 _camera_startPos = _tr_camera.position;
		Vector3 _camera_targetPos = tr_monster.position;
		// The target is clamped into the camera's allowed area and keeps the camera's z, so the
		// pan never leaves the playable view.
		_camera_targetPos.x = Mathf.Clamp(_camera_targetPos.x, Global.Camera_MoveLimitRect.xMin, Global.Camera_MoveLimitRect.xMax);
		_camera_targetPos.y = Mathf.Clamp(_camera_targetPos.y, Global.Camera_MoveLimitRect.yMin, Global.Camera_MoveLimitRect.yMax);
		_camera_targetPos.z = _camera_startPos.z;
		while(cur_step < 3) {
			// The circle marker tracks the monster on the UI camera every frame, including during
			// the pans.
			Vector3 _pos = GameTool.CameraOnePosToCameraTwoPos(Global.MainCamera, UIHandler.Instance.UICamera_MainFront, tr_monster.position);
			mono.panel_little_circle.transform.position = new Vector3(_pos.x, _pos.y, mono.panel_little_circle.transform.position.z);
			// For example, 0.1 seconds into step 0 gives 0.5, so the camera sits halfway to the
			// target.
			float _pross = Mathf.Clamp01((Time.realtimeSinceStartup - step_startTime) / _arr_space[cur_step]);
			switch(cur_step) {
			case 0:
				// Step 1 moves nothing; it only waits out its 4 seconds or a skip.
				_tr_camera.position = _camera_startPos + (_camera_targetPos - _camera_startPos) * _pross;
				break;
			case 2:
				_tr_camera.position = _camera_targetPos + (_camera_startPos - _camera_targetPos) * _pross;
				break;
			}

			if(_pross >= 1) {
				step_startTime = Time.realtimeSinceStartup;
				cur_step++;
				// The intro panel appears only once the pan in has finished.
				if(cur_step == 1) {
					mono.panel_introduce.SetActive(true);
				}
			}
			yield return new WaitForEndOfFrame();
		}

		if(action != null) {
			action();
			action = null;
		}

		Global.CurBattle.Scene.CamearController.OpenFollow();
		Global.CurBattle.PauseGame(false);
		GuideManager.Instance.CheckGuide(EGuideCheckWhen.Battle_MonsterIntroduceOver, CSVMonster.GetMonster(_monster.monster_id, 0));
		Close();
	}

	/// 点击跳过
	public void ClickClose() {
		// Taps during either pan are ignored; only the waiting step can be skipped, and the pan
		// back restarts its timer from now.
		if(cur_step == 1) {
			cur_step = 2;
			step_startTime = Time.realtimeSinceStartup;
		}
	}
	#endregion
}
