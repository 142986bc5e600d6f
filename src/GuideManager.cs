/*
 * Tracks which tutorial guide steps the player still has to see, saves them as a
 * semicolon-separated string of 1/0 flags, and decides at each game event whether the next pending
 * step opens. Pending steps sit in guide_list in the order of keys_list, which is copied from
 * CSVGuide.data_list's keys, and the trigger checks look only at guide_list[0], so steps fire in
 * sequence. Load_Data or InitLogin_Data must run first because they build both lists. CheckGuide
 * asks IsGuideWillTrigger, then opens either the continue-battle prompt prepared by CorrectGuide
 * or the front step through OpenGuide, which removes that step. JumpAllGuide empties the pending
 * list in one go.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

public class GuideManager : Singleton<GuideManager>,Local.IPersistentData
{
        /// <summary>
        /// IsLevelIDForceGuide accepts level IDs up to and including this value, plus the plot
        /// level: level 2 qualifies, level 3 qualifies only if it is the plot level.
        /// </summary>
        private const int Force_LevelID = 2;
        /// <summary>
        /// Threshold for IsLevelIDProtectGuide, which works like the force check: IDs 1 to 6 and
        /// the plot level qualify.
        /// </summary>
        private const int Protect_LevelID = 6;

        /// <summary>
        /// While true, IsGuideWillTrigger returns false, so no second guide can open on top of a
        /// running one; this class never sets it itself.
        /// </summary>
        private bool is_inGuideing = false;
        public bool IsInGuideing
        {
            get { return is_inGuideing; }
            set
            {
                is_inGuideing = value;
            }
    }

        /// <summary>
        /// Read by CloseGuide and IsGuideLimitRoateWeapon; it changes only through the setter,
        /// since nothing in this class assigns it.
        /// </summary>
        private UIGuide cur_guide;
        public UIGuide CurGuide
        {
            get { return cur_guide; }
            set {
                cur_guide = value;
            }
    }

        /// <summary>
        /// Stored and exposed only; nothing in this class reads it.
        /// </summary>
        private bool is_hideInput = false;
        public bool IsHideInput
        {
            get { return is_hideInput; }
            set {
                is_hideInput = value;
            }
        }
        /// <summary>
        /// Invoked by NotifyGuideRefresh; with no subscriber the call does nothing.
        /// </summary>
        public Action<UIGuide> onGuideRefresh;
        public void NotifyGuideRefresh ( UIGuide _guide )
        {
            if(onGuideRefresh != null )
            {
                onGuideRefresh(_guide);
            }
        }
        /****************
         *  以下参数和续前关卡新手引导相关
         *****************/
        private bool is_need_continue = false; //暂存数据,满足续前关卡引导的条件时置为true
        /// <summary>
        /// Set by CorrectGuide to the front step's limit_level and passed as data to the
        /// ContinueBattle guide that CheckGuide opens.
        /// </summary>
        private int continue_levelId = 0; //续前关卡ID
    
        /// <summary>
        /// Set by Load and InitLogin_Data when steps remain, and cleared when OpenGuide empties
        /// guide_list or when JumpAllGuide runs.
        /// </summary>
        private bool is_needGuide = false;
        public bool IsNeedGuide
        {
            get { return is_needGuide; }
        }
        /// <summary>
        /// Pending steps, a subset of data_list values kept in keys_list order; element 0 is the
        /// next candidate.
        /// </summary>
        List<CSVGuide> guide_list;
        /// <summary>
        /// Position i here is the i-th flag in the saved string, so a saved string is only valid
        /// while the table keeps the same count and order.
        /// </summary>
        List<ulong> keys_list;

        private void ReadCSV()
        {
            // Snapshots the key order once so that Load and GetGuideStr index flags the same way.
            keys_list = new List<ulong>(CSVGuide.data_list.Keys);
        }

        /// <summary>
        /// Null or empty input means no saved progress, so every step is queued. Otherwise each
        /// ';'-separated flag equal to 1 keeps that step pending: with three steps, "1;0;1" queues
        /// the first and third. int.Parse throws on a non-numeric flag.
        /// </summary>
        private void Load(string _setStr)
        {
            ReadCSV();
            guide_list = new List<CSVGuide>();
            is_needGuide = false;
            int count = keys_list.Count;

            if (!string.IsNullOrEmpty(_setStr))
            {
                string[] strs = _setStr.Split(';');
                // A flag count that differs from the table leaves guide_list empty and
                // is_needGuide false, so no step will trigger.
                if (strs.Length != count)
                    return;

                for (int i = 0; i < count; i++)
                {
                    if (int.Parse(strs[i]) == 1)
                    {
                        guide_list.Add(CSVGuide.data_list[keys_list[i]]);
                    }
                }
                
                // Only restored progress is corrected, so the front step is dropped or re-routed
                // to match the current level state.
                CorrectGuide();
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    guide_list.Add(CSVGuide.data_list[keys_list[i]]);
                }
            }
            

            // Covers both branches: with three steps and "0;0;0", nothing is queued and
            // is_needGuide stays false.
            if (guide_list.Count > 0)
            {
                is_needGuide = true;
            }
        }

        /// <summary>
        /// Inverse of Load: writes 1 for each table entry still in guide_list and 0 otherwise, in
        /// keys_list order, joined by ';' with no trailing separator. With three steps and the
        /// second done, this gives "1;0;1".
        /// </summary>
        private string GetGuideStr()
        {
            StringBuilder sb = new StringBuilder();
            for (int i =0; i < keys_list.Count; i++)
            {
                CSVGuide tempCsv = CSVGuide.data_list[keys_list[i]];
                if (guide_list.Contains(tempCsv))
                    sb.Append("1");
                else
                    sb.Append("0");
                if (i != keys_list.Count - 1)
                {
                    sb.Append(";");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The step leaves guide_list only after the prefab and its UIGuide component are both
        /// found; a false return keeps it pending for a later check.
        /// </summary>
        private bool OpenGuide(CSVGuide _guide_table, EGuideType _type, EGuideCheckWhen _when)
        {
            UIGuide uiGuide = null;
            GameObject guideGo = null;
            // The asset path comes from the enum name: EGuideType.GetGem loads
            // "UI/Prefab/Guide/Guide_GetGem".
            string strAssetName = string.Format("UI/Prefab/Guide/Guide_{0}", _type.ToString());
            guideGo = UnityEngine.Object.Instantiate(Resources.Load(strAssetName)) as GameObject;
            if (guideGo == null)
            {
                return false;
            }
            uiGuide = guideGo.GetComponent<UIGuide>();
            if (uiGuide == null)
            {
                return false;
            }
            Singleton<UITool>.Instance.InsertUI(guideGo.transform, EUIDepth.Transitions);
            // Removal happens before the guide opens, so the step counts as done from this point.
            guide_list.Remove(_guide_table);

            if (guide_list.Count <= 0)
            {
                is_needGuide = false;
            }
            uiGuide.guide_type = _type;
            // Steps triggered on the battle result view get is_effect_saveData false; every other
            // trigger gets true.
            if (_when == EGuideCheckWhen.Pop_Battle_ResultViewUI)
            {
                uiGuide.is_effect_saveData = false;
            }
            else
            {
                uiGuide.is_effect_saveData = true;
            }
                   
            uiGuide.OpenGuide(_guide_table, null);
            return true;
        }

        /// <summary>
        /// Several IDs share one type: 3001 and 4001 map to BattleRotateWeapon, 8001 and 14001 to
        /// GetGem, and seven IDs to BattleResultExit. An unmapped ID gives None, and
        /// IsGuideWillTrigger then returns false for that front step on every event apart from the
        /// continue prompt.
        /// </summary>
        private EGuideType GetGuideType(int _guide_id)
        {
            switch (_guide_id)
            {
                case 1001:
                    return EGuideType.FirstEnterBattle;
                case 2001:
                    return EGuideType.PlaneHurtIntroduce;
                case 3001:
                    return EGuideType.BattleRotateWeapon;
                case 4001:
                    return EGuideType.BattleRotateWeapon;
                case 5001:
                    return EGuideType.Sheild;
                case 6001:
                    return EGuideType.GetExplodeGun;
                case 7001:
                    return EGuideType.WatchArsenal;
                case 8001:
                    return EGuideType.GetGem;
                case 9001:
                    return EGuideType.InlayGem;
                case 10001:
                    return EGuideType.BattleResultExit;
                case 11001:
                    return EGuideType.IntensifyWeapon;
                case 12001:
                    return EGuideType.GetLaser;
                case 13001:
                    return EGuideType.AddPunch;
                case 14001:
                    return EGuideType.GetGem;
                case 15001:
                    return EGuideType.LevelTacticsAdjust;
                case 16001:
                    return EGuideType.BattleResultExit;
                case 17001:
                    return EGuideType.IntensifyPlane;
                case 18001:
                    return EGuideType.BattleResultExit;
                case 19001:
                    return EGuideType.Task;
                case 20001:
                    return EGuideType.BattleResultExit;
                case 21001:
                    return EGuideType.AdvancedWeapon;
                case 22001:
                    return EGuideType.BattleResultExit;
                case 23001:
                    return EGuideType.UnlockEndless;
                case 24001:
                    return EGuideType.EnterEndlessLevel;
                case 25001:
                    return EGuideType.BattleResultBack;
                case 26001:
                    return EGuideType.UnlockEliteLevel;
                case 27001:
                    return EGuideType.BattleResultExit;
                case 28001:
                    return EGuideType.CompoundSameGem;
                case 29001:
                    return EGuideType.BattleResultExit;
                case 30001:
                    return EGuideType.ResolveWeapon;
                case 31001:
                    return EGuideType.UnlockPurgatoryLevel;
                default:
                    return EGuideType.None;
            }
        }

        /// <summary>
        /// Passes only when the current level type matches _battle_type, TempBattleLevel's ID
        /// equals _level_id, and, if _check_pass is set, that level is already passed. Example: a
        /// step limited to level 3 with _check_pass fails during level 3 until it is cleared.
        /// </summary>
        private bool CheckLevel(int _level_id,bool _check_pass = true, ELevelType _battle_type = ELevelType.Normal)
        {
            if (Singleton<LevelDataManager>.Instance.LevelType != _battle_type)
            {
                return false;
            }
            Level cur_level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
            if (cur_level.LevelID != _level_id)
            {
                return false;
            }
            if (_check_pass && !Singleton<LevelDataManager>.Instance.IsPassLevel(cur_level.LevelType, cur_level.LevelID))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always checks the Normal level type, whatever mode is active.
        /// </summary>
        private bool CheckLevelPass(int _level_id)
        {
            return Singleton<LevelDataManager>.Instance.IsPassLevel(ELevelType.Normal, _level_id);
        }
        /// <summary>
        /// Runs after restoring progress and looks at the front step only; it does nothing when the
        /// list is empty or a continue prompt is already pending. Steps triggered during battle ask
        /// for the continue check. Result-view steps are dropped once their limit level is passed,
        /// or ask for the continue check while that level is still open.
        /// </summary>
        private void CorrectGuide()
        {
            if (guide_list.Count == 0 || is_need_continue == true)
                return;
            CSVGuide tmp_guide = guide_list[0];
            bool continue_check = false;
            EGuideCheckWhen check_type = (EGuideCheckWhen)tmp_guide.@when;
            switch (check_type)
            {
                case EGuideCheckWhen.Start_Battle:
                case EGuideCheckWhen.Battle_SpawnMonster:
                case EGuideCheckWhen.Battle_MonsterIntroduceOver:
                case EGuideCheckWhen.Battle_DestoryAllMonster:
                    // All battle-time triggers share this outcome and skip the level lookups
                    // below.
                    continue_check = true;
                    break;
                case EGuideCheckWhen.Pop_Battle_ResultViewUI:
                    bool delGuide = false;
                    //如果是返回上一关检测时 删除引导信息
                    if (tmp_guide.limit_level == Singleton<LevelDataManager>.Instance.PlotLevelID)
                    {
                        // For the plot level, a passed plot drops the step and an unpassed plot
                        // requests the continue check.
                        if(Singleton<LevelDataManager>.Instance.isPassPlot)
                            delGuide = true;
                        else
                            continue_check = true;
                    }
                    else
                    {
                        // A null lookup leaves both flags false, so the step stays as it is.
                        Level tmp_limit_level = Singleton<LevelDataManager>.Instance.GetLevel(ELevelType.Normal, tmp_guide.limit_level);
                        if (tmp_limit_level != null)
                        {
                            // An unlocked limit level requests the continue check only when it is
                            // a forced-guide level (ID up to 2 or the plot level); other unlocked
                            // levels change nothing.
                            if (tmp_limit_level.LevelState == ELevelStateType.UnLock)
                            {
                                if (IsLevelIDForceGuide(tmp_limit_level.LevelID))
                                {
                                    continue_check = true;
                                }
                            }
                            else if (CheckLevelPass(tmp_limit_level.LevelID))
                            {
                                delGuide = true;
                            }
                        }
                    }

                    if (delGuide)
                    {
                        // After the front is dropped, the recursive call examines the new front;
                        // it stops when the list empties or a front step is kept.
                        guide_list.RemoveAt(0);
                        CorrectGuide();
                        
                        return;
                    }
                    break;
            }

            // The prompt is armed only if some table entry has a smaller group than the front
            // step. Example: front in group 3 with any entry in group 1 arms it with that step's
            // limit_level; a front step from the lowest group never does.
            if (continue_check)
            {
                for (int i = 0; i < keys_list.Count; i++)
                {
                    CSVGuide tempCsv = CSVGuide.data_list[keys_list[i]];
                    if (tempCsv.group < tmp_guide.group)
                    {
                        is_need_continue = true;
                        continue_levelId = tmp_guide.limit_level;
                        break;
                    }
                    
                }
            }
        }

        /// <summary>
        /// True for IDs up to Force_LevelID or equal to the plot level.
        /// </summary>
        private bool IsLevelIDForceGuide(int _level_id)
        {
            return _level_id <= Force_LevelID || _level_id == Singleton<LevelDataManager>.Instance.PlotLevelID;
        }

        private bool IsLevelIDProtectGuide(int _level_id)
        {
            return _level_id <= Protect_LevelID || _level_id == Singleton<LevelDataManager>.Instance.PlotLevelID;
        }

        /// <summary>
        /// The continue prompt wins on any non-Login event and is consumed before opening, while
        /// the front step stays pending for a later check. Otherwise the front step opens, and the
        /// result is whatever OpenGuide returns.
        /// </summary>
        public bool CheckGuide(EGuideCheckWhen _when, object _data_obj = null)
        {
        if (IsGuideWillTrigger(_when, _data_obj))
        {
            if (is_need_continue &&_when != EGuideCheckWhen.Login)
            {
                is_need_continue = false;
                ForceOpenGuide(EGuideType.ContinueBattle, continue_levelId);
                return true;
            }

            CSVGuide tmp_guide = guide_list[0];
            return OpenGuide(tmp_guide, GetGuideType(tmp_guide.guide_id), _when);
        }
        return false;
    }

    /// <summary>
    /// Checks run in this order: global gates, continue prompt, type lookup, monster filters, event
    /// match, then level conditions. Rotate-weapon and shield steps need _data_obj to be a
    /// CSVMonster, and LevelIntroduce needs a Level.
    /// </summary>
    public bool IsGuideWillTrigger(EGuideCheckWhen _when, object _data_obj = null)
    {
        if (is_needGuide == false)
        {
            return false;
        }

        if (is_inGuideing == true)
        {
            return false;
        }
        if (is_need_continue == true && _when != EGuideCheckWhen.Login)
        {
            return true;
        }


        CSVGuide tmp_guide = guide_list[0];
        EGuideType tmp_type = GetGuideType(tmp_guide.guide_id);
        if (tmp_type == EGuideType.None)
        {
            return false;
        }

        // Guide 3001 fires only for monster 50101 and guide 4001 only for monster 21305; any other
        // monster rejects them.
        if (tmp_type == EGuideType.BattleRotateWeapon)
        {
            if (_data_obj == null || !(_data_obj is CSVMonster))
            {
                return false;
            }

            CSVMonster condition_csv_monster = _data_obj as CSVMonster;
            if ((tmp_guide.guide_id == 3001 && condition_csv_monster.monster_id != 50101)
                ||(tmp_guide.guide_id == 4001 && condition_csv_monster.monster_id != 21305))
            {
                return false;
            }
        }
        if(tmp_type == EGuideType.Sheild)
        {
            if (_data_obj == null || !(_data_obj is CSVMonster))
            {
                return false;
            }

            CSVMonster condition_csv_monster = _data_obj as CSVMonster;
            // The shield step accepts only monster 40102.
            if (condition_csv_monster.monster_id != 40102)
            {
                return false;
            }
        }

        // The table stores the event as an int, so it is compared with the enum's numeric value.
        if (tmp_guide.@when != (int)_when)
        {
            return false;
        }

        // A limit_level of 0 or less adds no level condition, so a matching event alone triggers
        // the step.
        if (tmp_guide.limit_level > 0)
        {
            switch (_when)
            {
                // Login and Endless view events accept the step without any level check.
                case EGuideCheckWhen.Login:
                    return true;
               case  EGuideCheckWhen.Pop_MainViewUI:
                    // Main view and normal level view need the limit level passed in Normal mode.
                    if (!CheckLevelPass(tmp_guide.limit_level))
                    {
                        return false;
                    }
                    break;
                case EGuideCheckWhen.Pop_LevelViewUI_Normal:
                    if (!CheckLevelPass(tmp_guide.limit_level))
                    {
                        return false;
                    }
                    break;
                case EGuideCheckWhen.Pop_LevelViewUI_LevelIntroduce:
                    // Fires only when the Level handed in as _data_obj is the step's limit level.
                    Level condition_Level = _data_obj as Level;
                    if (condition_Level.LevelID != tmp_guide.limit_level)
                    {
                        return false;
                    }
                    break;
                case EGuideCheckWhen.Pop_LevelViewUI_Endless:
                    return true;
                  
                case  EGuideCheckWhen.Start_Battle:
                case EGuideCheckWhen.Battle_SpawnMonster:
                case EGuideCheckWhen.Battle_MonsterIntroduceOver:
                case EGuideCheckWhen.Battle_DestoryAllMonster:
                case EGuideCheckWhen.Pop_Battle_ResultViewUI:
                    // The current battle must be the limit level, and it must also be passed when
                    // limit_state is 2.
                    if (!CheckLevel(tmp_guide.limit_level, tmp_guide.limit_state == 2))
                    {
                        return false;
                    }
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// True only during a battle on a Normal level while guides remain, with both the current level
    /// and the front step's limit level in the protect set. Example: in level 5 with the front
    /// limited to level 4 it is true; limited to level 8 it is false.
    /// </summary>
    public bool IsCurGuideProtectLevel()
    {
        if (Global.CurBattle == null)
        {
            return false;
        }

        if (Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Normal)
        {
            if (IsNeedGuide == true)
            {
                int cur_levelID = Singleton<LevelDataManager>.Instance.TempBattleLevel.LevelID;
                if (IsLevelIDProtectGuide(cur_levelID))
                {
                    CSVGuide tmpGuide = guide_list[0];
                    int tmp_limit_level = tmpGuide.limit_level;
                    if (IsLevelIDProtectGuide(tmp_limit_level))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as IsCurGuideProtectLevel but with the force set: current level 2 with the front
    /// limited to level 1 is true, and current level 3 is false unless it is the plot level.
    /// </summary>
    public bool IsCurForceGuideLevel()
    {
        if (Global.CurBattle == null)
        {
            return false;
        }

        if (Singleton<LevelDataManager>.Instance.LevelType == ELevelType.Normal)
        {
            if (IsNeedGuide == true)
            {
                int cur_levelID = Singleton<LevelDataManager>.Instance.TempBattleLevel.LevelID;
                if (IsLevelIDForceGuide(cur_levelID))
                {
                    CSVGuide tmpGuide = guide_list[0];
                    int tmp_limit_level = tmpGuide.limit_level;
                    if (IsLevelIDForceGuide(tmp_limit_level))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Opens a guide of the given type without touching guide_list or is_needGuide; the data object
    /// goes straight to UIGuide.OpenGuide. The AutoDestoryBySceneChange component is added here but
    /// not in OpenGuide.
    /// </summary>
    public bool ForceOpenGuide(EGuideType _type, object _data_obj = null)
    {
        string strAssetName = string.Format("UI/Prefab/Guide/Guide_{0}", _type.ToString());
        UIGuide uiGuide = null;
        GameObject guideGo = null;
        guideGo = UnityEngine.Object.Instantiate(Resources.Load(strAssetName)) as GameObject;
        if (guideGo == null)
        {
            return false;
        }
        uiGuide = guideGo.GetComponent<UIGuide>();
        if (uiGuide == null)
        {
            return false;
        }
        Singleton<UITool>.Instance.InsertUI(guideGo.transform, EUIDepth.Transitions);
        guideGo.AddComponent<AutoDestoryBySceneChange>();
        uiGuide.guide_type = _type;
        uiGuide.OpenGuide(null, _data_obj);
        return true;
    }

    /// <summary>
    /// Delegates to the current guide and does nothing when none is set.
    /// </summary>
    public void CloseGuide()
    {
        if (cur_guide == null)
        {
            return;
        }
        cur_guide.CloseGuide();
    }
    //return the new level id
    public int JumpAllGuide()
    {
        CloseGuide();
        int newlevelID = -1;
        if (keys_list.Count > 0)
        {
            // Walking backwards makes the first match the last entry in table order that has a
            // positive limit_level.
            for (int i = keys_list.Count-1; i>=0; i--)
            {
                CSVGuide tempCsv = CSVGuide.data_list[keys_list[i]];
                if (tempCsv != null && tempCsv.limit_level > 0)
                {
                    newlevelID = tempCsv.limit_level;
                    break;
                }
            }
        }

        guide_list.Clear();
        is_needGuide = false;
        // With guide_list empty, GetGuideStr now writes a 0 for every step when data is next
        // saved.
        Singleton<DataCenter>.Instance.IsSaveData = true;

        // 如果玩家新手过关时,直接跳过新手引导,需要刷新关卡界面
        Singleton<EventManager>.Instance.NotifyRefreshJumpGuide();
        return newlevelID;
    }

    /// <summary>
    /// Scans the whole pending list, not just the front, so it stays true while any step of that
    /// type remains.
    /// </summary>
    public bool IsIncludeGuide(EGuideType _type)
    {
        if (guide_list == null || guide_list.Count == 0)
        {
            return false;
        }

        for (int i = 0; i < guide_list.Count; i++)
        {
            EGuideType type_tmp = GetGuideType(guide_list[i].guide_id);

            if(_type == type_tmp)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True while a rotate-weapon step is still pending and the current guide is absent or of
    /// another type.
    /// </summary>
    public bool IsGuideLimitRoateWeapon()
    {
        if (IsIncludeGuide(EGuideType.BattleRotateWeapon))
        {
            if (CurGuide == null || CurGuide != null && CurGuide.guide_type != EGuideType.BattleRotateWeapon)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Asks ResourceManager to cache one object and load one asset by numeric ID ahead of use.
    /// </summary>
    public void ChacheUI()
    {
        Singleton<ResourceManager>.Instance.CacheObject(8000012, 1);
        Singleton<ResourceManager>.Instance.LoadAsset(8020015);
    }

        /// <summary>
        /// Writes writer["GuideData"]["info"] as the flag string from GetGuideStr; any failure is
        /// rethrown as a plain Exception with the message "Save Guide Error".
        /// </summary>
        public void Save_Data(JsonData writer)
        {
        try
        {
            writer["GuideData"] = new JsonData();
            JsonData guideWriter = writer["GuideData"];

            guideWriter["info"] = GetGuideStr();
        }
        catch
        {
            throw new Exception("Save Guide Error");
        }
        
    }

        /// <summary>
        /// Passes string.Empty as the fallback for info, and an empty string makes Load queue every
        /// step with no correction.
        /// </summary>
        public void Load_Data(JsonData reader)
        {
            JsonData guideReader = Utility.FixJsonData(reader, "GuideData", null);
            Load(Utility.FixJsonDataToString(guideReader, "info", string.Empty));
        }

        /// <summary>
        /// Queues every table step like Load's empty-input path, but skips CorrectGuide and does
        /// not first reset is_needGuide; it only sets it true when the table has entries.
        /// </summary>
        public void InitLogin_Data()
        {
            ReadCSV();
            guide_list = new List<CSVGuide>();
            int count = keys_list.Count;

            
            for (int i = 0; i < count; i++)
            {
                guide_list.Add(CSVGuide.data_list[keys_list[i]]);
            }
            
            if (guide_list.Count > 0)
            {
                is_needGuide = true;
            }
        }
    }
