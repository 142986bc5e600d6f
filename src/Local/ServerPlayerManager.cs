/*
 * Changes the local player's diamonds (Money1), gold (Money3), energy and experience, and runs the
 * purchases built from them. Each handler reads Global.MyPlayer and returns early when it is null.
 * It then changes the Player, reports progress to TaskManager and fires EventManager refreshes.
 * The purchase methods check the price, call these change handlers and report through the Platform
 * agent. The tip methods show CSV texts, and the level and task managers also call into these
 * handlers.
 */
using UnityEngine;
using System.Collections;
using LorbeVik;

namespace Local
{
    public class ServerPlayerManager : Singleton<ServerPlayerManager>
    {
        public ServerPlayerManager()
        {
        }

        /// <summary>
        /// For a skipped guide at level 7, CheatLevel is called with 8, so every level below 8 is
        /// passed and level 8 is unlocked.
        /// </summary>
        public void CheatJumpGuide()
        {
            // A negative level means there was no guide to skip, so the story and levels are
            // left as they are.
            int curLevelID = Singleton<GuideManager>.Instance.JumpAllGuide();
            if (curLevelID < 0)
            {
                return;
            }
            // 当前指引中的章节数据
            Singleton<StoryManager>.Instance.JumpAllStory();
            // 当前指引中的关卡ID（下一关）
            Singleton<ServerLevelManager>.Instance.CheatLevel(curLevelID + 1, false);
        }

        /// <summary>
        /// A recharge ID seen before pays send, a new one pays get, and dsp1 is added either way.
        /// For example, with get 60, send 70 and dsp1 10, the first purchase gives 70 and repeats
        /// give 80. The ID is recorded only afterwards, so the first purchase uses get.
        /// </summary>
        public void HandleRechageMoney1(CSVRecharge _recharge)
        {
            int value = (Global.MyPlayer.HasRecharged(_recharge.id) ? _recharge.send : _recharge.get) + _recharge.dsp1;
            if (HandleChangeMoney1(value))
            {
                SingletonMono<Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(value, "充值钻石", 1);
                SingletonMono<Platform>.Instance.Agent.SendReceipt(_recharge.good_id.ToString());
                SingletonMono<Platform>.Instance.Agent.SendRechargeGood(_recharge, value); //充值成功上送
                // Stores local time as a formatted string.
                Global.MyPlayer.LastRechargeDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");     // 最后充值时间

                Global.MyPlayer.AddRechargeID(_recharge.id);
                Global.MyPlayer.PayCount++;
                Global.MyPlayer.PayTotal += _recharge.cost;

                Singleton<EventManager>.Instance.NotifyBuyGemSucces();

                // The achievement receives the diamonds granted, not the cost.
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.RechargeAmount, new ArrayList() { value });
            }
        }


        // 处理钻石改变
        public bool HandleChangeMoney1(int _value)
        {
            // Returns false with no player, so callers such as HandleRechageMoney1 skip their
            // follow-up.
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return false;
            }

            // A spend the balance cannot cover is refused and counts nothing.
            if (!player.ChangeMoney1(_value)) return false;

            // A spend updates CostDiamond with its absolute size and raises UseGem by it: -50 adds
            // 50, because subtracting a negative adds. Zero or more counts as a gain.
            if (_value < 0)
            {
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.CostDiamond, new ArrayList() { Mathf.Abs(_value) });

