/*
 * Holds per-session game state on a singleton: the IDs of monsters already described, the items
 * gained in a level in three item-to-count maps, the experience values from before a level-up, and
 * level-navigation and endless-mode values. Init creates the list and the maps and resets every
 * value, and both Load_Data and InitLogin_Data call it. Until one of those runs, the
 * described-monster list is null. InitDropItem renews only the three reward maps and leaves the
 * other values alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 数据中心
/// </summary>
public class DataCenter : Singleton<DataCenter>, Local.IPersistentData
{
	// 已经描述过的怪物ID数组
	private List<int> data_describedMonster_list;

	/// <summary>
	/// Needs Init to have run first, because the list is only created there. Adding an ID that is
	/// already present does nothing, so the list behaves as a set.
	/// </summary>
	public void AddDescribedMonster(int _monster_id)
	{
		if(data_describedMonster_list.Contains(_monster_id))
		{
			return;
		}
		
		data_describedMonster_list.Add(_monster_id);
	}
	
	public bool IsMonsterDescribed(int _monster_id)
	{	
		// Contains is a linear scan, so lookup time grows with the number of described monsters.
		return data_describedMonster_list.Contains(_monster_id);
	}



	#region 数据中心

	// 战斗中产生的部分

	public List<int> DataDescribedMonsterList
	{
		get
		{
			// Returns the live list rather than a copy, so callers that change it change this
			// state.
			return data_describedMonster_list;
		}
	}


	// ----关卡相关

	// 结算掉落物
	public void InitDropItem()
	{
		// Renews only the reward maps. Experience, endless and navigation values keep their
		// current values.
		temp_drop_item_dic = new Dictionary<ItemActor, int>();
		temp_phase_drop_item_dic = new Dictionary<ItemActor, int>();
		temp_first_reward_dic = new Dictionary<ItemActor, int> ();
	}

	// 计时掉宝
	private Dictionary<ItemActor, int> temp_drop_item_dic;
	// 分段掉宝
	private Dictionary<ItemActor, int> temp_phase_drop_item_dic;
	// 首通掉落
	private Dictionary<ItemActor, int> temp_first_reward_dic;

	// 经验变化
	private int temp_upgrade_lv;
	private int temp_exp_before;
	private int temp_exp_before_max;

	// 武器数量
	private int new_weapon_count;
	// 无限购买生命数
	private int endless_buy_life_count;
	// 无限最高分数
	private int endless_max_score;

	// 去决斗神座的关卡ID
	private int goto_level;
	// 去决斗神座的关卡类型
	private ELevelType goto_level_type;

	// 是否进入关卡界面	(只供关卡界面现实开始按钮和战斗挑关信使用)
	private bool is_click_next_level;
	public bool IsClickNextLevel
	{
		set
		{
			is_click_next_level = value;
		}
		get
		{
			return is_click_next_level;
		}
	}
	

	// 英雄玩法回顾
	private bool story_review;
	public bool StoryReview
	{
		set
		{
			story_review = value;
		}
		get
		{
			return story_review;
		}
	}


	/// <summary>
	/// 掉落道具字典
	/// </summary>
	public Dictionary<ItemActor, int> TempDropItemDic
	{
		get
		{
			return temp_drop_item_dic;
		}
	}
	public void SetDropItemDic( Dictionary<ItemActor, int> _dic )
	{
		// Stores the caller's dictionary itself, so later AddDropItme calls add into that same
		// object.
		temp_drop_item_dic = _dic;
	}
	/// <summary>
	/// Merges by ItemData.ItemID rather than by ItemActor reference. For example, if the map holds
	/// actor A (ID 7) with count 2 and actor B (also ID 7) is added with 3, A's entry becomes 5 and
	/// B is not stored.
	/// </summary>
	public void AddDropItme( ItemActor _item, int _count )
	{
		// Creates the map on demand, so adding works even before InitDropItem or Init.
		if(temp_drop_item_dic == null)
		{
			temp_drop_item_dic = new Dictionary<ItemActor, int>();
		}

		foreach(ItemActor key in temp_drop_item_dic.Keys)
		{
			if(_item.ItemData.ItemID == key.ItemData.ItemID)
			{
				temp_drop_item_dic[key] += _count;
				// Returns straight after the update, so enumeration of Keys never resumes after
				// the dictionary has changed.
				return;
			}
		}

		temp_drop_item_dic.Add (_item, _count );
	}


	/// <summary>
	/// 新手引导 掉落过的物品
	/// </summary>
	public Dictionary<ItemActor, int> TempPhaseDropItemDic
	{
		get
		{
			return temp_phase_drop_item_dic;
		}
	}

	public void SetPhaseDropItemDic( Dictionary<ItemActor, int> _dic )
	{
		temp_phase_drop_item_dic = _dic;
	}


	/// <summary>
	/// 首通获得宝箱
	/// </summary>
	/// <value>The temp first reward dic.</value>
	public Dictionary<ItemActor, int> TempFirstRewardDic
	{
		get
		{
			return temp_first_reward_dic;
		}
	}

	public void SetFirstRewardDic( Dictionary<ItemActor, int> _dic )
	{
		temp_first_reward_dic = _dic;
	}


	/// <summary>
	/// 临时英雄变化
	/// </summary>
	/// <value>The temp upgrade lv.</value>
	public int TempUpgradeLv
	{
		get
		{ 
			return temp_upgrade_lv;
		}
		set
		{
			temp_upgrade_lv = value;
		}
	}
	public int TempExpBefore
	{
		get
		{
			return( temp_exp_before );
		}
		set
		{
			temp_exp_before = value;
		}
		
	}
	public int TempExpBeforeMax
	{
		get
		{
			return( temp_exp_before_max );
		}
		set
		{
			temp_exp_before_max = value;
		}
		
	}

	// 是否存储闯关数据
	private bool is_save_data = true;
	/// <summary>
	/// Starts true and Init sets it back to true, so saving is on unless a caller turns it off.
	/// </summary>
	public bool IsSaveData
	{
		get
		{
			return is_save_data;
		}
		set
		{
			is_save_data = value;
		}
	}

	/// <summary>
	/// 新武器种类数
	/// </summary>
	public int NewWeaponCount
	{
		get
		{
			return new_weapon_count;
		}

		set 
		{
			new_weapon_count = value;
		}
	}

	/// <summary>
	/// 无限模式购买生命数
	/// </summary>
	public int EndlessBuyLifeCount
	{
		get
		{
			return endless_buy_life_count;
		}

		set 
		{
			endless_buy_life_count = value;
		}
	}

	public int EndlessMaxScore
	{
		get
		{
			return endless_max_score;
		}

		set 
		{
			endless_max_score = value;
		}
	}


	public int GotoLevel
	{
		set 
		{
			goto_level = value;
		}
		get 
		{
			return goto_level;
		}
	}

	public ELevelType GotoLevelType
	{
		set 
		{
			goto_level_type = value;
		}
		get 
		{
			return goto_level_type;
		}
	}

    #endregion

	#region 存取操作

	/// <summary>
	/// 保存数据
	/// </summary>
	/// <param name="writer">Writer.</param>
	public void Save_Data( JsonData writer )
	{
	}


	/// <summary>
	/// 读取数据
	/// </summary>
	/// <param name="reader">Reader.</param>
	public void Load_Data( JsonData reader )
	{
		Init();
	}


	// 登陆数据初始化
	public void InitLogin_Data()
	{
		Init();
	}

	// 初始化
	private void Init()
	{
		// Replaces the list with a new one, discarding every monster ID recorded before.
		data_describedMonster_list = new List<int>();

		temp_drop_item_dic = new Dictionary<ItemActor, int> ();
		temp_phase_drop_item_dic = new Dictionary<ItemActor, int> ();
		temp_first_reward_dic = new Dictionary<ItemActor, int> ();

		temp_upgrade_lv = 0;
		temp_exp_before = 0;
		temp_exp_before_max = 0;

		is_save_data = true;

		new_weapon_count = 0;

		endless_buy_life_count = 0;
		endless_max_score = 0;

		goto_level = 0;
		// None is the reset value, meaning no target level is set.
		goto_level_type = ELevelType.None;

		// 关卡界面进入
		is_click_next_level = false;

		// 进入战报回顾
		story_review = false;
	}

	#endregion
}
