/*
 * Grants the rewards of claimed tasks and achievements. Each reward is routed by type to
 * ServerPlayerManager or ServerEquipManager; then a sound plays, the entry is marked finished and
 * EventManager is notified. It also re-runs the equipment-related achievement and main-task checks
 * from ServerEquipManager's grade, strengthen-level and weapon tallies. Platform game achievements
 * are passed straight to the Platform agent.
 */
using UnityEngine;
using System.Collections;
using LorbeVik;

namespace Local
{
    public class ServerTaskManager : Singleton<ServerTaskManager>
    {

        public ServerTaskManager()
        {
        }


        /// <summary>
        /// 处理领取任务奖励
        /// </summary>
        public void HandleGetReward(TaskData _data)
        {
            // Reward types outside the switch are skipped. Only Money1 and Money3 also send
            // analytics with a source label. The result of HandleChangeMoney1 is not used.
            for (int i = 0; i < _data.RewardList.Count; i++)
            {
                RewardData reward = _data.RewardList[i];
                switch (reward.Type)
                {
                    case ERewardType.Money1:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
                        SingletonMono<Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "任务奖励", 2);
                        break;
                    case ERewardType.Money3:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
                        SingletonMono<Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "任务奖励");
                        break;
                    case ERewardType.Energy:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                        break;
                    case ERewardType.Exp:
                        Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                        break;
                    case ERewardType.Item:
                        Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                        break;
                }
            }

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
            // The state becomes finish only after every reward has been granted.
            _data.ChangeTaskState(TaskData.Enum_TaskState.finish);

            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyTaskGetReward(_data);
        }


        /// <summary>
        /// 处理领取成就奖励
        /// </summary>
        public void HandleAchieveGetReward(AchievementData _data)
        {
            // Mirrors HandleGetReward with achievement labels, and sets the finished state through
            // TaskData's state enum.
            for (int i = 0; i < _data.RewardList.Count; i++)
            {
                RewardData reward = _data.RewardList[i];
                switch (reward.Type)
                {
                    case ERewardType.Money1:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
                        SingletonMono<Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "成就奖励", 2);
                        break;
                    case ERewardType.Money3:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
                        SingletonMono<Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "成就奖励");
                        break;
                    case ERewardType.Energy:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                        break;
                    case ERewardType.Exp:
                        Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                        break;
                    case ERewardType.Item:
                        Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                        break;
                }
            }

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
            _data.ChangeTaskState(TaskData.Enum_TaskState.finish);

            // 刷新玩家信息
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
            Singleton<EventManager>.Instance.NotifyAchieveGetReward(_data);
        }


        /// <summary>
        /// Each grade sends the achievement its count and grade value, in that order, and the main
        /// task only the grade value. Purple also sends its count. Strengthen levels send their
        /// count and level in the same order.
        /// </summary>
        public void HandleEquipTaskCheck()
        {
            Player player = Global.MyPlayer;
            if (player == null)
            {
                return;
            }
            foreach (EItemGradeType _grade in Singleton<ServerEquipManager>.Instance.GradeDic.Keys)
            {
                // 成就 配件品质数量
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.EquipmentIntensify_num, new ArrayList() { Singleton<ServerEquipManager>.Instance.GradeDic[_grade], (int)_grade });
                // 主线
                Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.EquipLvCustom, new ArrayList() { (int)_grade });
                // 紫色的数量
                if (_grade == EItemGradeType.Purple)
                {
                    // 主线 
                    Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.EquipPurple, new ArrayList() { Singleton<ServerEquipManager>.Instance.GradeDic[_grade] });
                }
            }
            foreach (int _intensify in Singleton<ServerEquipManager>.Instance.IntensifyDic.Keys)
            {
                // 成就 配件强化等级
                Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.EquipmentIntensify_lvl, new ArrayList() { Singleton<ServerEquipManager>.Instance.IntensifyDic[_intensify], _intensify });
            }

            // 主线 武器数目
            Singleton<TaskManager>.Instance.CheckMainTask(EMainTaskType.EquipLvCustom, new ArrayList() { player.GetItemList(EItemType.Weapon).Count });
            // 成就 已拥有武器
            Singleton<TaskManager>.Instance.CheckAchievement(EAchievementType.OwnWeapon, new ArrayList() { Singleton<ServerEquipManager>.Instance.GunDic.Count });
        }


        /// <summary>
        /// 完成Google成就
        /// </summary>
        /// <param name="_type"></param>
        public void HandleEarnGameAchievement(EGameAchievementType _type)
        {
            // Both methods only forward to the Platform agent.
            SingletonMono<Platform>.Instance.Agent.EarnGameAchievement(_type);
        }

        public void HandleViewGameAchievement()
        {
            SingletonMono<Platform>.Instance.Agent.ViewGameAchievement();
        }
    }
}
