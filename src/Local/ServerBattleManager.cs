using System;
using System.Collections.Generic;
using UnityEngine;
using LorbeVik;

namespace Local
{
    public class ServerBattleManager:Singleton<ServerBattleManager>
    {
        /// <summary>
        /// Debug shortcut that ends the running battle early. It acts only while the battle is in
        /// its Update step; in any other step it logs the step and does nothing. The monster spawn
        /// info is logged before BattleOverSoon is called.
        /// </summary>
        public void CheatPassCurBattle()
        {
            BaseBattle _cur_battle = Global.CurBattle;
            if (null == _cur_battle)
            {
                return;
            }
            if (_cur_battle.Step != EBattleStep.Update)
            {
                Debug.LogWarning("Step != EBattleStep.Update, Step:" + _cur_battle.Step);
                return;
            }
            BattleMonsterManger _manager = _cur_battle.BattleMonsterManager;
            if (null != _manager)
            {
                Debug.LogWarning("[Monster Info]\t" + _manager.GetMonsterSpawnInfo());
            }
            _cur_battle.BattleOverSoon();
        }

        /// <summary>
        /// Starts a level battle for the player's fight hero. Guards run in order (player, unlocked
        /// hero, enough energy), then the entry energy is spent, the level is stored as the
        /// temporary battle level, and the battle is created, configured, given the hero and
        /// entered.
        /// </summary>
        public void HandleCreateBattle(Level _level)
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }
            GameHero _fight_hero = _me.FightHero;
            // Checked before anything is spent or created, as the endless battle does.
            if (null == _fight_hero || false == _fight_hero.IsUnlock)
            {
                return;
            }
            // The affordability test uses the level's own energy cost, but the amount spent next
            // is the fixed entry cost from the settings. The rest of the level cost is charged
            // only on a win, in HandleBattleResult.
            if (_me.Energy - _level.Energy < 0)
            {
                Singleton<ServerPlayerManager>.Instance.NotEnoughEnergy();
                return;
            }
            _me.ChangeEnegry(-CSVHelper.GetSettingIntValue(ESettingType.Enter_Level_Enegry)); //不管最后是否通关都消耗正常能量绝对不能消耗完后续进度能量

            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            // HandleBattleResult later reads this stored level back through TempBattleLevel, so it
            // must be set before the battle starts.
            Singleton<LevelDataManager>.Instance.SetTempBattleLevel(_level);
            if (Singleton<LevelDataManager>.Instance.TempBattleLevel == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (_level == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            Singleton<DataCenter>.Instance.InitDropItem();
            // The battle type comes from LevelDataManager.LevelType, while the switch below uses
            // _level.LevelType. The as-casts assume the two agree; a level type not listed in the
            // switch gets no SetParam call.
            BaseBattle _battle = Global.CreateBattle(Singleton<LevelDataManager>.Instance.LevelType);
            switch (_level.LevelType)
            {
                case ELevelType.Normal:
                    {
                        NormalBattle _normal_battle = _battle as NormalBattle;
                        _normal_battle.SetParam(_level);
                        break;
                    }
                case ELevelType.Elite:
                    {
                        EliteBattle _elite_battle = _battle as EliteBattle;
                        _elite_battle.SetParam(_level);
                        break;
                    }
                case ELevelType.Purgatory:
                    {
                        PurgareBattle _purgatory_battle = _battle as PurgareBattle;
                        _purgatory_battle.SetParam(_level);
                        break;
                    }
            }

            // The same analytics call is also made on a win and on a loss, each time with a
            // different third argument.
            SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(_level.LevelShotName, _level.ID, 2, 0, 0);

            // The player's hero is built from the fight hero's equipment and data, then added to
            // the battle as an actor. The endless battle builds its hero the same way.
            BattleHero _main_card = new BattleHero();
            _main_card.InitParamBattleHero(BaseBattle.UniqueObjID, 1, _fight_hero.EquipList, _fight_hero.HeroData);
            _battle.AddActor(_main_card);

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.FightSound, 1);
            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.FightVoice, 1);

