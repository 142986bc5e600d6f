/*
 * Runs one timed level. SetParam stores the level and resets timers and bonuses, and it must
 * precede DoLoad, which loads that level's spawn data and settings. StartBattleStep chains the
 * level banner, the entrance performance and the battle start through callbacks into Update, where
 * DoUpdate counts the remaining time down and drives spawning. DoLateUpdate ends the battle once
 * all waves have spawned and at most one actor is left. The End step holds a win for a configured
 * stay time before reporting the result.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

//普通关游戏流程
public class NormalBattle : BaseBattle
{
	//参数
	protected Level level;

	//剩余时间.
	protected int remain_value;

	#region 战斗结束表现参数
	//结束被停留时间
	protected int end_stay_time;

	//当前停留时间
	protected int cur_stay_time;
	
	//无怪物的时间计数
	protected float no_monster_holdTime = 0.0f;
	#endregion

	public override void DoLoad()
	{
		base.DoLoad();

        battle_monster_manager.LoadLevelMonsterData(SwapnMonsterInfo.GetSwapnMonsterInfoByLevel(level));
        battle_monster_manager.Init(false, pass_time);

        //血量招式设置.
		resurrect_count = CSVHelper.GetSettingIntValue(ESettingType.Buy_Life_Count);

        buy_life_count = 0;
        arr_life_cost = Utility.ParseList(CSVHelper.GetSettingStrValue(ESettingType.Buy_Life_Money1), a => Utility.StrToInt(a, 0)).ToArray();

        #region 招式相关
        rotate_weapon_count = CSVHelper.GetSettingIntValue(ESettingType.Battle_RotateWeapon_Count);
        #endregion

        drop_item_count = 0;
        drop_limit_count = level.DropLimit;
        live_item_count = 0;

        //重置战斗结束表现参数.
        cur_stay_time = 0;
        Level _battle_level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
        // The stay time comes from TempBattleLevel rather than the level field. A boss level uses
        // the boss setting, and anything else, including a null level, uses the normal one.
        ESettingType _set_type = _battle_level != null && _battle_level.IsBoss ? ESettingType.SuccessBossStayTime : ESettingType.SuccessNormalStayTime;
        end_stay_time = CSVHelper.GetSettingIntValue(_set_type);
	}

    public override void DoStart(BattleScene _scene)
    {
		base.DoStart(_scene);
        Singleton<BattleEventManager>.Instance.NotifyRefreshBattlePlayerInfo();
    }

    public override void StartBattleStep(EBattleStep _step)
    {
		base.StartBattleStep(_step);

        switch (_step)
        {
            case EBattleStep.Start_UI_Perform:
                {
                    SingletonUI<UIBattle>.Instance.ShowLevel(() =>
                        {
                            StartBattleStep(EBattleStep.Start_Actor_Perform);
                        });
                } break;
            case EBattleStep.Start_Actor_Perform:
                {
                    //玩家表演.
                    self_actor.AgentState.ChangeStatePerform(ObjectStatePerform.EPerformType.Begin, () => 
                        {
                            StartBattleStep(EBattleStep.Start_Battle);
                        });
                } break;            
            case EBattleStep.Start_Battle:
                {
                    self_actor.BattleStartInit(true);
                    StartBattleStep(EBattleStep.Update);
                } break;
            case EBattleStep.Update:
                {
                    no_monster_holdTime = 0.0f;
                } break;
			default:
				break;
        }
    }

	/// <summary>
	/// Do the update.
	/// </summary>
    public override bool DoUpdate(int _delta_time)
    {
		if (!base.DoUpdate(_delta_time))
		{
			return false;
		}

		switch (step)
		{
			case EBattleStep.Update:
				{
					pass_time += _delta_time;

					if (is_make_monster)
					{
						make_monster_time += _delta_time;

                        // The clamp keeps the countdown from going negative or rising. For
                        // example, 500 left with an 800 ms step gives Clamp(-300, 0, 500) = 0.
                        remain_value = Mathf.Clamp(remain_value - _delta_time, 0, remain_value);
                        ui_view_time = remain_value;

                        // Spawning follows make_monster_time, which advances only while
                        // is_make_monster is set, unlike pass_time.
                        battle_monster_manager.DoSpawnMonsterWave(make_monster_time);
					}
				} break;
            case EBattleStep.End:
                {
                    // A win waits until cur_stay_time reaches end_stay_time before reporting. A
                    // loss reports on the first End frame.
                    if (IsWin)
                    {
                        cur_stay_time += _delta_time;
                        if (cur_stay_time < end_stay_time)
                        {
                            break;
                        }
                    }

					//death actor.
					IsOver = true;
                    Singleton<CClientSendMessage>.Instance.SendBattleResult(IsWin);
                    Singleton<BattleEventManager>.Instance.NotifyBattleResult(IsWin);
                } break;
            default:
                break;
        }
		return true;
    }

	public override bool DoLateUpdate()
	{
		if (!base.DoLateUpdate())
		{
			return false;
		}

		if (step == EBattleStep.Update && all_actors.Count <= 1)
        {
            //所有怪物都死亡 且 剩余怪物都已经产生.
            if (battle_monster_manager.IsSwapnWaveFinish())
            {
                // Returning early defers the end while a story plays or a post-battle story is
                // found. The check repeats on every late update.
                if (Singleton<StoryManager>.Instance.IsInStory ||
                    (Singleton<StoryManager>.Instance.CheckStory(EStoryType.battle_after, Singleton<LevelDataManager>.Instance.TempBattleLevel, null)))
                {
                    //正在播剧情, 等待剧情播完在结束
                    return true;
                }

                // The result is a win exactly when the player's actor is still alive.
                BattleOver(!Global.CurBattle.SelfActor.IsDie);
            }
            else
            {
                // Time.deltaTime is in seconds, so the warning fires once spawning has been
                // unfinished for 10 seconds with at most one actor left. It fires again on each
                // later frame until the counter resets.
                no_monster_holdTime += UnityEngine.Time.deltaTime;
                if (no_monster_holdTime >= 10.0f)
                {
                    Debug.LogWarning("wait to long");
                }
            }
		}
        else
        {
            no_monster_holdTime = 0.0f;
        }
        return true;
	}

	public override Coroutine CacheLevel()
	{
        return battle_monster_manager.CacheLevelSpawnObj();
	}

	public void SetParam(Level _table)
	{
		level = _table;
        // With no level, the method returns early and leaves the timers, bonuses and monster
        // manager as they were.
        if (level == null)
        {
            Debug.LogError("");
            return;
        }

        //重置剩余时间 和 怪物刷新时间
        remain_value = level.Time * 1000;
		pass_time = 0;
        // The display starts from the full countdown, which is the level time times 1000 in
        // milliseconds, e.g. 90 gives 90000.
        ui_view_time = remain_value;
		make_monster_time = 0;

        is_make_monster = true;

        hp_item_additon = 0;
        damage_item_additon = 0;
        score_item_additon = 0;
        battle_output = new BattleOutput();
        battle_output.Init();

        battle_monster_manager = new BattleMonsterManger();
	}
}
