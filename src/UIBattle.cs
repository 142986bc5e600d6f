/*
 * Runs the in-battle HUD. DoStart reads the player, battle and hero from globals, fills in the
 * level labels, binds the buttons and a touch pad, and subscribes to battle events. DoUpdate then
 * refreshes the timer, the boss bar, the pause button and, while it is shown, the aiming arrow
 * each frame. Battle code pushes new values in through public methods such as UpdatePlayerInfo,
 * UpdateEnergy and UpdateRotateButton, which ease fill bars toward their targets. Level intros and
 * results play through FlyPanel's two-stage slide before the follow-up screen opens. DoStart must
 * run before DoUpdate and DoClose, since it creates the gamepad agent and the touch trigger they
 * use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// States for the rotate button. SetRotateButtonState grays the image only for Disable, and shows
/// the touch pad and the "on" sprite only for Rotating.
/// </summary>
public enum ERotateWeaponState
{
	Disable,
	Enable,
	Rotating,
	Cooling
}

public class UIBattle : SingletonUI<UIBattle>
{
	public UIBattle() { assetName = "UI_Battle"; type = EUIType.Battle; IsMain = true; }
	private Player player;
	private BaseBattle battle;
	private BattleHero battle_hero;
	/// <summary>
	/// Only SetRotateButtonState changes this value; RotateState exposes it read-only.
	/// </summary>
	private ERotateWeaponState rotate_state = ERotateWeaponState.Disable;
	public  ERotateWeaponState RotateState{ get{ return rotate_state; } }
	private UIGamepadAgentBattle gamepad_Agent;

	/// <summary>
	/// Kept so that UpdateBlood can kill an easing that is still running before it starts a new
	/// one.
	/// </summary>
	private LorbeVik.ValueTweener blood_tweener;
	private UIPointEventTrigger point_trigger;
	/// <summary>
	/// Receives a world-space aim point from the touch pad, the guide or the gamepad. With no
	/// subscriber, the input is dropped.
	/// </summary>
	public Action<Vector2> touch_pad_click;

	private UIBattleMono mono;
	/// <summary>
	/// Fetched lazily, so callers that arrive before DoStart still get the mono.
	/// </summary>
	public UIBattleMono Mono{
		get{ 
			if(this.mono == null)
				this.mono = this.GetUIMono<UIBattleMono>();
			return mono; 
		}
	}

	protected override void DoStart ()
	{
		mono = this.GetUIMono<UIBattleMono>();
		// Without a mono, this returns before Init and before any button, agent or event is set
		// up.
		if(this.mono == null)
			return;
		
		// Init has to come before EventRegister, because Init creates point_trigger and
		// EventRegister subscribes to it.
		Init();
		mono.button_defense.onPointerDown += ClickDefense;
		Register(mono.button_pause,	ClickPause);
		Register(mono.button_rotate,ClickRotate);
		// The agent is built with this HUD and initialized before EventRegister hooks its events.
		gamepad_Agent = new UIGamepadAgentBattle(this);
		gamepad_Agent.Init();
		EventRegister(true);
	}
	protected override void DoUpdate (int _delta_time)
	{
		UpdateTime();
		UpdateMonsterBlood();
		UpdataPauseButton();
		// The arrow follows the gun only while its panel is active. SetWeaponRotate turns the
		// panel on and ShowWeaponRotatePanel turns it off.
		if(mono.panel_arrow!=null && mono.panel_arrow.activeInHierarchy)
		{
			UpdateWeaponRotate();
		}
		gamepad_Agent.DoUpdate(_delta_time);
	}

	protected override void DoLateUpdate ()
	{
	}

	protected override void DoClose ()
	{
		EventRegister(false);
	}

	/// <summary>
	/// Each += has a matching -= in the false branch. Calling this with true twice would attach
	/// every handler twice.
	/// </summary>
	private void EventRegister(bool _register)
	{
		gamepad_Agent.EventRegister(_register);
		
		if(_register)
		{
			Singleton<BattleEventManager>.Instance.BattleResult 			+= BattleResult;
			Singleton<BattleEventManager>.Instance.BattlePhaseResult		+= BattlePhaseResult;
			Singleton<BattleEventManager>.Instance.RefreshBattlePlayerInfo	+= UpdatePlayerInfo;
			Singleton<EventManager>.       Instance.RefreshJumpGuide+=RefreshJumpGuide;

			this.point_trigger.onClick+=ClickRotateWeapon;
		}
		else 
		{
			Singleton<BattleEventManager>.Instance.BattleResult   			-= BattleResult;
			Singleton<BattleEventManager>.Instance.BattlePhaseResult		-= BattlePhaseResult;
			Singleton<BattleEventManager>.Instance.RefreshBattlePlayerInfo	-= UpdatePlayerInfo;
			Singleton<EventManager>.       Instance.RefreshJumpGuide-=RefreshJumpGuide;

			this.point_trigger.onClick-=ClickRotateWeapon;
		}
	}
		
	private void Init()
	{
		// Cached for later use. ResetBattleHero replaces battle_hero when the battle's SelfActor
		// changes.
		this.player  = 		Global.MyPlayer;
		this.battle  = 		Global.CurBattle;
		this.battle_hero = 	battle.SelfActor;

		// Endless levels show a fixed label and the stored record score. Other levels show the
		// level ID and hide the timer.
		if(Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless)
		{
			mono.text_level.text = "EndLess";
			mono.panel_endless_group.SetActive(true);
			mono.text_endless_record_score.text = player.EndLessScoreRecord.ToString();
		}
		else
		{
			Level level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
			mono.text_level.text = level.LevelID.ToString();
			mono.panel_endless_group.SetActive(false);
			mono.text_timer.gameObject.SetActive(false); //默认关卡没有时间，排行榜需要的详情中才有

		}
		UpdatePlayerInfo();
		mono.panel_warning.gameObject.SetActive(false);
		mono.panel_boss.SetActive(false);

		//能量条
		mono.image_defense.fillAmount = 0f;
		mono.image_rotate_energy.fillAmount = 0f;

		// The rotate and defense buttons stay hidden while their guides are included.
		// RefreshJumpGuide applies the same check again later.
		mono.button_rotate.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsIncludeGuide(EGuideType.BattleRotateWeapon));
		mono.button_defense.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsIncludeGuide(EGuideType.Sheild));

		mono.panel_debug.SetActive(false);

		//点区域旋转武器
		this.point_trigger = Utility.AddComponent<UIPointEventTrigger>(mono.touch_pad);
	}

	public void ShowHurtEffect()
	{
		mono.image_hurt_effect.gameObject.SetActive(true);
		//数值动画
		Color _color = Color.white;
		// Over 0.3 s, alpha runs from 1 to 0. For example, x = 0.25 gives alpha 0.75. Every call
		// creates its own tweener, so overlapping hits all write the same color.
		LorbeVik.ValueTweener c_tweener = Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(mono.image_hurt_effect.transform, 0.3f,
		                                                                                           (x) => 
		    {
		        _color.a = 1 - x;
		        mono.image_hurt_effect.color = _color;
		        return;
		    });
		c_tweener.SetOverCallBack(() =>
		    {
				mono.image_hurt_effect.gameObject.SetActive(false);
		        return;
		    });
		c_tweener.Open();
	}

	/// <summary>
	/// Called once from Init and again each time RefreshBattlePlayerInfo is raised. It reads HP,
	/// gold and score fresh on each call.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		float _blood 		= battle_hero.HP;
		float _max_blood 	= battle_hero.HPMax;
		UpdateBlood(_blood, _max_blood);

		int money3 = battle.Gold;
		UpdateMoney3(money3);

		int _score=battle.Score;
		UpdateScore(_score);

		UpdataGetItem(battle.ItemBox);
	}

	public void ResetBattleHero()
	{
		this.battle_hero = Global.CurBattle.SelfActor;
	}

	private void UpdateDebug()
	{
		mono.text_bullet_count.text = "子弹数量 : " + Singleton<FlyEmitterManager>.Instance.BulletCount;
		mono.text_monster_count.text = "角色数量 : " + Global.CurBattle.GetActorsNumber();
	}

	private void UpdateTime()
	{
		// UIViewTime is in milliseconds. For example, 125400 becomes 125 s, which prints as
		// "02:05".
		int time = battle.UIViewTime / 1000;
		mono.text_timer.text = string.Format("{0:D2}:{1:D2}", time/60, time%60);
	}

	private void UpdateMoney3(int money3)
	{
		mono.text_money3.text = money3.ToString();
	}

	private void UpdataGetItem(int _count)
	{
	}

	private void UpdateScore(int _score)
	{
		mono.text_score.text = _score.ToString();


		// Only the label is raised when the score passes the stored record;
		// player.EndLessScoreRecord itself is not changed here.
		if(Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless
		   && _score > player.EndLessScoreRecord)
		{
			mono.text_endless_record_score.text = _score.ToString();
		}
	}

	/// <summary>
	/// Grays the pause button outside the Update step and restores it inside. The material checks
	/// skip SetButtonActive once the button already shows the gray material (disabled) or no
	/// material (enabled).
	/// </summary>
	private void UpdataPauseButton()
	{
		if(Global.CurBattle.Step != EBattleStep.Update)
		{
			if(mono.button_pause.GetComponent<Image>().material != Singleton<UITool>.Instance.GrayMaterial){
				Singleton<UITool>.Instance.SetButtonActive(mono.button_pause, false, EAudioClip.ButtonClick);
			}
		}
		else
		{
			if(mono.button_pause.GetComponent<Image>().material != null){
				Singleton<UITool>.Instance.SetButtonActive(mono.button_pause, true, EAudioClip.OpenChild);
			}
		}
	}



	public void ShowComboTips()
	{
	}

	public void UpdateCombo(int _combo, float _progress)
	{

	}

	public void ShowCombo(bool _show)
	{

	}

	public void ShowWeaponRotatePanel(bool _show)
	{
		// Showing the panel pauses the battle. Hiding it runs the 3-2-1-GO countdown, and that
		// countdown is what resumes play.
		if(_show){
			Global.CurBattle.PauseGame(_show);
		}
		else{
			ReturnToGame();
		}
		mono.panel_rotate.SetActive(_show);
		// With no hero, the panel toggle still happens but the arrow is not placed.
		if(Global.CurBattle.SelfActor == null){return;}
		Vector3 _auto_gun_position = Global.CurBattle.SelfActor.TransformAgent.position;
		mono.image_rotate_mark.gameObject.SetActive(_show);

		mono.panel_arrow.SetActive(false);
		// Projects the hero's world position through the main camera into the UI camera's space,
		// so the arrow sits over the gun. It stays hidden until SetWeaponRotate.
		mono.panel_arrow.transform.position  = GameTool.CameraOnePosToCameraTwoPos(Global.MainCamera,
		                                                                    Singleton<UIHandler>.Instance.UICamera_MainFront, _auto_gun_position);
	}

	private void UpdateWeaponRotate()
	{
		Transform _transform = mono.panel_arrow.transform;
		// The arrow takes the gun's rotation composed with the default right-facing emitter
		// rotation, and the mark copies it.
		_transform.rotation = battle_hero.GoAutoGun.transform.rotation * EmitterTool.DefaultEmitterRotate(EEmitterDir.Right);
		mono.image_rotate_mark.transform.rotation = _transform.rotation;
		//引导用
		if(is_guide_rotate)
		{
			int _angle_z = (int)_transform.rotation.eulerAngles.z;
			// The int cast truncates, and the modulo keeps the angle in 0..359. For example, 359.7
			// becomes 359.
			_angle_z = (_angle_z + 360) % 360;
			// The range is inclusive. With min 30 and max 60, z = 45 fires the guide action once,
			// clears the flag, forces the hero's weapon rotation and moves the arrow and mark
			// under panel_rotate.
			if(_angle_z >= guide_rotate_min_angle && _angle_z <= guide_rotate_max_angle)
			{
				if(guide_action!=null)
				{
					guide_action();
				}
				is_guide_rotate = false;
				battle_hero.ForceRotateWeapon(_transform.rotation);
				mono.panel_arrow.transform.SetParent(mono.panel_rotate.transform);
				mono.image_rotate_mark.transform.SetParent(mono.panel_rotate.transform);
			}
		}
	}

	public void SetWeaponRotate(Quaternion _rotation)
	{
		// Activating the arrow panel is what makes DoUpdate start syncing it to the gun.
		mono.panel_arrow.SetActive(true);
	}

	public void UpdateRotateButton(int _delta_time, int _remainTime, int _cdTime)
	{
		float img_fillmount = mono.image_rotate_energy.fillAmount;
		// This is the target fill. The bar moves toward it at 2.0 per second of _delta_time, which
		// is given in ms. For example, fill 0.5, target 0.8 and 100 ms give 0.7.
		float remian = _remainTime*1f/_cdTime;
		// Mathf.Sign(0) is 1, so an equal target takes the rising branch, which clamps at the
		// target. The falling branch is clamped only to 0..1.
		if(Mathf.Sign(remian-img_fillmount)>=0f){
			mono.image_rotate_energy.fillAmount = Mathf.Clamp(img_fillmount + _delta_time*2*1f/1000, 0, remian);
		}
		else{
			mono.image_rotate_energy.fillAmount = Mathf.Clamp01(img_fillmount - _delta_time*2*1f/1000);
		}
		// The button effect spawns once when the cooldown is fully charged. Clearing the flag
		// below allows it to spawn again on the next full charge.
		if(_remainTime == _cdTime && !_init_rotate_effect)
		{
			InitButtonEffect(mono.button_rotate.transform, EUIEffect.UI_Rotate_Effect);
			_init_rotate_effect = true;
		}

		if(_remainTime != _cdTime && _init_rotate_effect)
		{
			_init_rotate_effect = false;
		}

		// An exact comparison with 1. The clamps above can reach exactly 1 when the target is 1.
		bool is_ready = mono.image_rotate_energy.fillAmount==1f;

		// The comparison avoids calling SetActive when the state has not changed.
		if(mono.obj_rotate_effect.gameObject.activeSelf != is_ready){
			mono.obj_rotate_effect.gameObject.SetActive(is_ready);
		}
	}

	public void SetRotateButtonState(ERotateWeaponState _state)
	{
		rotate_state = _state;
		// Only Rotating uses a different sprite; the other three states share the normal button
		// sprite.
		mono.image_rotate.material = 	_state == ERotateWeaponState.Disable 		? Singleton<UITool>.Instance.GrayMaterial : null;
		mono.touch_pad.SetActive(		_state == ERotateWeaponState.Rotating 		? true : false);
		switch(_state)
		{
		case ERotateWeaponState.Disable:
			mono.image_rotate.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_rotate_btn");
			break;
		case ERotateWeaponState.Enable:
			mono.image_rotate.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_rotate_btn");
			break;
		case ERotateWeaponState.Rotating:
			mono.image_rotate.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_on_rotate_btn");
			break;
		case ERotateWeaponState.Cooling:
			mono.image_rotate.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_rotate_btn");
			break;
		}
	}


	private void UpdateBlood(float _blood, float _max_blood)
	{
		// The highlight bar jumps to the new ratio right away, while image_blood eases toward it.
		mono.image_blood_hl.fillAmount 	= 	_blood/_max_blood;
		float old_value = 					mono.image_blood.fillAmount;
		float blood_value = 				mono.image_blood_hl.fillAmount;

		if(blood_tweener!= null)
		{
			blood_tweener.Kill();
		}
		// Eases from the old fill to the new one over 0.3 s, ignoring time scale. For example,
		// going from 0.8 to 0.5, x = 0.5 gives 0.65. When it ends, the fill snaps to the
		// highlight's exact value.
		blood_tweener = Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(this.mono.transform, 0.3f, (x) => 
			{
				mono.image_blood.fillAmount = old_value + x * (blood_value - old_value);
			})
			.SetIgnoreTimeScale(true)
			.SetStartDelayTime(0f)
			.SetOverCallBack	(()=>
				{
					mono.image_blood.fillAmount = mono.image_blood_hl.fillAmount;
				});
		blood_tweener.Open();
		

		float _rate = _blood/_max_blood;
		if(mono.image_tutorial_invincible==null){
			return;
		}
		GameObject _show_obj = mono.image_tutorial_invincible.gameObject;
		// On guide-protected levels, the invincibility hint appears at 20% HP or below and hides
		// above that.
		if(Singleton<GuideManager>.Instance.IsCurGuideProtectLevel())
		{
			bool _need_show = _rate<=0.2f;
			if(_need_show!= _show_obj.activeSelf){
				_show_obj.SetActive(_need_show);
			}
		}
	}

	/// <summary>
	/// Uses the same easing as UpdateRotateButton, but the target here is energy over max. Nothing
	/// is done while the battle has no hero.
	/// </summary>
	public void UpdateEnergy(int _delta_time, int _energy, int _max_energy)
	{
		BattleHero _hero = Global.CurBattle.SelfActor;
		if(_hero == null)
		{
			return;
		}

		float img_fillmount = mono.image_defense.fillAmount;
		float _target 		= _energy*1f/_max_energy;
		if(Mathf.Sign(_target-img_fillmount)>=0f){
			mono.image_defense.fillAmount = Mathf.Clamp(img_fillmount + _delta_time*2*1f/1000, 0, _target);
		}
		else{
			mono.image_defense.fillAmount = Mathf.Clamp01(img_fillmount - _delta_time*2*1f/1000);
		}

		bool is_ready = mono.image_defense.fillAmount==1f;

		//按钮特效
		if(is_ready && !_is_init_energy)
		{
			InitButtonEffect(mono.button_defense.transform, EUIEffect.Ui_Defense_Effect);
			_is_init_energy = true;
		}

		if(!is_ready && _is_init_energy)
		{
			_is_init_energy = false;
		}

		if(mono.obj_defense_effect.gameObject.activeSelf != is_ready){
			mono.obj_defense_effect.gameObject.SetActive(is_ready);
		}
	}


	private bool _init_rotate_effect = false;
	private int _last_time_energy;
	private bool _is_init_energy = false;
	private void InitButtonEffect(Transform _parent, EUIEffect _ui_effect)
	{
		// Instantiates the effect under the button and resets its local scale and position, so it
		// centers on the button.
		GameObject effect = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate((int)_ui_effect);
		effect.transform.SetParent(_parent);
		effect.transform.localScale = Vector3.one;
		effect.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Limits the intro fly to one play per HUD instance. Later ShowLevel calls run the callback
	/// right away.
	/// </summary>
	private bool is_fly_one = false;
	public void ShowLevel(Action _action = null)
	{
		if(is_fly_one)
		{
			//新手期只飞一次
			if(_action!=null){_action();}
			return;
		}
		//某些关卡不需要飞行界面
		Level _level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
		if(_level!=null)
		{
			// Special levels skip the fly and leave is_fly_one unset, so a later non-special level
			// still gets its intro.
			if(Singleton<LevelDataManager>.Instance.IsSpecialLevel(_level.LevelID)){
				if(_action!=null){_action();}
				return;
			}
		}

		is_fly_one = true;
		FlyPanel(true, _action);
	}

	public void PopBuyLiftView(Action _buySuccess_action, Action _over_action)
	{
		// Opens the buy-life screen in front and passes both callbacks through for it to invoke.
		UIBuyLife _ui_life = Singleton<UIHandler>.Instance.CreateUI<UIBuyLife, UIBuyLifeMono>(EUIDepth.MainFront);
		_ui_life.buySuccess_callBack = _buySuccess_action;
		_ui_life.over_callBack 		 = _over_action;
	}

	private void BattleResult(bool _is_win)
	{
		// Endless mode ignores _is_win. It flies the result panel and then opens the endless
		// result screen, whose mask button closes it.
		if(Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless)
		{
			FlyPanel( false,()=>
			          {
						UIBattleEndlessResult _ui_result = Singleton<UIHandler>.Instance.CreateUI<UIBattleEndlessResult, UIBattleEndlessResultMono>(EUIDepth.MainFront);
				    	_ui_result.SetUIAniCallBack(new UIAniEventCallBack(EN_UIANIWhen.ui_menu_content_show, true, ()=>
				        {
							GameObject mask = _ui_result.GetMaskObj();
				            Button bt_mask = mask.GetComponent<Button>();
				            if(bt_mask != null)
				            {
				                bt_mask.onClick.AddListener(_ui_result.Close);
				            }
				        }));
						SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.BattleWin);
			         });
		}
		else
		{
			if(_is_win)
			{
				// The sprite is set before the fly starts, so the result panel already shows win
				// or defeat while it slides.
				mono.image_result.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_checkpoint");
			}
			else
			{
				mono.image_result.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, "spr_battle_defeat");
			}
			mono.image_result.SetNativeSize();
			FlyPanel( false, ()=>
			{
				if(_is_win)
				{
					UIBattleWin _ui_win = Singleton<UIHandler>.Instance.CreateUI<UIBattleWin, UIBattleWinMono>(EUIDepth.MainFront);
					_ui_win.SetUIAniCallBack(new UIAniEventCallBack(EN_UIANIWhen.ui_menu_content_show, true, ()=>
						{
							GameObject mask = _ui_win.GetMaskObj();
							Button bt_mask = mask.GetComponent<Button>();
							if(bt_mask != null)
							{
								bt_mask.onClick.AddListener(_ui_win.Close);
							}
						}));
					SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.BattleWin);
				}
				else
				{
					UIBattleFail _ui_fail = Singleton<UIHandler>.Instance.CreateUI<UIBattleFail, UIBattleFailMono>(EUIDepth.MainFront);
					SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.BattleFail);
				}
			});

		}
	}
	private void BattlePhaseResult(bool _is_win)
	{
		// Phase results matter only in endless mode. The boss bar is hidden first, the reward
		// screen opens after the fly, and the background map changes.
		if(Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless)
		{
			HideBossHp();
			FlyPanel( false,()=>
			          {
						EndlessBattleReward _ui_reward = Singleton<UIHandler>.Instance.CreateUI<EndlessBattleReward, UIBattleEndlessRewardMono>(EUIDepth.MainFront);
				    	_ui_reward.SetUIAniCallBack(new UIAniEventCallBack(EN_UIANIWhen.ui_menu_content_show, true, ()=>
				        {
							GameObject mask = _ui_reward.GetMaskObj();
				            Button bt_mask = mask.GetComponent<Button>();
				            if(bt_mask != null)
				            {
				                bt_mask.onClick.AddListener(_ui_reward.Close);
				            }
				        }));
						((EndlessBattle)Global.CurBattle).ChangeBattleBgMap(true);
					});
		}
	}
	public void InitBoomWord(EBoomWordType _word_type, EBoomWordAniType _ani_type, Vector3 _pos)
	{
		// Converts a world position to UI camera space, then places the instantiated word under
		// the effect transform at that point.
		Vector3 _ui_pos = GameTool.CameraOnePosToCameraTwoPos(Global.MainCamera, Singleton<UIHandler>.Instance.UICamera_MainFront, _pos);
		GameObject word = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000007, true);
		word.transform.SetParent(this.mono.transform_effect);
		word.transform.localScale = Vector3.one;
		word.transform.position = _ui_pos;
		word.GetComponent<BoomWordControl>().Init(_word_type, _ani_type);
	}

	public void ClickRotateWeapon(PointerEventData _eventData)
	{
		if(this.touch_pad_click!=null){
			// The touch position is in screen space, so it is converted to world space with the
			// main camera before being forwarded.
			this.touch_pad_click(Global.MainCamera.ScreenToWorldPoint(_eventData.position));
		}
	}

	public void ClickGuideRotateWeapon(Vector2 _pos)
	{
		if(this.touch_pad_click!=null){
			this.touch_pad_click(Global.MainCamera.ScreenToWorldPoint(_pos));
		}
	}

	/// <summary>
	/// 手柄控制的瞄准方向
	/// </summary>
	/// <param name="_pos">Position 游戏世界坐标系.</param>
	public void GamepadRotateWeapon(Vector2 _pos)
	{
		if(this.touch_pad_click!=null){
			// Gamepad input arrives already in world coordinates, so it is forwarded without
			// conversion.
			this.touch_pad_click(_pos);
		}
	}

	/// <summary>
	/// 验证防暴按钮 完成防暴
	/// </summary>
	public void ClickDefense()
	{
		// Presses are ignored outside the Update step or while the button is hidden, for example
		// during a guide.
		if(Global.CurBattle.Step!=EBattleStep.Update){return;}
		if(!mono.button_defense.gameObject.activeSelf){return;}
		Global.CurBattle.SelfActor.DoUseFist();
	}

	/// <summary>
	/// 点击旋转武器按钮
	/// </summary>
	public void ClickRotate()
	{
		// Ignored outside the Update step, and also while a guide limits weapon rotation.
		if(Global.CurBattle.Step != EBattleStep.Update
			|| (Singleton<GuideManager>.Instance != null && Singleton<GuideManager>.Instance.IsGuideLimitRoateWeapon())){return;}
		Global.CurBattle.SelfActor.SwitchRotateWeaponState();
	}

	public void ClickPause()
	{
		if(Global.CurBattle.Step != EBattleStep.Update){return;}
		Singleton<UIHandler>.Instance.CreateUI<UIPauseGame, UIPauseGameMono>(EUIDepth.MainFront);
	}

	public void ReturnToGame()
	{
		// Four chained 0.3 s scale tweens show 3, 2, 1 and GO, about 1.2 s in total. Only the last
		// one unpauses the battle and resets the panels for the next use.
		mono.panel_count_down.SetActive(true);
		mono.text_count_down.text = "3";
		UIUtility.TweenScale(mono.text_count_down.transform, Vector3.one*0.8f, Vector3.one, 0.3f,
		              0, ()=>
		    {
		        mono.text_count_down.text = "2";
				UIUtility.TweenScale(mono.text_count_down.transform, Vector3.one*0.8f, Vector3.one, 0.3f,
				              0, ()=>
				    {
				        mono.text_count_down.text = "1";
						UIUtility.TweenScale(mono.text_count_down.transform, Vector3.one*0.8f, Vector3.one, 0.3f,
						              0, ()=>
						    {
						        mono.image_go.gameObject.SetActive(true);
		                        mono.text_count_down.gameObject.SetActive(false);
								UIUtility.TweenScale(mono.image_go.transform, Vector3.one*0.8f, Vector3.one, 0.3f,
								              0, ()=>
								    {
								        mono.panel_count_down.SetActive(false);
		                                Global.CurBattle.PauseGame(false,true);
		                                mono.image_go.gameObject.SetActive(false);
		                                mono.text_count_down.gameObject.SetActive(true);
								    }, true);
						    }, true);
				    }, true);
		    }, true);
	}

	#region  Guide
	private bool 		is_guide_rotate 		= false;
	private Action 		guide_action;
	private int 		guide_rotate_min_angle 	= 0, guide_rotate_max_angle = 0;
	/// <summary>
	/// Arms the angle check in UpdateWeaponRotate. With the default 0/0, only an angle of exactly 0
	/// passes.
	/// </summary>
	public void OpenGuide(Action _action = null, int _min_angle = 0, int _max_angle = 0)
	{
		is_guide_rotate = true;
		guide_action=_action;
		guide_rotate_min_angle = _min_angle;
		guide_rotate_max_angle = _max_angle;
	}
	#endregion

	#region Effect

	private void FlyPanel(bool _is_level, Action _action = null)
	{
		mono.panel_fly.gameObject.SetActive(true);
		
		if(Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Endless)
		{
			// _is_level picks the intro panels, and otherwise the result panel, according to the
			// level type.
			mono.panel_endless.SetActive(_is_level);
			mono.panel_level.SetActive(false);
			Debug.LogWarning("Enter Level:Endless");
		}
		else
		{
			mono.panel_level.SetActive(_is_level);
			mono.panel_endless.SetActive(false);
			Debug.LogWarning("Enter Level:" + Singleton<LevelDataManager>.Instance.TempBattleLevelID);
		}
		mono.panel_result.SetActive(!_is_level);

		Vector3 _start_pos = mono.panel_fly.localPosition;
		// The panel starts 1500 units left of its rest position.
		mono.panel_fly.localPosition = _start_pos + Vector3.left * 1500f;
		Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(mono.panel_fly, 0, 1, 1,
		                                                           (x) =>
			{
				// If the curve runs from 0 to 1, the first stage slides the panel in to rest.
				// SetOverDelayTime then holds it for 1 s before the second stage begins.
				mono.panel_fly.localPosition = Vector3.right * 1500f * mono.curve.Evaluate(x) + (_start_pos + Vector3.left * 1500f);
			}).SetOverDelayTime(1f).SetOverCallBack(()=>
			{
				Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(mono.panel_fly, 0, 1, 1,
				                                                           (x) =>
					{
						// The second stage slides the panel from rest to 1500 units right. Then it
						// snaps back, hides, fires the level or result animation callback and runs
						// _action.
						mono.panel_fly.localPosition = Vector3.right * 1500f * mono.curve.Evaluate(x) + _start_pos;
					}).SetOverCallBack(()=>
					{
		                mono.panel_fly.localPosition = _start_pos;
						mono.panel_fly.gameObject.SetActive(false);
						CheckUIAniCallBack(_is_level?EN_UIANIWhen.ui_battle_level:EN_UIANIWhen.ui_battle_result);
						if(_action!=null){_action();}
					}).Open();
			}).Open();
		SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.BattlePlaneFly);
	}

	#endregion

	#region Rotate
	public void OpenRotateButton()
	{
		mono.button_rotate.gameObject.SetActive(true);
	}

	#endregion

	#region  Boss Blood

	BattleMonster boss_monster;
	/// <summary>
	/// Stores the boss so that UpdateMonsterBlood can poll its HP every frame.
	/// </summary>
	public void ShowBossHp(BattleMonster _monster)
	{
		boss_monster = _monster;
		mono.panel_boss.SetActive(true);
		mono.image_boss_head.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020005, boss_monster.Icon);
		mono.image_boss_head.SetNativeSize();
		mono.text_boss_name.text = boss_monster.MonsterName;
	}

	public void HideBossHp()
	{
		boss_monster = null;
		mono.panel_boss.SetActive(false);
	}

	public void ShowWarning()
	{
		mono.panel_warning.gameObject.SetActive(true);
		// Pulses alpha between 0.5 and 1 in ping-pong, limited to 5 plays, then hides the panel.
		Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(mono.panel_warning.transform, 0.5f, 1, 0.5f, (x) =>
		{
			mono.panel_warning.GetComponent<CanvasGroup>().alpha = x;
		}).SetTweenerPlayMode(LorbeVik.EN_TweenerPlayMode.LimitNumberPingPong).SetLimitNumber(5).SetOverCallBack(() =>
		    {
				mono.panel_warning.gameObject.SetActive(false);
		     }).Open();
	}


	/// <summary>
	/// 当前Boss血量随时间减少
	/// </summary>
	private void UpdateMonsterBlood()
	{
		if(boss_monster == null)
		{
			return;
		}

		// Once HP reaches 0 or below, the bar keeps its last value, the panel hides and the boss
		// reference is cleared.
		if(boss_monster.HP > 0)
		{
			mono.boss_blood_com.value = (float)boss_monster.HP / (float)boss_monster.HPMax;
		}
		else if(mono.panel_boss.activeSelf)
		{
			mono.panel_boss.SetActive(false);
			boss_monster = null;
		}
	}

	#endregion

	/// <summary>
	/// 设置防御按钮空闲状态
	/// </summary>
	/// <param name="_active">If set to <c>true</c> active.</param>
	public void SetDefenceButtonActive(bool _active)
	{
		mono.button_defense.gameObject.SetActive(_active);
	}


	/// <summary>
	/// Subscribed to RefreshJumpGuide, so it repeats Init's guide checks for the two buttons.
	/// </summary>
	public void RefreshJumpGuide()
	{
		mono.button_rotate.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsIncludeGuide(EGuideType.BattleRotateWeapon));
		mono.button_defense.gameObject.SetActive(!Singleton<GuideManager>.Instance.IsIncludeGuide(EGuideType.Sheild));
	}

}