            // The switch to the battle state comes last, so the battle and its hero are fully set
            // up before the battle state begins.
            Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_BATTLE, StateTransform.TransformType.Nothing);
        }



        /// <summary>
        /// Starts an endless battle. Unlike a level, it checks and spends no energy. The temporary
        /// battle level is cleared to null, so HandleBattleResult must not be used for this battle.
        /// </summary>
        public void HandleCreateEndlessBattle()
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            GameHero _fight_hero = _me.FightHero;
            if (null == _fight_hero || false == _fight_hero.IsUnlock)
            {
                return;
            }

            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            Singleton<LevelDataManager>.Instance.SetTempBattleLevel(null);

            Singleton<DataCenter>.Instance.InitDropItem();

            BaseBattle _battle = Global.CreateBattle(Singleton<LevelDataManager>.Instance.LevelType);
            // The three bonus percentages are read from the bought endless items before
            // ClearAllEndlessBattleItem runs. Swapping these steps would pass zero or empty
            // bonuses into SetParam.
            float _add_hp_per = _me.GetEndlessBattleItemAddtion(EEndLessBuyItemType.HpAddition);
            float _add_damage_per = _me.GetEndlessBattleItemAddtion(EEndLessBuyItemType.DamageAddition);
            float _add_score_per = _me.GetEndlessBattleItemAddtion(EEndLessBuyItemType.ScoreAddition);
            EndlessBattle _endless_battle = _battle as EndlessBattle;
            _endless_battle.SetParam(_add_hp_per, _add_damage_per, _add_score_per);

            // Bought items, the free-wish flag and the entry counter are reset or updated once per
            // entry, after the bonuses have been applied.
            _me.ClearAllEndlessBattleItem();
            _me.HasBuyFreeWish = false;
            _me.EndLessEnterCount++;

            BattleHero _main_card = new BattleHero();
            _main_card.InitParamBattleHero(BaseBattle.UniqueObjID, 1, _fight_hero.EquipList, _fight_hero.HeroData);
            _battle.AddActor(_main_card);

            //任务 累计进入无尽模式
            Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.Double, 1);

            Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_BATTLE, StateTransform.TransformType.Nothing);
        }

        /// <summary>
        /// Settles a level battle using the level stored by HandleCreateBattle. On a loss only an
        /// analytics event is sent, so the entry energy spent at the start stays spent.
        /// </summary>
        public void HandleBattleResult(bool _is_win)
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (_is_win)
            {
                Level _level = Singleton<LevelDataManager>.Instance.TempBattleLevel;

                if (_level.IsBoss)
                {
                    //成就 击败BOSS
                    Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.BeatBoss, 1);
                }

                BaseBattle _battle = Global.CurBattle;
                int _score = _battle.Score;
                // The HP fraction is computed in floats. Integer division would give 0 for
                // anything below full HP; for example, 60 of 100 HP gives 0.6.
                _level.SetStar(_score, (float)_battle.SelfActor.HP / (float)_battle.SelfActor.HPMax);

                if (_level.CurrentStar == 3)
                {
                    //成就 获得3星评价
                    Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.ThreeStar, 1);
                }

                // A perfect clear means the hero ends at exactly maximum HP. A hero who was
                // damaged and then healed back to full still counts.
                if (_battle.SelfActor.HP == _battle.SelfActor.HPMax)
                {
                    //成就 完美通关
                    Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.PerfectClear, 1);
                }

                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(_level.LevelShotName, _level.ID, 3, _level.Star, _battle.ResurrectCount);

                //增加通关获得的金币
                _battle.AddGold(_level.Gold);
                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(_battle.Gold);
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(_battle.Gold, "通关奖励");

                //增加通关奖励经验
                Singleton<ServerPlayerManager>.Instance.HandleAddExp(_level.Exp);

                int clothNum = 0;
                //关卡掉落
                Dictionary<ItemActor, int> firstList = new Dictionary<ItemActor, int>();
                List<RewardData> _list = Singleton<LevelDataManager>.Instance.GetFirstDropItem();
                // First-clear rewards are granted only when the level state is UnLock or the level
                // is special. This state is read before PassLevel at the end of the method, which
                // is why PassLevel runs last.
                if (_level.LevelState == ELevelStateType.UnLock || Singleton<LevelDataManager>.Instance.IsSpecialLevel(_level.LevelID))
                {
                    // Each first-drop entry is granted with its listed count. Entries whose item
                    // ID gives a null ItemActor are skipped.
                    for (int i = 0; i < _list.Count; i++)
                    {
                        ItemActor m_actor = ItemActor.Create(_list[i].ItemID, 1);
                        if (m_actor != null)
                        {
                            Singleton<ServerEquipManager>.Instance.HandleAddItem(m_actor.ItemData.ItemID, _list[i].Num);
                            CompareItem(firstList, m_actor, _list[i].Num);
                            if (m_actor.ItemType == EItemType.Weapon)
                            {
                                clothNum++;
                            }
                        }
                    }

                }
                Singleton<DataCenter>.Instance.SetFirstRewardDic(firstList);

                Dictionary<ItemActor, int> normalList = new Dictionary<ItemActor, int>();
                //掉落关卡物品
                List<DropItemData> _dropItem = Singleton<LevelDataManager>.Instance.GetDropItem();
                // One weighted roll is made per item box earned in the battle. Each entry's rate
                // covers a slice of the range starting at 0. For example, rates 30, 50 and 20
                // cover the slices 0–29, 30–79 and 80–99, so a roll of 45 lands in the second
                // slice.
                for (int i = 0; i < _battle.ItemBox; i++)
                {
                    // The roll's upper bound is the level's TotalRote, not a sum computed here. A
                    // roll at or beyond the sum of the drop rates matches no entry and gives no
                    // item.
                    int _num = UnityEngine.Random.Range(0, _level.TotalRote);
                    int _rote = 0;
                    for (int j = 0; j < _dropItem.Count; j++)
                    {
                        if (_num >= _rote && _num < _rote + _dropItem[j].rate)
                        {
                            ItemActor m_actor = ItemActor.Create(_dropItem[j].item_id, 1);
                            // If the matched item cannot be created, the loop does not break.
                            // Later slices all start above _num, so that box yields nothing.
                            if (m_actor != null)
                            {
                                CompareItem(normalList, m_actor, 1);
                                Singleton<ServerEquipManager>.Instance.HandleAddItem(m_actor);
                                if (m_actor.ItemType == EItemType.Weapon)
                                {
                                    clothNum++;
                                }
                                break;
                            }
                        }
                        _rote += _dropItem[j].rate;
                    }
                }
                Singleton<DataCenter>.Instance.SetDropItemDic(normalList);
                Singleton<DataCenter>.Instance.NewWeaponCount = clothNum;

                // The net energy for a won level equals the level's cost. For example, with a
                // level cost of 6 and an entry cost of 2, 2 is spent at start and 6 − 2 = 4 here,
                // for a total of 6.
                _level.CurrLimitCount++;
                // 要扣除正常能量和关卡本身能量 不要扣除两倍
                _me.ChangeEnegry(-_level.Energy + CSVHelper.GetSettingIntValue(ESettingType.Enter_Level_Enegry));

                Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
                Singleton<LevelDataManager>.Instance.PassLevel(_level);
            }
            else
            {
                Level _level = Singleton<LevelDataManager>.Instance.TempBattleLevel;

                BaseBattle _battle = Global.CurBattle;
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendLevelInfo(_level.LevelShotName, _level.ID, 4, 0, _battle.ResurrectCount);
            }
        }

        /// <summary>
        /// Settles a finished endless run. It updates the score record, the total score and the
        /// best wave, then converts the score into gold. Best wave is updated only when the current
        /// battle really is an EndlessBattle.
        /// </summary>
        public void HandleEndlessBattleResult()
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            BaseBattle _battle = Global.CurBattle;
            int _score = _battle.Score;
            _me.RefrenshEndLessScoreRecord(_score);
            _me.EndLessScoreTotal += _score;
            EndlessBattle _end_less_battle = _battle as EndlessBattle;
            if (null != _end_less_battle)
            {
                int _wave_record = _end_less_battle.WaveRecord;
                if (_me.EndLessWaveRecord < _wave_record)
                {
                    _me.EndLessWaveRecord = _wave_record;
                }
            }

            //任务 挑战成功积分大于X
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.NumberAbove, _me.EndLessScoreRecord);

            float _exchange_a = Utility.StrToFloat(CSVHelper.GetSettingStrValue(ESettingType.EndLessBattle_ScoreExchangeMoney_A), 1);
            float _exchange_b = Utility.StrToFloat(CSVHelper.GetSettingStrValue(ESettingType.EndLessBattle_ScoreExchangeMoney_B), 1);
            //根据总积分计算获得的金币
            int _add_money = (int)(Mathf.Pow(_score, _exchange_a) * _exchange_b);
            _battle.AddGold(_add_money);

            _me.EndLessGoldTotal += _add_money;

            // As in level results, the whole battle gold total is paid out, which includes the
            // converted score.
            Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(_battle.Gold);
            SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(_battle.Gold, "无尽模式通关奖励");

            SingletonMono<LorbeVik.Platform>.Instance.Agent.SendEndlessInfo();

            //成就 无尽模式次数
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.EndlessGameNum, 1);
        }

        //一轮无尽模式结束
        public void HandleEndlessBattlePhaseResult()
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            BaseBattle _battle = Global.CurBattle;
            int _score = _battle.Score;
            _me.RefrenshEndLessScoreRecord(_score);

            //任务 挑战成功积分大于X
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.NumberAbove, _me.EndLessScoreRecord);
            //成就 击败BOSS
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.BeatBoss, 1);

            int clothNum = 0;
            //计算无尽模式掉落
            List<DropItemData> _dropItem = Singleton<LevelDataManager>.Instance.GetDropItem();
            Dictionary<ItemActor, int> _dic = new Dictionary<ItemActor, int>();
            if (null != _dropItem && _dropItem.Count > 0)
            {
                // Unlike HandleBattleResult, the roll range here is the actual sum of the rates.
                // An empty or null list, or a total of 0, skips the roll, which keeps Random.Range
                // from getting an empty range.
                int totalRote = 0;
                for (int i = 0; i < _dropItem.Count; i++)
                {
                    totalRote += _dropItem[i].rate;
                }
                if (totalRote > 0)
                {
                    int _num = UnityEngine.Random.Range(0, totalRote);
                    int _rote = 0;
                    for (int j = 0; j < _dropItem.Count; j++)
                    {
                        int _rate = _dropItem[j].rate;
                        if (_num >= _rote && _num < _rote + _rate)
                        {
                            ItemActor m_actor = ItemActor.Create(_dropItem[j].item_id, 1);
                            if (m_actor != null)
                            {
                                Singleton<ServerEquipManager>.Instance.HandleAddItem(m_actor);
                                if (m_actor.ItemType == EItemType.Weapon)
                                {
                                    clothNum++;
                                }
                                CompareItem(_dic, m_actor, 1);
                                // The item goes into two places. AddDropItme adds it to
                                // DataCenter's running drop record, while _dic holds only this
                                // phase's drops for SetPhaseDropItemDic.
                                Singleton<DataCenter>.Instance.AddDropItme(m_actor,1);
                                break;
                            }
                        }
                        _rote += _rate;
                    }
                }
            }
            Singleton<DataCenter>.Instance.SetPhaseDropItemDic(_dic);
            // This overwrites NewWeaponCount with the count for this phase only, 0 or 1.
            Singleton<DataCenter>.Instance.NewWeaponCount = clothNum;
        }

        /// <summary>
        /// Adds _num of an item to a reward dictionary, merging by ItemID because each ItemActor is
        /// a separate object. It returns true when an existing entry with the same ItemID was
        /// increased. It returns false when a new key was added or when either argument is null, in
        /// which case nothing changes.
        /// </summary>
        private bool CompareItem(Dictionary<ItemActor, int> _dic, ItemActor _item, int _num = 1)
        {
            if (_item == null)
            {
                return false;
            }
            if (_dic == null)
            {
                return false;
            }
            // The keys are copied first, so the dictionary is written to after the copy rather
            // than while its key collection is being enumerated.
            List<ItemActor> _list_key = new List<ItemActor>(_dic.Keys);
            for (int i = 0; i < _list_key.Count; i++)
            {
                if (_list_key[i].ItemData.ItemID == _item.ItemData.ItemID)
                {
                    _dic[_list_key[i]] += _num;
                    return true;
                }
            }
            _dic.Add(_item, _num);
            return false;
        }

        /// <summary>
        /// 广告免费买复活（每天只有三次）
        /// 结果一定是成功
        /// </summary>
        public void HandleWatchAdBuyLife()
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // The daily counter and today's date string are recorded before the revive. The method
            // itself does not check this counter, and it always reports success.
            _me.TodayAdReviveTimes++;
            _me.LastAdReviveDay = DateTime.Today.ToString();

            // The revive targets the current battle's own actor, so a battle must be running when
            // this is called.
            Global.CurBattle.SelfActor.ReviveHero();

            Singleton<BattleEventManager>.Instance.NotifyEndlessBuyLifeResult(true);
            Singleton<EventManager>.Instance.NotifyRefreshWatchAd();
        }

        /// <summary>
        /// 花钱买复活
        /// </summary>
        public void HandleBattleBuyLife()
        {
            Player _me = Global.MyPlayer;
            if (null == _me)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // The revive price comes from the current battle and is compared with Money1. When
            // there is too little, nothing is charged and no revive happens.
            int _cost = Global.CurBattle.GetBuyLiftCost();

            if (_me.Money1 >= _cost)
            {
                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-_cost);
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(_cost,"购买生命",-1,1);

                Global.CurBattle.SelfActor.ReviveHero();

                Singleton<BattleEventManager>.Instance.NotifyEndlessBuyLifeResult(true);

                // BuyRelive keeps a running total of everything paid for revives, not a count of
                // purchases.
                _me.BuyRelive += _cost;
            }
            else
            {
                //钻石不够,弹出提示框
                Singleton<ServerPlayerManager>.Instance.BuyLifeNotEnoughMoney1();
            }
        }
    }
}
