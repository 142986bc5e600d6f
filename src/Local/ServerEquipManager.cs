/*
 * Handles the local player's equipment and item actions: cheat grants, equipping, selling,
 * resolving, advancing, intensifying, gem inlay and removal, gifts, endless-mode wishes and shop
 * purchases. Each public Handle method reads Global.MyPlayer, changes the player, hero or item,
 * then raises EventManager notifications so open panels refresh. Three tally dictionaries count
 * the player's weapons by grade, intensify count and gun type. InitWeaponStatistics rebuilds them
 * from the inventory, and every later change adjusts them through UpdateWeaponStatistics. Code
 * that changes a weapon's grade or intensify count removes the old tally first and adds the new
 * one after, and ServerTaskManager.HandleEquipTaskCheck reads the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Local
{
    /// <summary>
    /// Reached through Singleton&lt;ServerEquipManager&gt;.Instance. The gift-roll code below also
    /// calls HandleAddItem through that instance rather than through this.
    /// </summary>
    public class ServerEquipManager : Singleton<ServerEquipManager>
    {
        /// <summary>
        /// Number of weapons the player holds at each grade, kept in step by
        /// UpdateWeaponStatistics.
        /// </summary>
        private Dictionary<EItemGradeType, int> grade_dic = new Dictionary<EItemGradeType, int>();
        /// <summary>
        /// Number of weapons at each intensify count. The key is the weapon's IntensCount, not an
        /// item id.
        /// </summary>
        private Dictionary<int, int> intensify_dic = new Dictionary<int, int>();
        /// <summary>
        /// Number of weapons of each gun type.
        /// </summary>
        private Dictionary<EGunType, int> gun_dic = new Dictionary<EGunType, int>();

        /// <summary>
        /// The getters return the live dictionaries, not copies. Anything a caller writes into them
        /// changes the tallies.
        /// </summary>
        public Dictionary<EItemGradeType, int> GradeDic { get { return grade_dic; } }
        public Dictionary<int, int> IntensifyDic { get { return intensify_dic; } }
        public Dictionary<EGunType, int> GunDic { get { return gun_dic; } }

        /// <summary>
        /// Grants one instance of every row in the CSVItem table. Stuff items come as 100 copies
        /// because the loop checks each created actor's ItemType. The task check runs once after
        /// the whole batch rather than once per item.
        /// </summary>
        public void CheatAddAllEquip()
        {
            // Copies the table's values into a list so the loop can index them.
            List<CSVItem> list = new List<CSVItem>(CSVItem.data_list.Values);

            for (int i = 0; i < list.Count; i++)
            {
                ItemActor actor = ItemActor.Create(list[i].item_id);

                if (actor.ItemType == EItemType.Stuff)
                    CheatAddEquip(actor.ItemData.ItemID, 100);
                else
                    CheatAddEquip(actor.ItemData.ItemID);
            }

            Singleton<ServerTaskManager>.Instance.HandleEquipTaskCheck();
        }

        /// <summary>
        /// Creates _num separate ItemActor instances instead of one stack. Each is added to the
        /// player and counted in the weapon tallies, which UpdateWeaponStatistics ignores for
        /// non-weapons.
        /// </summary>
        public void CheatAddEquip(int _itemID, int _num = 1)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            for (int i = 0; i < _num; i++)
            {
                ItemActor actor = ItemActor.Create(_itemID);
                player.AddItem(actor);
                UpdateWeaponStatistics(actor);
            }
        }

        /// <summary>
        /// Rebuilds all three tallies from scratch out of the player's current Weapon list. It must
        /// run after the player is loaded, or it logs and leaves the old counts in place.
        /// </summary>
        public void InitWeaponStatistics()
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // Clearing first keeps a second call from doubling every count.
            grade_dic.Clear();
            intensify_dic.Clear();
            gun_dic.Clear();

            List<ItemActor> list = player.GetItemList(EItemType.Weapon);

            for (int i = 0; i < list.Count; i++)
            {
                UpdateWeaponStatistics(list[i]);
            }

            // Runs after the rebuild so task progress is checked against complete counts.
            Singleton<ServerTaskManager>.Instance.HandleEquipTaskCheck();
        }

        /// <summary>
        /// Moves the weapon's entry in each of the three tallies by _count: +1 when a weapon is
        /// gained, -1 when it is lost or about to change. A null or non-weapon item is ignored, so
        /// callers may pass any item. Because the keys come from the weapon's current Grade,
        /// IntensCount and GunType, the -1 call must come before those fields change and the +1
        /// call after.
        /// </summary>
        private void UpdateWeaponStatistics(ItemActor _data, int _count = 1)
        {
            if (_data == null || _data.ItemType != EItemType.Weapon)
                return;

            Utility.DictionaryAdd(grade_dic, _data.WeaponData.Grade, _count);
            Utility.DictionaryAdd(intensify_dic, _data.WeaponData.IntensCount, _count);
            Utility.DictionaryAdd(gun_dic, _data.WeaponData.GunType, _count);
        }

        /// <summary>
        /// Puts the item on the player's fighting hero and broadcasts a successful equip. The
        /// tallies are left alone because equipping does not change how many weapons exist.
        /// </summary>
        public void HandleEquipWeapon(ItemActor _item_actor)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            GameHero hero = player.FightHero;

            // No check that FightHero exists, so a player without one fails here.
            hero.AddItemData(_item_actor);

            Singleton<EventManager>.Instance.NotifyEquipWeaponResult(_item_actor, true);
            Singleton<EventManager>.Instance.NotifyRefreshEquipPanel();
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
        }

        /// <summary>
        /// Sells a weapon. The hero clean-up, notifications and tally decrement happen only when
        /// Player.SellItem reports success.
        /// </summary>
        public void HandleSellWeapon(ItemActor _item_actor)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (player.SellItem(_item_actor))
            {
                // An equipped weapon goes through HandleRemoveWeapon, which also sends the remove
                // result and plays the install sound. An unequipped one is just dropped from the
                // hero's item data with a panel refresh.
                if (_item_actor.IsEquip)
                {
                    HandleRemoveWeapon(_item_actor);
                }
                else
                {
                    player.FightHero.RemoveItemData(_item_actor);
                    Singleton<EventManager>.Instance.NotifyRefreshEquipPanel();
                }

                Singleton<EventManager>.Instance.NotifySellWeaponResult(true);
                Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

                // Runs last. The item's grade and intensify fields are unchanged by the sale, so
                // the same keys are decremented that were counted.
                UpdateWeaponStatistics(_item_actor, -1);
            }
        }

        /// <summary>
        /// Sells a non-weapon item. It refreshes the pack panel instead of the equip panel and
        /// leaves the weapon tallies alone.
        /// </summary>
        public void HandleSellItem(ItemActor _item_actor)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (player.SellItem(_item_actor))
            {
                player.FightHero.RemoveItemData(_item_actor);
                Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
                Singleton<EventManager>.Instance.NotifyRefreshPackPanel();
            }
        }

        /// <summary>
        /// Merges gems of one kind three to one into the gem named by CompoundGemID. Leftovers stay
        /// in the pack. Example: _count 7 gives newNum 2, uses 6 gems and adds 2 of the new gem,
        /// leaving 1.
        /// </summary>
        public void HandleCompoundSameGem(int _itemID, int _count)
        {
            int needNum = 3;
            ItemActor item = ItemActor.Create(_itemID);
            // Integer division, so any _count from 0 to 2 gives 0 and the method warns and stops.
            int newNum = _count / needNum;

            if (item == null || newNum <= 0)
            {
                Debug.LogWarning(newNum);
                return;
            }

            int newItemID = item.GemData.CompoundGemID;
            ItemActor newItem = ItemActor.Create(newItemID);

            // Checked before touching the inventory, so a missing compound target consumes
            // nothing.
            if (newItem == null)
                return;

            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // Uses only whole groups of three. If UseItem fails, nothing is added.
            if (!player.UseItem(_itemID, newNum * needNum))
                return;

            player.AddItem(newItemID, newNum);
            Singleton<EventManager>.Instance.NotifyRefreshPackPanel();
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.SyntheticGem, 1f);
        }

        /// <summary>
        /// Consumes _count of an item with no other effect. A failed use logs and skips the
        /// refresh.
        /// </summary>
        public void HandleUseStuff(int _itemID, int _count)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (!player.UseItem(_itemID, _count))
            {
                Debug.LogError(string.Empty);
                return;
            }

            Singleton<EventManager>.Instance.NotifyRefreshPackPanel();
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
        }

        /// <summary>
        /// Opens _count of a gift item and applies its reward list once. The rewards are not
        /// multiplied by _count. Currency, energy and experience rewards are always granted. Item
        /// rewards form a weighted draw, and at most one of them is granted.
        /// </summary>
        public void HandleUseGift(int _itemID, int _count)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // The gift is consumed before any reward is applied. If UseItem fails, the method
            // returns before any reward is given.
            if (!player.UseItem(_itemID, _count))
            {
                Debug.LogError(string.Empty);
                return;
            }

            // A new actor is created only to read the gift's reward table.
            List<GiftRewardData> list = ItemActor.Create(_itemID).GiftData.GiftItemList;
            List<RewardData> ownList = new List<RewardData>();
            int rate = 0;
            // Integer roll from 0 to 99, compared against the running total of item-entry rates.
            int random = UnityEngine.Random.Range(0, 100);
            bool isOwn = false;

            for (int i = 0; i < list.Count; i++)
            {
                RewardData reward = list[i].TransRewardData();

                // Null and empty entries are skipped before their rate is added, so their weight
                // never enters the draw.
                if (reward == null || reward.Num < 1)
                    continue;

                switch (reward.Type)
                {
                    case ERewardType.Money1:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
						// Reports the premium-currency gain to the platform agent with a gift
						// label.
						SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "礼包", 2);
                        break;
                    case ERewardType.Money3:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
						SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "礼包");
                        break;
                    case ERewardType.Energy:
                        Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                        break;
                    case ERewardType.Exp:
                        Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                        break;
                    case ERewardType.Item:
                        {
                            // This continue leaves the switch and moves to the next reward, so
                            // entries after a win and entries that lose the roll are never added
                            // to ownList and are not shown.
                            if (isOwn)
                                continue;

                            // Builds a cumulative weight. Example: item rates 30, 50, 20 with a
                            // roll of 45 give totals 30 (not above 45, skipped) then 80 (won), and
                            // the third entry is skipped by isOwn. With a roll of 99 and rates
                            // summing to 100, the last entry wins. If the rates sum to 100 or less
                            // and the roll is at or above that sum, no item is granted.
                            rate += list[i].Rate;

                            if (rate <= random)
                                continue;

                            isOwn = true;
                            Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                        }
                        break;
                }

                // Only granted rewards reach this line, so the popup lists exactly what the player
                // got.
                ownList.Add(reward);
            }

            // The reward popup is created only if something was granted. The pack and player
            // refreshes below run either way.
            if (ownList.Count > 0)
            {
                Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
                SingletonUI<UIOwnItem>.Instance.RefreshUI(ownList);
            }

            Singleton<EventManager>.Instance.NotifyRefreshPackPanel();
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
        }

        /// <summary>
        /// Breaks a weapon down into its ResolveStuff materials. The grant, tip, notification and
        /// tally decrement happen only when Player.ResolveItem succeeds.
        /// </summary>
        public void HandleResolveWeapon(ItemActor _item_actor)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (player.ResolveItem(_item_actor))
            {
                player.AddItem(_item_actor.WeaponData.ResolveStuff.id, _item_actor.WeaponData.ResolveStuff.num);

                // A separate actor is created only to get the material's display name for the tip,
                // formatted as name x count.
                ItemActor actor = ItemActor.Create(_item_actor.WeaponData.ResolveStuff.id);
                Singleton<MessageManager>.Instance.AddTips(string.Format("{0}x{1}", actor.ItemData.Name, _item_actor.WeaponData.ResolveStuff.num));

                Singleton<EventManager>.Instance.NotifyResolveWeaponResult(_item_actor);

                // The resolved weapon's keys are unchanged, so this removes the same entry the
                // weapon was counted under.
                UpdateWeaponStatistics(_item_actor, -1);
            }
        }

        /// <summary>
        /// Takes an equipped weapon off the fighting hero. An item that is not equipped is ignored
        /// before the player is even looked up.
        /// </summary>
        public void HandleRemoveWeapon(ItemActor _item_actor)
        {
            if (!_item_actor.IsEquip)
                return;

            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            GameHero hero = player.FightHero;

            hero.RemoveItemData(_item_actor);

            Singleton<EventManager>.Instance.NotifyRemoveWeaponResult(_item_actor);
            Singleton<EventManager>.Instance.NotifyRefreshEquipPanel();
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            // Removing plays the same WeaponInstall clip as installing.
            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.WeaponInstall, 1f);
        }

        /// <summary>
        /// Clears every item from the fighting hero in one step. It sends no per-item remove
        /// result, only the remove-all result.
        /// </summary>
        public void HandleRemoveAllWeapon()
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            GameHero hero = player.FightHero;
            hero.ClearAllItemData();

            Singleton<EventManager>.Instance.NotifyRefreshEquipPanel();
            Singleton<EventManager>.Instance.NotifyRemoveAllWeaponResult(true);
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
        }

        /// <summary>
        /// Raises a weapon's advance level when the player holds every required material. The
        /// sequence is: check all materials, un-count the weapon, consume the materials, advance,
        /// recompute battle power, re-count. The weapon then lands under its new grade in the
        /// tallies.
        /// </summary>
        public void HandleAdvancedWeapon(ItemActor _item)
        {
            if (_item == null)
                return;

            Player player = Global.MyPlayer;

            // Fails if any required material is short, so nothing is consumed unless all of them
            // are available. Unlike most handlers, Global.MyPlayer is used here without a null
            // check.
            if (_item.WeaponData.list_advance_stuff.Exists(a => player.GetItemNum(a.id) < a.num))
            {
                Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Enough_Stuff));
                return;
            }

            // Must run before AdvancedItem changes the weapon, so the old grade key is
            // decremented.
            UpdateWeaponStatistics(_item, -1);

            for (int i = 0; i < _item.WeaponData.list_advance_stuff.Count; i++)
            {
                StuffData data = _item.WeaponData.list_advance_stuff[i];

                player.RemoveItemInPack(data.id, data.num);
            }

            // Battle power is recomputed after the advance so it reflects the new stats.
            _item.WeaponData.AdvancedItem();
            _item.WeaponData.SetBattlePower();

            Singleton<EventManager>.Instance.NotifyRefreshItemAddLv(_item);
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            UpdateWeaponStatistics(_item);

            Singleton<ServerTaskManager>.Instance.HandleEquipTaskCheck();
        }

        /// <summary>
        /// Turns a fully intensified weapon into the weapon named by IntensifyWeaponID by
        /// re-initializing the same actor. It needs IntensCount of at least 10 times the weapon's
        /// Lv. Example: Lv 2 needs 20, so 19 is refused with a tip.
        /// </summary>
        public void HandleInnovatWeapon(ItemActor _item)
        {
            if (_item == null)
                return;

            if (_item.WeaponData.IntensCount < 10 * _item.WeaponData.Lv)
            {
                Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Can_Not_Innovat));
                return;
            }

            // InitData reloads the actor in place from the new id, so references held elsewhere
            // now point to the new weapon.
            _item.InitData(_item.WeaponData.IntensifyWeaponID);
            _item.WeaponData.SetBattlePower();

            Singleton<EventManager>.Instance.NotifyRefreshItemAddLv(_item);
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();
        }

        /// <summary>
        /// Raises a weapon's intensify count by _add, paid in Money3. The target count may not
        /// exceed the player's level. Example: IntensCount 8, _add 2 gives count 10, which is
        /// refused when player.Lv is 9.
        /// </summary>
        public void HandleIntentifyWeapon(ItemActor _item, int _add)
        {
            if (_item == null)
                return;

            int count = _item.WeaponData.IntensCount + _add;
            Player player = Global.MyPlayer;

            if (player.Lv < count)
            {
                Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Not_Enough_Level));
                return;
            }

            // The cost is priced for the target count, not the current one, and is read again from
            // the same call when it is deducted and reported.
            if (player.Money3 < _item.WeaponData.GetIntensifyMoney3Cost(count))
            {
                Singleton<ServerPlayerManager>.Instance.NotEnoughMoney3();
                return;
            }

            // Un-counts the weapon under its current intensify key before SetIntentCount changes
            // it. The +1 call after the change re-counts it under the new key.
            UpdateWeaponStatistics(_item, -1);

            Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(-_item.WeaponData.GetIntensifyMoney3Cost(count));
			// Reports the Money3 spent to the platform agent with an equipment-upgrade label,
			// passing _add as the last argument.
			SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeCurrencyGood(_item.WeaponData.GetIntensifyMoney3Cost(count), "装备强化", -1, _add);
            _item.WeaponData.SetIntentCount(_add);

            Singleton<EventManager>.Instance.NotifyRefreshItemAddLv(_item);
            Singleton<EventManager>.Instance.NotifyRefreshPlayerInfo();

            UpdateWeaponStatistics(_item);

            Singleton<ServerTaskManager>.Instance.HandleEquipTaskCheck();
        }

        /// <summary>
        /// Sets _gem into slot _pos of _equip. The gem's GemInsertCost decides which currency is
        /// checked and deducted: Money1 or Money3. A cost of any other type does nothing, with no
        /// inlay and no message.
        /// </summary>
        public void HandleInlayGem(ItemActor _equip, ItemActor _gem, int _pos)
        {
            if (_equip == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            Player player = Global.MyPlayer;

            // _gem and player are used without null checks. Only _equip is guarded.
            if (_gem.GemData.GemInsertCost.Type == ERewardType.Money1)
            {
                if (player.Money1 >= _gem.GemData.GemInsertCost.Num)
                {
                    // Currency is deducted and reported before the inlay, and nothing changes when
                    // the balance is short.
                    Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-_gem.GemData.GemInsertCost.Num);
					SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(_gem.GemData.GemInsertCost.Num, "镶嵌宝石", -1, 1);
                    _equip.WeaponData.InlayGem(_pos, _gem);

                    Singleton<EventManager>.Instance.NotifyRefreshGemInfo();

                    SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.MosaicGem, 1f);
                }
                else
                {
                    // Lets ServerPlayerManager react to the Money1 shortage. The inlay is not
                    // done.
                    Singleton<ServerPlayerManager>.Instance.NotEnoughMoney1();
                }
            }
            else if (_gem.GemData.GemInsertCost.Type == ERewardType.Money3)
            {
                if (player.Money3 >= _gem.GemData.GemInsertCost.Num)
                {
                    Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(-_gem.GemData.GemInsertCost.Num);
					SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeCurrencyGood(_gem.GemData.GemInsertCost.Num, "镶嵌宝石", -1, 1);
                    _equip.WeaponData.InlayGem(_pos, _gem);

                    Singleton<EventManager>.Instance.NotifyRefreshGemInfo();

                    SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.MosaicGem, 1f);
                }
                else
                {
                    Singleton<ServerPlayerManager>.Instance.NotEnoughMoney3();
                }
            }
        }

        /// <summary>
        /// Only guards against a null equipment and changes nothing beyond that.
        /// </summary>
        public void HandlePunch(ItemActor _equip, int _pos)
        {
            if (_equip == null)
            {
                Debug.LogError(string.Empty);
                return;
            }
        }

        /// <summary>
        /// Takes the gem out of slot _pos. The price is read from that gem's GemPullCost, so the
        /// slot must hold a gem. Like inlaying, only Money1 and Money3 costs do anything.
        /// </summary>
        public void HandleRemoveGem(ItemActor _equip, int _pos)
        {
            if (_equip == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            Player player = Global.MyPlayer;
            // GetGem's result is used without a null check.
            ItemActor gem = _equip.WeaponData.GetGem(_pos);

            if (gem.GemData.GemPullCost.Type == ERewardType.Money1)
            {
                if (player.Money1 >= gem.GemData.GemPullCost.Num)
                {
                    Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-gem.GemData.GemPullCost.Num);
					SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(gem.GemData.GemPullCost.Num, "移除宝石", -1, 1);
                    // The gem is removed only after its pull cost has been paid.
                    _equip.WeaponData.RemoveGem(_pos);

                    Singleton<EventManager>.Instance.NotifyRefreshGemInfo();
                }
                else
                {
                    Singleton<ServerPlayerManager>.Instance.NotEnoughMoney1();
                }
            }
            else if (gem.GemData.GemPullCost.Type == ERewardType.Money3)
            {
                if (player.Money3 >= gem.GemData.GemPullCost.Num)
                {
                    Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(-gem.GemData.GemPullCost.Num);
					SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeCurrencyGood(gem.GemData.GemPullCost.Num, "移除宝石", -1, 1);
                    _equip.WeaponData.RemoveGem(_pos);

                    Singleton<EventManager>.Instance.NotifyRefreshGemInfo();
                }
                else
                {
                    Singleton<ServerPlayerManager>.Instance.NotEnoughMoney3();
                }
            }
        }

        /// <summary>
        /// Adds an existing actor to the player, checks whether it should trigger a new-item intro,
        /// and counts it if it is a weapon. A null player or item makes this do nothing.
        /// </summary>
        public void HandleAddItem(ItemActor _item)
        {
            Player player = Global.MyPlayer;
            if (player == null || _item == null)
                return;

            player.AddItem(_item);
            Singleton<NewItemIntroDataManager>.Instance.CheckIntroItem(_item);

            UpdateWeaponStatistics(_item);
        }

        /// <summary>
        /// Adds _num of an item by id. One extra actor is created only for the intro check and the
        /// tally, and the tally moves by _num at once, counting _num weapons from that actor's
        /// data.
        /// </summary>
        public void HandleAddItem(int _item_id, int _num = 1)
        {
            Player player = Global.MyPlayer;
            if (player == null)
                return;

            player.AddItem(_item_id, _num);

            ItemActor item = ItemActor.Create(_item_id);
            Singleton<NewItemIntroDataManager>.Instance.CheckIntroItem(item);

            UpdateWeaponStatistics(item, _num);
        }

        #region Endless Wish

        /// <summary>
        /// Grants one random endless-battle item, chosen with equal odds among every
        /// EEndLessBuyItemType except Luck that the player has not already reached the limit on
        /// (per IsEndlessBattleItemOverLay). If every type is excluded, nothing is granted.
        /// </summary>
        private void HandleEndLessWish(Player _player)
        {
            List<EEndLessBuyItemType> list = new List<EEndLessBuyItemType>();

            // Enumerates the enum's declared values, so a new enum member joins the pool
            // automatically.
            foreach (EEndLessBuyItemType type in System.Enum.GetValues(typeof(EEndLessBuyItemType)))
            {
                if (type == EEndLessBuyItemType.Luck)
                    continue;

                if (_player.IsEndlessBattleItemOverLay(type))
                    continue;

                list.Add(type);
            }

            if (list.Count > 0)
            {
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                // index always falls inside the list.
                int random = Random.Range(0, list.Count);
                _player.AddEndlessBattleItem(EndlessBattleItem.Create(list[random]));
            }
        }

        /// <summary>
        /// Grants the free wish and marks it as used. HasBuyFreeWish is set even when
        /// HandleEndLessWish finds nothing to grant.
        /// </summary>
        public void BuyEndLessFreeWish()
        {
            Player player = Global.MyPlayer;
            if (player == null)
                return;

            HandleEndLessWish(player);
            player.HasBuyFreeWish = true;

            SingletonUI<UILevel>.Instance.RefreshEndlessItemUI();
            Singleton<EventManager>.Instance.NotifyRefreshWatchAd();
        }

        /// <summary>
        /// Buys one endless-battle item. Luck buys a random wish instead of a fixed item, and skips
        /// the limit check because the wish filters full types itself. Other types are refused
        /// silently once at the limit. The price is charged by PriceType before anything is
        /// granted.
        /// </summary>
        public void BuyEndLessItem(EEndLessBuyItemType _type)
        {
            Player player = Global.MyPlayer;

            if (player == null)
                return;

            EndlessBattleItem item = EndlessBattleItem.Create(_type);

            if (item == null)
                return;

            if (_type != EEndLessBuyItemType.Luck && player.IsEndlessBattleItemOverLay(_type))
                return;

            // Price types 1 (Money1) and 3 (Money3) deduct currency. Any value not matched here
            // passes with no deduction, like type 2.
            switch (item.PriceType)
            {
                case 1:
                    {
                        // When Money1 is short, the player is also offered a box whose confirm
                        // action opens the gem recharge panel.
                        if (item.Price > player.Money1)
                        {
                            Singleton<ServerPlayerManager>.Instance.NotEnoughMoney1();
                            Singleton<MessageManager>.Instance.AddMessageBox(CSVHelper.GetText(ETextType.Text_Battle_Buy_Diamond), () =>
                                {
                                    Singleton<UIHandler>.Instance.CreateUI<UIRechargeGem, UIRechargeGemMono>(EUIDepth.MainFront);
                                });
                            return;
                        }

                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-item.Price);
                        // BuySupply accumulates the Money1 spent on endless items, and only type 1
                        // adds to it.
                        player.BuySupply += item.Price;
                    }
                    break;
                case 2:
                    //道具购买暂不扣除
                    break;
                case 3:
                    {
                        if (item.Price > player.Money3)
                        {
                            Singleton<ServerPlayerManager>.Instance.NotEnoughMoney3();
                            return;
                        }

                        Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(-item.Price);
                    }
                    break;
            }

            // Charging happens before this branch, so the price is spent even when the wish grants
            // nothing.
            if (_type == EEndLessBuyItemType.Luck)
            {
                HandleEndLessWish(player);
            }
            else
            {
                player.AddEndlessBattleItem(item);
            }

            SingletonUI<UILevel>.Instance.RefreshEndlessItemUI();
        }

        #endregion

        #region Shop

        /// <summary>
        /// Completes a shop purchase: charge Money1 for Diamond goods, update achievements and buy
        /// count, deliver by item type, report to the platform agent, then broadcast success. Goods
        /// of other RechagerType values are not charged here.
        /// </summary>
        public void HandleBuyGood(ShopData _data)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            if (_data.RechagerType == EShopRechagerType.Diamaond)
            {
                // Too little Money1 offers the recharge panel and stops before any achievement or
                // buy-count change.
                if (_data.Price > player.Money1)
                {
                    Singleton<MessageManager>.Instance.AddMessageBox(CSVHelper.GetText(ETextType.Text_Common_Buy_Diamond), () =>
                        {
                            Singleton<UIHandler>.Instance.CreateUI<UIRechargeGem, UIRechargeGemMono>(EUIDepth.MainFront);
                        });
                    return;
                }

                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(-_data.Price);
            }

            // Secret-shop goods count toward SoulPurcahse and all other goods toward PurchaseShop,
            // each adding one.
            int taskID = _data.GoodType == EShopGoodType.SecretShop ? (int)EAchievementType.SoulPurcahse : (int)EAchievementType.PurchaseShop;
            Singleton<TaskManager>.Instance.CheckAchievement((EAchievementType)taskID, new ArrayList() { 1 });

            ItemActor item = ItemActor.Create(_data.RewardItemID);
            _data.SetBuyCount();

            // Buying an overflow good clears the shop's red-point click flag and asks the red
            // point to refresh.
            if (_data.GoodType == EShopGoodType.OverflowGood)
            {
                player.ShopRedPointClick = false;
                Singleton<EventManager>.Instance.NotifyRefreshShopRedPoint();
            }

            switch (item.ItemType)
            {
                // Luck gifts, energy cores and permanent magnets only switch a player status on.
                // Sweep cards are the only consumable that enters the inventory. Every consumable
                // gets the "x1" tip, even a type that matches no case.
                case EItemType.Consumable:
                    switch (item.ConsumableData.ConsumbleType)
                    {
                        case EConsumableType.LuckGift:
                            player.SetLuckDropStatus(true);
                            break;
                        case EConsumableType.EnergyCore:
                            player.SetEnergyCoreStatus(true);
                            break;
                        case EConsumableType.ForeverMagnet:
                            player.SetForeverMagnetStatus(true);
                            break;
                        case EConsumableType.SweepCard:
                            HandleAddItem(item);
                            break;
                    }

                    Singleton<MessageManager>.Instance.AddTips(item.ItemData.Name + "x1");
                    break;
                case EItemType.Gift:
                    // Same weighted draw as HandleUseGift: currencies, energy and experience are
                    // always given, and at most one item entry, chosen against a 0–99 roll, is
                    // granted.
                    List<GiftRewardData> list = item.GiftData.GiftItemList;
                    List<RewardData> ownList = new List<RewardData>();
                    int rate = 0;
                    int random = UnityEngine.Random.Range(0, 100);
                    bool isOwn = false;

                    for (int i = 0; i < list.Count; i++)
                    {
                        RewardData reward = list[i].TransRewardData();

                        if (reward == null || reward.Num < 1)
                            continue;

                        switch (reward.Type)
                        {
                            case ERewardType.Money1:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "购买礼包", 2);
                                break;
                            case ERewardType.Money3:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "购买礼包");
                                break;
                            case ERewardType.Energy:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                                break;
                            case ERewardType.Exp:
                                Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                                break;
                            case ERewardType.Item:
                                {
                                    // continue here moves on to the next reward entry, so skipped
                                    // items never reach ownList.
                                    if (isOwn)
                                        continue;

                                    rate += item.GiftData.GiftItemList[i].Rate;

                                    if (rate <= random)
                                        continue;

                                    isOwn = true;
                                    Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                                }
                                break;
                        }

                        ownList.Add(reward);
                    }

                    if (ownList.Count > 0)
                    {
						Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
                        SingletonUI<UIOwnItem>.Instance.RefreshUI(ownList);
                    }
                    break;
                default:
                    {
                        // Any other item type is added to the inventory directly and shown in the
                        // reward popup as a single reward.
                        HandleAddItem(item);
                        RewardData itemReward = new RewardData(ERewardType.Item, _data.RewardItemID);
                        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
                        SingletonUI<UIOwnItem>.Instance.RefreshUI(new List<RewardData>() { itemReward });
                    }
                    break;
            }

            // For Rmb goods, the receipt is reported along with a premium-currency equivalent of
            // ten times the price, which is logged as both gained and spent. Example: Price 6
            // gives 60. PayCount, PayTotal and LastRechargeDate are updated only here.
            if (_data.RechagerType == EShopRechagerType.Rmb)
            {
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendReceipt(_data.GoodID);
                int hardCurrencyGet = _data.Price * 10;
                SingletonMono<LorbeVik.Platform>.Instance.Agent.SendRechargeBuyGood(_data, hardCurrencyGet);
        		Global.MyPlayer.PayCount ++;
        		Global.MyPlayer.PayTotal += _data.Price;
        		// Local time formatted with a 24-hour clock and zero-padded fields.
        		Global.MyPlayer.LastRechargeDate = System.DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss");
				SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(hardCurrencyGet, "购买RMB商品", 1);
				SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(hardCurrencyGet, _data.Name, _data.RewardItemID, 1);
				SingletonMono<LorbeVik.Platform>.Instance.Agent.SendBuyItem(item.ItemData.ItemID, item.ItemData.Name, 1, item.ItemData.Lv, 0, (float)_data.Price);
            } else {
				// For non-Rmb goods, the price is reported as premium currency spent, and the buy
				// report passes it in the currency slot with 0 for the cash price.
				SingletonMono<LorbeVik.Platform>.Instance.Agent.SendConsumeAdvanceCurrencyGood(_data.Price, _data.Name, _data.RewardItemID, 1);
				SingletonMono<LorbeVik.Platform>.Instance.Agent.SendBuyItem(item.ItemData.ItemID, item.ItemData.Name, 1, item.ItemData.Lv, _data.Price, 0);
			}

            Singleton<EventManager>.Instance.NotifyBuyGoodSuccess(_data);

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
        }

        /// <summary>
        /// Re-delivers a purchase from its ShopData without charging. It runs only for goods with a
        /// buy limit that has not yet been reached. Unlike HandleBuyGood, it shows no tip or reward
        /// popup and sends no platform reports.
        /// </summary>
        public void HandleRestorePurchase(ShopData _data)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            // A LimitBuy of 0 returns at once, so goods without a limit are never restored.
            if (_data.LimitBuy == 0)
                return;

            // The buy count is the guard against restoring past the limit. SetBuyCount below
            // advances it.
            if (_data.BuyCount >= _data.LimitBuy)
                return;

            int taskID = _data.GoodType == EShopGoodType.SecretShop ? (int)EAchievementType.SoulPurcahse : (int)EAchievementType.PurchaseShop;
            Singleton<TaskManager>.Instance.CheckAchievement((EAchievementType)taskID, new ArrayList() { 1 });

            ItemActor item = ItemActor.Create(_data.RewardItemID);
            _data.SetBuyCount();

            if (_data.GoodType == EShopGoodType.OverflowGood)
            {
                player.ShopRedPointClick = false;
                Singleton<EventManager>.Instance.NotifyRefreshShopRedPoint();
            }

            switch (item.ItemType)
            {
                case EItemType.Consumable:
                    switch (item.ConsumableData.ConsumbleType)
                    {
                        case EConsumableType.LuckGift:
                            player.SetLuckDropStatus(true);
                            break;
                        case EConsumableType.EnergyCore:
                            player.SetEnergyCoreStatus(true);
                            break;
                        case EConsumableType.ForeverMagnet:
                            player.SetForeverMagnetStatus(true);
                            break;
                        case EConsumableType.SweepCard:
                            HandleAddItem(item);
                            break;
                    }
                    break;
                case EItemType.Gift:
                    // Same weighted gift draw as HandleBuyGood, but granted rewards are not
                    // collected or shown.
                    List<GiftRewardData> list = item.GiftData.GiftItemList;
                    int rate = 0;
                    int random = UnityEngine.Random.Range(0, 100);
                    bool isOwn = false;

                    for (int i = 0; i < list.Count; i++)
                    {
                        RewardData reward = list[i].TransRewardData();

                        if (reward == null || reward.Num < 1)
                            continue;

                        switch (reward.Type)
                        {
                            case ERewardType.Money1:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "购买礼包", 2);
                                break;
                            case ERewardType.Money3:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "购买礼包");
                                break;
                            case ERewardType.Energy:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                                break;
                            case ERewardType.Exp:
                                Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                                break;
                            case ERewardType.Item:
                                {
                                    if (isOwn)
                                        continue;

                                    rate += item.GiftData.GiftItemList[i].Rate;

                                    if (rate <= random)
                                        continue;

                                    isOwn = true;
                                    Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                                }
                                break;
                        }
                    }
                    break;
                default:
                    {
                        HandleAddItem(item);
                    }
                    break;
            }

            Singleton<EventManager>.Instance.NotifyBuyGoodSuccess(_data);

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
        }

        /// <summary>
        /// Grants _count of a reward item by id, for example from an external reward source.
        /// Consumables switch player statuses or add sweep cards, gifts run the weighted draw, and
        /// anything else is added to the inventory and shown in the popup.
        /// </summary>
        public void HandleGetItems(int _reward_id, int _count)
        {
            Player player = Global.MyPlayer;

            if (player == null)
            {
                Debug.LogError(string.Empty);
                return;
            }

            ItemActor item = ItemActor.Create(_reward_id);

            if (item == null)
            {
                Debug.LogError(string.Empty);
                return;
            }
            switch (item.ItemType)
            {
                case EItemType.Consumable:
                    // The status consumables switch their flag on once no matter how large _count
                    // is, while the tip shows _count.
                    switch (item.ConsumableData.ConsumbleType)
                    {
                        case EConsumableType.LuckGift:
                            player.SetLuckDropStatus(true);
                            break;
                        case EConsumableType.EnergyCore:
                            player.SetEnergyCoreStatus(true);
                            break;
                        case EConsumableType.ForeverMagnet:
                            player.SetForeverMagnetStatus(true);
                            break;
                        case EConsumableType.SweepCard:
                            HandleAddItem(_reward_id, _count);
                            break;
                    }
                    Singleton<MessageManager>.Instance.AddTips(item.ItemData.Name + "x" + _count);
                    break;
                case EItemType.Gift:
                    List<GiftRewardData> list = item.GiftData.GiftItemList;
                    List<RewardData> ownList = new List<RewardData>();
                    int rate = 0;
                    int random = UnityEngine.Random.Range(0, 100);
                    bool isOwn = false;

                    for (int i = 0; i < list.Count; i++)
                    {
                        // Passes _count to TransRewardData, unlike the other gift paths, which
                        // call it with no arguments.
                        RewardData reward = list[i].TransRewardData(false, _count);

                        if (reward == null || reward.Num < 1)
                            continue;

                        switch (reward.Type)
                        {
                            case ERewardType.Money1:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney1(reward.Num);
								// Reports the premium-currency gain with a label for this external
								// reward source.
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetAdvanceCurrencyGood(reward.Num, "KTplay奖励", 2);
                                break;
                            case ERewardType.Money3:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeMoney3(reward.Num);
								SingletonMono<LorbeVik.Platform>.Instance.Agent.SendGetCurrencyGood(reward.Num, "KTplay奖励");
                                break;
                            case ERewardType.Energy:
                                Singleton<ServerPlayerManager>.Instance.HandleChangeEnegry(reward.Num);
                                break;
                            case ERewardType.Exp:
                                Singleton<ServerPlayerManager>.Instance.HandleAddExp(reward.Num);
                                break;
                            case ERewardType.Item:
                                {
                                    // continue skips to the next entry, so only the winning item
                                    // is added to ownList.
                                    if (isOwn)
                                        continue;

                                    rate += item.GiftData.GiftItemList[i].Rate;

                                    if (rate <= random)
                                        continue;

                                    isOwn = true;
                                    Singleton<ServerEquipManager>.Instance.HandleAddItem(reward.ItemID, reward.Num);
                                }
                                break;
                        }

                        ownList.Add(reward);
                    }

                    if (ownList.Count > 0)
                    {
                        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
                        SingletonUI<UIOwnItem>.Instance.RefreshUI(ownList);
                    }
                    break;
                default:
                    {
                        // Adds _count in one call, so the weapon tally also moves by _count.
                        HandleAddItem(_reward_id, _count);
                        RewardData itemReward = new RewardData(ERewardType.Item, _reward_id, _count);
                        Singleton<UIHandler>.Instance.CreateUI<UIOwnItem, UIOwnItemMono>(EUIDepth.MainFront);
                        SingletonUI<UIOwnItem>.Instance.RefreshUI(new List<RewardData>() { itemReward });
                    }
                    break;
            }

            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.GetReward, 1f);
        }
        #endregion
    }
}
