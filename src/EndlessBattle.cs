/*
 * Runs endless mode as an alternating loop of rounds. DoLoad and each map change call
 * ChangeNextDifficult, which builds the spawn list for the next round and flips
 * is_next_enter_normalScene, so once loading is done the flag describes the round after the
 * current one. A round built from four levels of a chapter ends in a phase result after a 3 second
 * pause. The single-spawn round ends after 5 seconds by switching the background map, which loads
 * the next chapter round at a higher difficulty. SetParam must run before DoLoad, because DoLoad
 * uses the monster manager that SetParam creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LorbeVik;

public class EndlessBattle : BaseBattle
{
    //该局游戏时间.
    protected int last_record;

    //波次记录
    protected int wave_record;

    //等待战斗结束
    protected bool is_wait_result;

    //切换场景
    protected bool is_change_scene;

    //等待场景切换
    protected bool is_wait_change_scene;

    //单轮结束
    protected bool is_phase_result;

    //当前执行的步骤(游戏是从难度简单开始, 直到没有难度可变化, 反复执行最高难度)
    protected int cur_execute_step;

    //单轮分数
    protected int phase_score;

    //单轮最高连击数
    protected int phase_max_combo;

    //切换地图时间
    protected int change_scene_time;

    //战斗结束间隔
    protected int wait_result_time;

    /// <summary>
    /// Copy of buy_life_count taken at load and at each resume. Start_UI_Perform compares the two
    /// values to tell a fresh start from a resume.
    /// </summary>
    protected int last_buy_life_count;

    //下次进入普通场景
    protected bool is_next_enter_normalScene;

    //下一个章节
    protected int next_enter_chapter;

    public int LastRecord { get { return last_record; } }

    public int WaveRecord { get { return wave_record; } }

    public int CurExecuteStep { get { return cur_execute_step; } }

    public int PhaseScore { get { return phase_score; } }

    public int PhaseMaxCombo { get { return phase_max_combo; } }

    public override void DoLoad()
    {
        base.DoLoad();

        cur_execute_step = 0;
        is_wait_result = false;
        is_wait_change_scene = false;
        is_change_scene = false;
        is_next_enter_normalScene = true;
        next_enter_chapter = 1;

#region 购买相关
        resurrect_count = CSVHelper.GetSettingIntValue(ESettingType.EndLess_Life_Count);
        buy_life_count = 0;
        last_buy_life_count = buy_life_count;
        string buy_life_cost = CSVHelper.GetSettingStrValue(ESettingType.EndLess_Life_Money);
        string[] buy_life_cost_arr = buy_life_cost.Split(new char[] { ';' });
        arr_life_cost = new int[buy_life_cost_arr.Length];
        for (int i = 0; i < buy_life_cost_arr.Length; i++)
        {
            arr_life_cost[i] = Utility.StrToInt(buy_life_cost_arr[i], 0);
        }
#endregion 

        last_record = Global.MyPlayer.EndLessScoreRecord;
        drop_item_count = 0;
        live_item_count = 0;
        ChangeNextDifficult();
        battle_monster_manager.Init(false, pass_time);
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
                    // Equal counts mean a normal start with the level banner. If buy_life_count
                    // has changed since the last sync, the banner and entrance are skipped and the
                    // fight resumes straight in Update, after which the counts are synced again.
                    if (last_buy_life_count == buy_life_count)
                    {
                        SingletonUI<UIBattle>.Instance.ShowLevel(() =>
                        {
                            StartBattleStep(EBattleStep.Start_Actor_Perform);
                        });
                    }
                    else
                    {
                        IsOver = false;
                        IsStart = true;

                        //开始生成怪物.
                        is_make_monster = true;

                        Singleton<InputManager>.Instance.SetEnable();
                        self_actor.BattleStartInit(!is_next_enter_normalScene);
                        StartBattleStep(EBattleStep.Update);

                        last_buy_life_count = buy_life_count;
                    }
                } break;
            case EBattleStep.Start_Actor_Perform:
                {
                    IsOver = false;

                    //玩家表演.
                    self_actor.AgentState.ChangeStatePerform(!is_next_enter_normalScene && cur_execute_step == 1 ? ObjectStatePerform.EPerformType.NotBigEnter : ObjectStatePerform.EPerformType.Enter, () =>
                    {
                        StartBattleStep(EBattleStep.Start_Battle);
                    });
                } break;
            case EBattleStep.Start_Battle:
                {
                    IsStart = true;
                    //开始生成怪物.
                    is_make_monster = true;

                    rotate_weapon_count = CSVHelper.GetSettingIntValue(ESettingType.Battle_RotateWeapon_Count);

                    Singleton<InputManager>.Instance.SetEnable();
                    self_actor.BattleStartInit(!is_next_enter_normalScene);
                    StartBattleStep(EBattleStep.Update);
                } break;
            case EBattleStep.PhaseResult:
                {
                    // Counts cleared chapter rounds. PhaseResult is reached only from the 3 second
                    // wait, which DoLateUpdate schedules only in chapter rounds.
                    wave_record++;
                    IsOver = true;
                    ResetActor(SelfActor);
                    Singleton<InputManager>.Instance.SetDisable();
                    Singleton<CClientSendMessage>.Instance.SendEndlessBattlePhaseResult();
                    Singleton<BattleEventManager>.Instance.NotifyBattlePhaseResult(true);
                } break;
            case EBattleStep.End:
                {
                    //death actor.
                    IsOver = true;
                    Singleton<CClientSendMessage>.Instance.SendEndlessBattleResult();
                    Singleton<BattleEventManager>.Instance.NotifyBattleResult(true);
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
                    // While a map change is running, the whole Update branch is skipped. Neither
                    // timer nor pass_time advances, and no monsters spawn.
                    if (is_change_scene)
                    {
                        return true;
                    }

                    //结束战斗中的等待.
                    if (is_wait_result)
                    {
                        // _delta_time is in milliseconds, so 3 * 1000 gives a 3 second pause after
                        // a chapter round is cleared. Clearing the flag makes PhaseResult start
                        // only once.
                        wait_result_time += _delta_time;
                        if (wait_result_time >= 3 * 1000)
                        {
                            StartBattleStep(EBattleStep.PhaseResult);
                            is_wait_result = false;
                        }
                    }

                    if (is_wait_change_scene)
                    {
                        // After the single-spawn round is cleared, the map change waits 5 seconds.
                        // Clearing is_wait_change_scene keeps the change from starting twice, and
                        // IE_ChangeMap then sets is_change_scene to hold Update.
                        change_scene_time += _delta_time;
                        if (change_scene_time >= 5 * 1000)
                        {
                            ResetActor(SelfActor);
                            Singleton<InputManager>.Instance.SetDisable();
                            ChangeBattleBgMap(false);
                            is_wait_change_scene = false;
                        }
                    }

					// pass_time is reset only in SetParam. It keeps growing across rounds and is
					// the clock handed to the monster manager for spawning and for each round's
					// Init.
					pass_time += _delta_time;
                    ui_view_time = pass_time;
					if (is_make_monster)
					{
                        battle_monster_manager.DoSpawnMonsterWave(pass_time);
					}
				} break;
		}
		return true;
    }

    public override bool DoLateUpdate()
    {
        if (!base.DoLateUpdate())
        {
            return false;
        }

        //判断单轮是否已经完成
        if (!is_wait_result && !is_wait_change_scene && !is_change_scene && step == EBattleStep.Update && all_actors.Count <= 1 && battle_monster_manager.IsSwapnWaveFinish())
        {
            self_actor.SetEnterBattleStatus(false);

            if (is_next_enter_normalScene)
            {
                change_scene_time = 0;
                is_wait_change_scene = true;
            }
            else
            {
                wait_result_time = 0;
                is_wait_result = true;
            }
        }

        return true;
    }

    public override Coroutine CacheLevel()
    {
        //缓存物品.
        Singleton<ResourceManager>.Instance.CacheObject(22000001, 1);

        return battle_monster_manager.CacheLevelSpawnObj();
    }

    public override void AddScore(int _amount)
    {
        // Scales the amount by the score bonus and rounds it, e.g. bonus 0.2 and amount 7 give
        // RoundToInt(8.4) = 8. The same scaled value is added to phase_score.
        int addition_score = Mathf.RoundToInt((1 + score_item_additon) * _amount);
        battle_output.AddScore(addition_score);

        phase_score += addition_score;
    }

    /// <summary>
    /// 根据购买的Item来加成基础伤害, 血量, 分值.
    /// </summary>
    /// <param name="_hp_additon"></param>
    /// <param name="_damage_additon"></param>
    /// <param name="_score_additon"></param>
    public void SetParam(float _hp_additon, float _damage_additon, float _score_additon)
    {
        battle_output = new BattleOutput();
        battle_output.Init();

        pass_time = 0;
        ui_view_time = pass_time;
        make_monster_time = 0;

        hp_item_additon = _hp_additon;
        damage_item_additon = _damage_additon;
        score_item_additon = _score_additon;

        battle_monster_manager = new BattleMonsterManger();
    }


    //进入下一阶段.
    public void EnterNextPhaseBattle()
    {
        // After the banner, the entrance performance starts and the monster manager is
        // re-initialised with the current pass_time for the round that ChangeNextDifficult already
        // loaded.
        SingletonUI<UIBattle>.Instance.ShowLevel(() =>
        {
            StartBattleStep(EBattleStep.Start_Actor_Perform);
            battle_monster_manager.Init(false, pass_time);
        });
    }

    //检查连击记录.
    public void CheckComboCount(int _count)
    {
        if (_count > phase_max_combo)
        {
            phase_max_combo = _count;
        }
    }

    //切换地图.
    public void ChangeBattleBgMap(bool _is_enter_hd)
    {
        StartBattleCoroutine(IE_ChangeMap(_is_enter_hd));
    }

    IEnumerator IE_ChangeMap(bool _is_enter_hd)
    {
        // Setting this first freezes the Update branch of DoUpdate and blocks the clear check in
        // DoLateUpdate until the new map is in place.
        is_change_scene = true;

        scene.MapController.ChangeBgMoveScale(5, 3, 0);

        // The map id must be read before ChangeNextDifficult runs, because that call flips
        // is_next_enter_normalScene and advances next_enter_chapter. When a chapter round is
        // pending, the chapter number is used as the map id.
        int _map_id = is_next_enter_normalScene ? next_enter_chapter : 101;
        ChangeNextDifficult();

        // Unless _is_enter_hd is set, spawn objects, scene objects, music, hero assets and the
        // next background are cached before the switch. With _is_enter_hd set, resources are
        // unloaded after the switch instead.
        if (!_is_enter_hd)
        {
            //缓存
            yield return battle_monster_manager.CacheLevelSpawnObj();
            yield return Global.StartCoroutine(Scene.CacheUnityObject());
            yield return Global.StartCoroutine(Scene.CacheMusic());
            yield return Global.StartCoroutine(scene.CacheHero());
            Singleton<ResourceManager>.Instance.CacheObject((int)EResID.battlebgstarting + _map_id, 1);
            yield return null;
        }

        // A temporary object carries a value tween. When the tween finishes, the background
        // changes, its callback starts the next round and clears is_change_scene, and the
        // temporary object is destroyed.
        GameObject _obj = new GameObject("ChangeMap");
        ValueTweener _value_tweener = Singleton<TweenManager>.Instance.CreateValueTweener(_obj.transform, 1, null);
        _value_tweener.SetOverCallBack(()=>
            {
                scene.ChangeBattleBgMap(_map_id, () =>
                {
                    if (_is_enter_hd)
                    {
                        StartBattleCoroutine(IE_UnloadResource());
                    }
                    EnterNextPhaseBattle();
                    is_change_scene = false;
                });
                UnityEngine.Object.Destroy(_obj);
            }).Open();
    }

    IEnumerator IE_UnloadResource()
    {
        Singleton<ResourceManager>.Instance.DoOverScene();
        yield return null;
        Singleton<ResourceManager>.Instance.DoStartScene();

        yield return new WaitForSeconds(0.15f);

        Resources.UnloadUnusedAssets();
        yield return null;
        System.GC.Collect();
    }

    //改变难度相关
    private void ChangeNextDifficult()
    {
        // Only chapter rounds advance the step and reset phase score and combo. For example, step
        // 3 gives a coefficient of 1 + 2 * 0.1 = 1.2, while the single-spawn round always uses 1.
        if (is_next_enter_normalScene)
        {
            //每次从1级开始, 只计算普通场景.
            cur_execute_step++;
            phase_score = 0;
            phase_max_combo = 0;

            if (cur_execute_step > 1)
            {
                difficult_coefficient = 1 + (cur_execute_step - 1) * 0.1f;
            }
            else
            {
                difficult_coefficient = 1;
            }
        }
        else
        {
            difficult_coefficient = 1;
        }

        LoadLevelBattleMonsterData();
    }

    private void LoadLevelBattleMonsterData()
    {
        List<SwapnMonsterInfo> _all_list = new List<SwapnMonsterInfo>();

        if (is_next_enter_normalScene)
        {
            Level _level_one = null;
            Level _level_two = null;
            Level _level_three = null;
            Level _level_four = null;

            // Unity's integer Random.Range excludes its max. Chapter 1 picks one of levels 1-3,
            // then level 4, one of 5-6 and level 7. Other chapters pick one of levels 1-4, then
            // level 5, one of 6-9 and level 10.
            if (next_enter_chapter == 1)
            {
                _level_one = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, UnityEngine.Random.Range(1, 4));
                _level_two = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, 4);
                _level_three = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, UnityEngine.Random.Range(5, 7));
                _level_four = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, 7);
            }
            else
            {
                _level_one = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, UnityEngine.Random.Range(1, 5));
                _level_two = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, 5);
                _level_three = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, UnityEngine.Random.Range(6, 10));
                _level_four = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, next_enter_chapter, 10);
            }

            InsertSwapnMonsterInfo(_all_list, _level_one);
            InsertSwapnMonsterInfo(_all_list, _level_two);
            InsertSwapnMonsterInfo(_all_list, _level_three);
            InsertSwapnMonsterInfo(_all_list, _level_four);

            // Chapters cycle through 1..MaxChapter. With MaxChapter 5, chapter 4 gives 5 % 5 = 0,
            // which is mapped to 5, and chapter 5 gives 6 % 5 = 1.
            int next_chapter = (next_enter_chapter + 1) % Singleton<LevelDataManager>.Instance.MaxChapter;
            next_enter_chapter = next_chapter == 0 ? Singleton<LevelDataManager>.Instance.MaxChapter : next_chapter;
        }
        else
        {
            _all_list.Add(new SwapnMonsterInfo(1001, 1, 1));
        }

        battle_monster_manager.ResetLoadLevelMonsterListData(_all_list, pass_time);
        // Flipping the flag here is what makes it describe the round after the one just loaded.
        is_next_enter_normalScene = !is_next_enter_normalScene;
    }

    void InsertSwapnMonsterInfo(List<SwapnMonsterInfo> _list, Level _level)
    {
        // A null result is skipped, so the list can hold fewer than four entries.
        SwapnMonsterInfo _info = SwapnMonsterInfo.GetSwapnMonsterInfoByLevel(_level);
        if (_info != null)
        {
            _list.Add(_info);
        }
    }
}