                player.UseGem -= _value;
            }
            else
            {
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.GainDiamond, new ArrayList() { Mathf.Abs(_value) });
            }
            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyRefreshAllTaskData();

            return true;
        }

        // 处理金币改变
        public void HandleChangeMoney3(int _value)
        {
            // The result of ChangeMoney3 is not checked, so the achievement, UseGold and refresh
            // steps run on every call. A value of zero counts as GainGold.
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }

            player.ChangeMoney3(_value);

            Singleton<TaskManager>.Instance.CheckAchievement(_value < 0 ? EAchievementType.CostGold : EAchievementType.GainGold, new ArrayList() { Mathf.Abs(_value) });
            if (_value < 0)
            {
                // 消费金币
                player.UseGold -= _value;
            }

            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyRefreshAllTaskData();
        }

        // 处理体力改变
        public void HandleChangeEnegry(int _value)
        {
            // The result of ChangeEnegry is ignored here, and the refresh notifications always
            // fire.
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }

            player.ChangeEnegry(_value);
            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyRefreshAllTaskData();
        }

        // 处理经验增加
        public void HandleAddExp(int _exp)
        {
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }

            // Saves the experience and cap before the gain and the level change after it in
            // DataCenter. For example, Lv 5 to 7 stores TempUpgradeLv 2, and the upgrade report is
            // sent only when that is above zero.
            Singleton<DataCenter>.Instance.TempExpBefore = player.Exp;       // 增加经验之前
            Singleton<DataCenter>.Instance.TempExpBeforeMax = player.ExpMax;       // 增加经验之前
            int lvTemp = player.Lv;
            player.AddExp(_exp);

            // 临时数据
            Singleton<DataCenter>.Instance.TempUpgradeLv = player.Lv - lvTemp;    // 升级了

            // 等级数据上报
            if (Singleton<DataCenter>.Instance.TempUpgradeLv > 0)
            {
                SingletonMono<Platform>.Instance.Agent.SendUpgradeGood();
            }

            // Runs on every call with the current level, even without a level-up.
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.PlayerLvCustom, new ArrayList() { player.Lv });

            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyRefreshAllTaskData();
        }

        // 处理购买体力
        public void HandleRechargeEnergy(int _value, int _cost)
        {
            // The checks run in order: full energy, the daily buy limit from settings, then
            // diamonds. Energy is added before the diamonds are deducted; the balance was already
            // checked, so the deduction's result is not used.
            int buyEnergyMaxCount = CSVHelper.GetSettingIntValue(ESettingType.Buy_Energy_Max_Count);

            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }

            if (player.Energy >= player.EnergyMax)
            {
                EnergyFull();
                return;
            }
            if (player.BuyEnergyCount >= buyEnergyMaxCount)
            {
                NotEnoughBuyCount();
                return;
            }
            if (player.Money1 >= _cost)
            {
                // 增加体力
                HandleChangeEnegry(_value);
                // 扣除钻石
                HandleChangeMoney1(-_cost);

                SingletonMono<Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(_cost, "购买体力", -1, _value);
                Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.Energy, new ArrayList() { 1 });
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.RechargeEnergy, new ArrayList() { 1 });

                player.BuyEnergyCount++;
                player.BuyEnergy += _cost;
            }
            else
            {
                NotEnoughMoney1();
            }
        }


        // 处理购买金币
        public void HandleRechargeGold(int _addGold, int _cost)
        {
            // The test is cost > Money1, so a cost equal to the balance is allowed. When the
            // player is short, a box offers to open the gem recharge UI. The task checks fire
            // before the diamonds are deducted.
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }
            if (_cost > player.Money1)
            {
                Singleton<MessageManager>.Instance.AddMessageBox(CSVHelper.GetText(ETextType.Text_Common_Buy_Diamond), delegate() {
                    Singleton<UIHandler>.Instance.CreateUI<UIRechargeGem, UIRechargeGemMono>(EUIDepth.MainFront);
                });
                return;
            }

            Singleton<TaskManager>.Instance.CheckDailyTask(EDailyTaskType.Gold, new ArrayList() { 1 });
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.RecordGoldUse, new ArrayList() { 1 });

            HandleChangeMoney1(-_cost);
            HandleChangeMoney3(_addGold);
            SingletonMono<Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(_cost, "购买金币", -1, _addGold);
            SingletonMono<Platform>.Instance.Agent.SendGetCurrencyGood(_addGold, "购买金币");
            // BuyGold grows by the diamond cost, not by the gold received.
            player.BuyGold += _cost;
        }


        // 处理英雄升级
        public void HandleHeroAddLv(EHangerAttributeType _type)
        {
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }

            // The cost is read at the current attribute level. Gold is charged only if
            // AddAttributeLv returns true, and a refused level-up gives no tip.
            CSVHero_hanger hanger = player.FightHero.GetAttributeHanger(_type);
            if (player.Money3 >= hanger.cost)
            {
                if (player.FightHero.AddAttributeLv(_type))
                {
                    HandleChangeMoney3(-hanger.cost);
                    SingletonMono<Platform>.Instance.Agent.SendConsumeCurrencyGood(hanger.cost, "机库升级", -1, 1);
                    Singleton<EventManager>.Instance.NotifyHangarAddLv(true);
                    Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
                }
            }
            else
            {
                NotEnoughMoney3();
            }
        }


        /// <summary>
        /// 看广告获得钻石
        /// </summary>
        public void HandleWatchAdDiamond(int _value)
        {
            // Passes _value as the first argument to HandleGetItems with 1. It stores today's date
            // via DateTime.ToString, whose format follows the current culture, and adds one to
            // today's count.
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }
            Singleton<ServerEquipManager>.Instance.HandleGetItems(_value, 1);
            player.LastAdDiamondDay = System.DateTime.Today.ToString();
            player.SetTodayAdDiamondTimes(player.TodayAdDiamondTimes + 1);
            Singleton<EventManager>.Instance.NotifyRefreshWatchAd();
        }



        // 体力已满
        public void EnergyFull()
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Full_Energy));
        }

        // 达到最大购买体力次数
        public void NotEnoughBuyCount()
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Can_Not_Buy));
        }

        // 钻石不够
        public void NotEnoughMoney1()
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Enough_Gem));
        }

        // 钻石不够 购买生命
        public void BuyLifeNotEnoughMoney1()
        {
            // Tells the battle that the buy failed before showing the confirm box.
            Singleton<BattleEventManager>.Instance.NotifyEndlessBuyLifeResult(false);
            Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Battle_Buy_Diamond),
                delegate() {
                    Singleton<UIHandler>.Instance.CreateUI<UIRechargeGem, UIRechargeGemMono>(EUIDepth.MainFront);
                },
                null,
                true);
        }

        // 金币不够
        public void NotEnoughMoney3()
        {
            Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Enough_Gold));
        }

        // 体力不够
        public void NotEnoughEnergy()
        {
            // The player is read when the button is pressed, then the state moves to the world and
            // NeedOpenEnergy is set.
            Singleton<MessageManager>.Instance.AddMessageBox(CSVHelper.GetText(ETextType.Text_Go_Buy_Energy),
                delegate() {
                    Singleton<StateTransform>.Instance.TransformState(StateManager.StateDefine.STATE_WORLD);
                    Player player = Global.MyPlayer;
                    player.NeedOpenEnergy = true;
                });
        }

        
        /// <summary>
        /// Builds one tag from pay and level status. For example, PayCount 0 with Lv below MaxLv
        /// gives "not_pay:not_max_level".
        /// </summary>
        public void HandleSetPushTags()
        {
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }
            string payStatus = player.PayCount > 0 ? "pay" : "not_pay";
            string levelStatus = player.Lv >= player.MaxLv ? "max_level" : "not_max_level";
            SingletonMono<Platform>.Instance.Agent.SendPushTags(payStatus + ":" + levelStatus);
        }
    }
}
