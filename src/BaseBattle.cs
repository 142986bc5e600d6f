/*
 * Runs one battle: it keeps the units in a dictionary keyed by unique id, the traps in a list, and
 * a set of run flags packed into one int. Each frame DoUpdate updates the live units, removes
 * those off screen, then runs the logic for the current step. DoLateUpdate sees when the hero is
 * gone and moves to WaitEnd, where DoUpdate checks every 2000 ms whether to offer resurrection or
 * end the battle lost. DoStart must run before anything needs scene, and the targeting helpers
 * pick enemies by team id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseBattle
{
    /// <summary>
    /// Each read of UniqueObjID returns the current value and then increments it, so the first read
    /// gives 1 and the next gives 2; DoDestroy sets it back to 1.
    /// </summary>
    private static int unique_obj_id = 1;
    public static int UniqueObjID
    {
        get { return unique_obj_id++; }
    }

    protected EBattleStep step;
    protected ELevelType battle_type;
    protected BattleScene scene;
    // 战场上的所有单位(怪物)
    protected List<BaseTrap> all_trap = new List<BaseTrap>();
    /// <summary>
    /// Keyed by each actor's UniqueID; AddActor refuses a second actor with a key already present.
    /// </summary>
    protected Dictionary<int, BattleActor> all_actors = new Dictionary<int, BattleActor>();
    protected BattleMonsterManger battle_monster_manager;
    /// <summary>
    /// Set by AddActor whenever a Hero-type actor is added, so a later hero replaces an earlier
    /// one.
    /// </summary>
    protected BattleHero self_actor; // 玩家角色
    protected BattleOutput battle_output;
    protected int resurrect_count;
    /// <summary>
    /// Also the index into arr_life_cost used by GetBuyLiftCost.
    /// </summary>
    protected int buy_life_count;
    protected int[] arr_life_cost;
    protected int rotate_weapon_count;
    /// <summary>
    /// Milliseconds gathered in the WaitEnd step; it goes back to 0 at each 2000 ms check.
    /// </summary>
    protected int wait_end_time;
    protected int pass_time;// 符卡开始的时间(毫秒)
    protected int make_monster_time; //小怪刷新累计的时间
    protected int ui_view_time;//战中UI界面操作累计时间
    protected bool is_make_monster; //小怪是否可以增加

    protected float difficult_coefficient = 1;

    protected float hp_item_additon;
    protected float damage_item_additon;
    protected float score_item_additon;

    public EBattleStep Step
    {
        get { return step; }
    }

    public BattleScene Scene
    {
        get { return scene; }
    }

    public BattleMonsterManger BattleMonsterManager
    {
        get { return battle_monster_manager; }
    }

    public int GetActorsNumber()
    {
        return all_actors.Count;
    }

    public BattleHero SelfActor
    {
        get { return self_actor; }
    }

    public int ResurrectCount
    {
        get { return resurrect_count; }
    }

    public int BuyLifeCount
    {
        get { return buy_life_count; }
    }

    public int RotateWeaponCount
    {
        get { return rotate_weapon_count; }
        set { rotate_weapon_count = value; }
    }

    public int PassTime
    {
        get { return pass_time; }
    }

    public int MakeMonsterTime
    {
        get { return make_monster_time; }
    }

    public int UIViewTime
    {
        get { return ui_view_time; }
    }
    public float DifficultCoefficient
    {
        get { return difficult_coefficient; }
    }

    public float HpItemAdditon
    {
        get { return hp_item_additon; }
    }

    public float DamageItemAdditon
    {
        get { return damage_item_additon; }
    }

    public float ScoreItemAdditon
    {
        get { return score_item_additon; }
    }

    // fsm表现成不同的属性
    int state;
    /// <summary>
    /// Each flag is a distinct power of two, so several can be held in state at the same time; the
    /// properties below pass these masks to Utility.IsBit and SetBit.
    /// </summary>
    int State_Start = 1;
    int State_Over = 2;
    int State_ActionCoroutine = 4;
    int State_WaitUI = 8;
    int State_Win = 16;
    int State_Pause = 32;

    public bool IsStart
    {
        get { return Utility.IsBit(state, State_Start); }
        set { Utility.SetBit(ref state, State_Start, value); }
    }

    public bool IsOver
    {
        get { return Utility.IsBit(state, State_Over); }
        set { Utility.SetBit(ref state, State_Over, value); }
    }

    protected bool IsActionCoroutine
    {
        get { return Utility.IsBit(state, State_ActionCoroutine); }
        set { Utility.SetBit(ref state, State_ActionCoroutine, value); }
    }

    /// <summary>
    /// The setter is public but only this class and its subclasses can read the flag.
    /// </summary>
    public bool IsWaitUI
    {
        protected get { return Utility.IsBit(state, State_WaitUI); }
        set { Utility.SetBit(ref state, State_WaitUI, value); }
    }

    public bool IsWin
    {
        get { return Utility.IsBit(state, State_Win); }
        protected set { Utility.SetBit(ref state, State_Win, value); }
    }

    public bool IsPause
    {
        get { return Utility.IsBit(state, State_Pause); }
        protected set { Utility.SetBit(ref state, State_Pause, value); }
    }

    public virtual void DoLoad()
    {
        Singleton<LevelDataManager>.Instance.ReadLevelDropData();
    }

    /// <summary>
    /// The scene stored here is the one StartBattleCoroutine uses, so this must run first.
    /// Start_UI_Perform keeps DoUpdate from updating actors until another step is set.
    /// </summary>
    public virtual void DoStart(BattleScene _scene)
    {
        IsStart = true;
        scene = _scene;
        StartBattleStep(EBattleStep.Start_UI_Perform);
    }

    public virtual void DoDestroy()
    {
        // Ids start again at 1 for the next battle.
        unique_obj_id = 1;
        all_actors.Clear();
    }

    // ---------------------------------------状态处理---------------------------------------
    public virtual void StartBattleStep(EBattleStep _step)
    {
        step = _step;
    }

    // 先update actor再updateLogic 与 初始化actor 先后顺序也不同
    public virtual bool DoUpdate(int _delta_time)
    {
        // False tells the caller nothing ran this frame: the battle is over, not yet started, or
        // paused.
        if (IsOver || !IsStart || IsPause)
        {
            return false;
        }

        // Actors are not updated before a step is chosen or during the opening UI step, but the
        // step switch below still runs.
        if (step != EBattleStep.None && step != EBattleStep.Start_UI_Perform)
        {
            List<BattleActor> actor_list_to_remove = new List<BattleActor>();
            // Keys are copied first because an actor's DoUpdate may add or remove actors, which
            // would invalidate a live enumeration of the dictionary; a key removed meanwhile is
            // skipped.
            List<int> curr_list = new List<int>(all_actors.Keys);
            for (int i = 0; i < curr_list.Count; i++)
            {
                BattleActor actor;

                // Dead actors are skipped, so they are neither updated nor checked for leaving the
                // screen.
                if (!all_actors.TryGetValue(curr_list[i], out actor) || actor == null || actor.IsDie)
                {
                    continue;
                }

                actor.DoUpdate(_delta_time);

                // Off-screen actors are only gathered here and removed after the loop. RemoveActor
                // resets a hero but leaves it in place.
                if (Shoot.ShootTool.OutOfBoundScreen(actor))
                {
                    actor_list_to_remove.Add(actor);
                }
            }

            for (int i = 0; i < actor_list_to_remove.Count; i++)
            {
                RemoveActor(actor_list_to_remove[i], true);
            }
        }
        
        switch (step)
        {
            case EBattleStep.Update:
                // Runs every frame of the Update step with the current battle level.
                Singleton<StoryManager>.Instance.CheckStory(EStoryType.battle, Singleton<LevelDataManager>.Instance.TempBattleLevel, null);
                break;
            case EBattleStep.WaitEnd:
                wait_end_time += _delta_time;
                // With 16 ms frames this check comes about once every 125 frames. With no
                // resurrections left the battle ends lost. Otherwise the game pauses and DoUpdate
                // returns early until it resumes. The counter is cleared either way.
                if (wait_end_time >= 2000)
                {
                    if (IsHeroDieSoonOver())
                    {
                        BattleOver(false);
                    }

                    wait_end_time = 0;
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Returns no coroutine unless a subclass overrides it.
    /// </summary>
    public virtual Coroutine CacheLevel()
    {
        return null;
    }

    public virtual bool DoLateUpdate()
    {
        if (IsOver || !IsStart || IsPause || step == EBattleStep.End)
        {
            return false;
        }

        // && binds tighter than ||, so this is true when there is no hero, or when the hero is
        // dead and its controller object is inactive. The switch to WaitEnd happens once and
        // returns false on that frame only.
        if (self_actor == null || self_actor.IsDie && !self_actor.Controller.gameObject.activeSelf)
        {
            if (step != EBattleStep.WaitEnd)
            {
                wait_end_time = 0;
                StartBattleStep(EBattleStep.WaitEnd);
                return false;
            }
        }
        return true;
    }

    // 在主角死亡之前都调用这个方法,出现复活按键
    protected bool IsHeroDieSoonOver()
    {
        // Returns true only when no resurrections remain. Otherwise it pauses and shows the
        // buy-life view with two callbacks. The first uses up one resurrection, counts one more
        // purchase and goes back to Start_UI_Perform without unpausing here. The second unpauses
        // and ends the battle lost if the hero is still missing or dead.
        if (resurrect_count > 0)
        {
            PauseGame(true);
            SingletonUI<UIBattle>.Instance.PopBuyLiftView(() =>
            {
                resurrect_count--;
                buy_life_count++;
                StartBattleStep(EBattleStep.Start_UI_Perform);
            },
            () =>
            {
                PauseGame(false);
                if (self_actor == null || self_actor.IsDie)
                {
                    BattleOver(false);
                }
            });
            return false;
        }
        return true;
    }

    // 战斗决出胜负事件
    protected void BattleOver(bool _win)
    {
        // IsOver is not set here; the End step alone makes DoLateUpdate return false.
        IsWin = _win;
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(self_actor);
        if (self_actor != null && self_actor.IsDie)
        {
            // RemoveActor never removes a hero, so a dead hero leaves all_actors here.
            RemoveActorData(self_actor.UniqueID);
        }

        StartBattleStep(EBattleStep.End);
    }

    //外部启动协程
    public void StartBattleCoroutine(IEnumerator function)
    {
        scene.StartCoroutine(function);
    }

    public void BattleOverSoon()
    {
        // The result is a win exactly when the hero of Global.CurBattle is still alive; a paused
        // game is resumed afterwards.
        BattleOver(!Global.CurBattle.SelfActor.IsDie);
        if (IsPause)
        {
            PauseGame(false);
        }
    }

    /// <summary>
    /// Pausing sets Time.timeScale to 0 and disables input unless _block_input is false. Resuming
    /// always re-enables input and restores timeScale to 1, whatever the pause did. Sound gets the
    /// opposite of the pause flag.
    /// </summary>
    public void PauseGame(bool _is_pause, bool _block_input = true)
    {
        IsPause = _is_pause;
        if (_is_pause)
        {
            if (_block_input)
                Singleton<InputManager>.Instance.SetDisable();
            Time.timeScale = 0;
        }
        else
        {
            Singleton<InputManager>.Instance.SetEnable();
            Time.timeScale = 1;
        }
        SingletonMono<AudioManager>.Instance.PauseSound(!_is_pause);
    }

    public void SetMakeMonsterStatus(bool _status)
    {
        // The flag is only stored and never read here.
        is_make_monster = _status;
    }

    public bool IsNeverStart()
    {
        // True while pass_time is still 0 or below.
        return PassTime <= 0;
    }

    // CURDactor
    // 添加单位
    public bool AddActor(BattleActor _actor)
    {
        int unique_id = _actor.UniqueID;
        // The existing entry is kept; the caller only sees false.
        if (all_actors.ContainsKey(unique_id))
        {
            Debug.LogError("");
            return false;
        }

        if (_actor.ActorType == EActorType.Hero)
        {
            self_actor = (BattleHero)_actor;
        }
        all_actors.Add(unique_id, _actor);
      
        return true;
    }

    public bool IsHaveActor(int _unique_id)
    {
        if (all_actors == null)
        {
            return false;
        }
        return all_actors.ContainsKey(_unique_id);
    }

    public void RemoveActor(BattleActor _actor, bool _is_destory)
    {
        if (_actor == null)
        {
            Debug.LogError("");
            return;
        }

        if (!all_actors.ContainsKey(_actor.UniqueID))
        {
            return;
        }

        // Every actor, heroes included, first loses its buffs and emitters; only non-heroes then
        // leave the dictionary and may have their game object destroyed.
        ResetActor(_actor);

        if (_actor.ActorType == EActorType.Hero)
        {
            return;
        }

        RemoveActorData(_actor.UniqueID);
      
        if (_is_destory)
        {

            Singleton<ResourceManager>.Instance.DestroyObject(_actor.Controller.gameObject);
        }
    }
      
    public void RemoveActorData(int _unique_id)
    {
        all_actors.Remove(_unique_id);
    }
    
    public void ResetActor(BattleActor _actor)
    {
        if (_actor == null)
        {
            Debug.LogError("");
            return;
        }
        _actor.ClearBuff();
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(_actor);
    }

    public void KillAllMonster()
    {
        if (all_actors == null || all_actors.Count == 0)
        {
            return;
        }
        // Keys are copied first because TakeDamage may change all_actors. Damage equal to current
        // HP is dealt to each living BattleMonster; other actor types are left alone.
        List<int> curr_list = new List<int>(all_actors.Keys);
        for (int i = 0; i < curr_list.Count; i++)
        {
            BattleActor ba = all_actors[curr_list[i]];
            if (ba == null || ba.IsDie)
            {
                continue;
            }
            if (ba is BattleMonster)
            {
                ((BattleMonster)ba).TakeDamage(ba.HP);
            }
        }
    }

    // 添加弹幕
    public void AddTrap(BaseTrap _trap)
    {
        if (_trap == null)
        {
            return;
        }

        // Null and repeated traps are ignored, so each trap appears once.
        if (!all_trap.Contains(_trap))
        {
            all_trap.Add(_trap);
        }
    }

    //删除
    public void RemoveTrap(BaseTrap _trap)
    {
        if (_trap == null)
        {
            return;
        }

        if (all_trap.Contains(_trap))
        {
            all_trap.Remove(_trap);
        }
    }

    // 除去主角射击的子弹,所有子弹爆炸，并停止生成所有弹幕
    public void KillAllTrap()
    {
        // Walking from the end means that if Kill takes a trap out of all_trap, the entries not
        // yet visited do not shift. Traps marked UnDestroyable are left alone.
        for (int i = all_trap.Count - 1; i >= 0; i--)
        {
            if (all_trap[i].UnDestroyable == false)
            {
                all_trap[i].Kill();
            }

        }
    }

    //获取以_self为超始点的敌人列表
    public List<BattleActor> GetEnemyList(BattleActor _self)
    {
        // Every non-null actor whose TeamID differs from _self's is included; dead actors are not
        // filtered out here.
        List<BattleActor> enemey_list = new List<BattleActor>();
        foreach (var item in all_actors.Values)
        {
            if (item == null)
            {
                continue;
            }
            if (item.TeamID != _self.TeamID)
            {
                enemey_list.Add(item);
            }
        }
        return enemey_list;
    }

    public BattleActor GetAITarget(BattleActor _self, AITargetType _target_type, List<BattleActor> _list = null)
    {
        List<BattleActor> enemey_list = null;
        // A null or empty _list falls back to every enemy of _self.
        if (_list == null || _list.Count <= 0)
        {
            enemey_list = GetEnemyList(_self);
        }
        else
        {
            enemey_list = _list;
        }

        if (enemey_list == null || enemey_list.Count <= 0)
        {
            return null;
        }

        switch (_target_type)
        {
            // None is handled as a random pick; any type without a case here is logged and yields
            // null.
            case AITargetType.None:
            case AITargetType.Enemy_Random:
                {
                    return GetTargetByRandom(enemey_list);
                }
            case AITargetType.Enemy_Nearest:
                {
                    return GetTargetNearest(_self, enemey_list);
                }
        }

        Debug.LogError("find not ai_target = " + _target_type);
        return null;
    }

    //返回最近的目标
    public BattleActor GetTargetNearest(BattleActor _self, List<BattleActor> _list, Transform _selfTransform = null)
    {
        if (_list == null || _list.Count <= 0)
        {
            return null;
        }
        if (_selfTransform == null)
        {
            _selfTransform = _self.TransformAgent;
        }
        if (_selfTransform == null)
        {
            return null;
        }
        BattleActor target = null;
        float dis = 0;
        // Starting at 100 means enemies 100 or more away are never chosen. Distances use Vector2,
        // so z is ignored. Ties keep the earlier entry: for distances 120, 40 and 40 the second
        // actor wins.
        float dis_min = 100;
        for (int i = 0; i < _list.Count; i++)
        {
            BattleActor ba = _list[i];
            dis = Vector2.Distance(_selfTransform.position, ba.TransformAgent.position);
            if (dis < dis_min)
            {
                target = ba;
                dis_min = dis;
            }
        }
        return target;
    }

    //随机返回目标
    private BattleActor GetTargetByRandom(List<BattleActor> _list)
    {
        if (_list == null || _list.Count <= 0)
        {
            return null;
        }

        int count = _list.Count;
        int index = Utility.Random(0, count);
        return _list[index];
    }

    //按旋转角度获取目标
    public BattleActor GetTargetByRotation(BattleActor _self, Transform _transformToRotate, Quaternion _startRotation, float _maxAngle, AITargetType _aiTargetType = AITargetType.Enemy_Minimum_Rotation)
    {
        List<BattleActor> enemey_list = GetEnemyList(_self);
        if (enemey_list == null || enemey_list.Count <= 0)
        {
            return null;
        }

        // Only the nearest and minimum-rotation rules are supported; others log and return null.
        if (_aiTargetType != AITargetType.Enemy_Nearest && _aiTargetType != AITargetType.Enemy_Minimum_Rotation)
        {
            Debug.LogError("AI选取方法未实现");
            return null;
        }

        BattleActor target = null;

        BattleActor ba = null;
        float dis_rotation = 0;
        // One running minimum serves both rules, degrees or distance, starting at 360; for
        // Enemy_Nearest, enemies 360 or more away are never chosen.
        float targetValue = 360;

        for (int i = 0; i < enemey_list.Count; i++)
        {
            ba = enemey_list[i];
            // In 2D the direction is flattened to z = 0 and turned into the rotation taking the up
            // axis onto it; in 3D LookRotation is used.
            Vector3 look = ba.TransformAgent.position - _transformToRotate.position;
            Quaternion rotation;
            if (EmitterDefine.Is3D)
            {
                rotation = Quaternion.LookRotation(look);
            }
            else
            {
                look.z = 0;
                rotation = Quaternion.FromToRotation(Vector3.up, look);
            }
            // Enemies are filtered by their angle from _startRotation, then ranked against the
            // transform's current rotation. With _maxAngle 45, an enemy 60 degrees from the start
            // direction is skipped even if it is close.
            var angle2 = Quaternion.Angle(_startRotation, rotation);
            if (angle2 > _maxAngle)
            {
                //超出选取范围
                continue;
            }

            switch (_aiTargetType)
            {
                case AITargetType.Enemy_Minimum_Rotation:
                    {
                        dis_rotation = Quaternion.Angle(_transformToRotate.rotation, rotation);
                        if (dis_rotation < targetValue)
                        {
                            targetValue = dis_rotation;
                            target = ba;
                        }
                    }
                    break;
                case AITargetType.Enemy_Nearest:
                    {
                        dis_rotation = Vector2.Distance(ba.TransformAgent.position, _transformToRotate.position);
                        if (dis_rotation < targetValue)
                        {
                            targetValue = dis_rotation;
                            target = ba;
                        }
                    }
                    break;
            }
        }

        return target;
    }

    ////获取以_self为起始点，并且在一定距离内的敌人列表
    public List<BattleActor> GetTargetListByRange(BattleActor _self, float _minDis, float _maxDis, Transform _selfTransform = null)
    {
        // Null is returned when there are no enemies at all, and an empty list when none is in
        // range; both bounds are inclusive.
        List<BattleActor> enemey_list = GetEnemyList(_self);
        if (enemey_list == null || enemey_list.Count <= 0)
        {
            return null;
        }

        if (_selfTransform == null)
        {
            _selfTransform = _self.TransformAgent;
        }

        BattleActor ba = null;
        float dis = 0;
        List<BattleActor> return_list = new List<BattleActor>();
        for (int i = 0; i < enemey_list.Count; i++)
        {
            ba = enemey_list[i];
            if (_selfTransform == null)
            {
                Debug.LogError("why _self.transformAgent is null");
                continue;
            }
            if (ba.TransformAgent == null)
            {
                Debug.LogError("why _target.transformAgent is null");
                continue;
            }
            dis = Vector2.Distance(_selfTransform.position, ba.TransformAgent.position);
            if (_minDis <= dis && dis <= _maxDis)
            {
                return_list.Add(ba);
            }
        }
        return return_list;
    }

    // ---------------------------------------玩家信息
    public int Score
    {
        get { return battle_output.Score; }
    }

    public int Gold
    {
        get { return battle_output.Gold; }
    }

    public int ItemBox
    {
        get { return battle_output.ItemBox; }
    }


    public void AddGold(int _amount)
    {
        battle_output.AddGold(_amount);
    }

    public virtual void AddScore(int _amount)
    {
        // The bonus is a fraction added to 1: with score_item_additon 0.25, 100 becomes 125 and 3
        // becomes 3.75, rounded to 4.
        int final_amount = Mathf.RoundToInt((1 + score_item_additon) * _amount);
        battle_output.AddScore(final_amount);
    }

    public virtual void AddItemBox(int _amount)
    {
        battle_output.AddItemBox(_amount);
    }

    protected int drop_item_count;
    protected int drop_limit_count;
    /// <summary>
    /// Clamps a request to the remaining drop budget without using it up; callers record drops
    /// through AddDropCount. With limit 10 and 7 dropped, a request for 5 returns 3; once the limit
    /// is reached it returns 0.
    /// </summary>
    public int GetRealCanMakeItemCount(int _count)
    {
        if (_count > 0 && (drop_limit_count > drop_item_count))
        {
            return Mathf.Min(drop_limit_count - drop_item_count, _count);
        }
        
        return 0;
        
    }

    public void AddDropCount(int _count)
    {
        drop_item_count += _count;
    }

    //生命剩余
    protected int live_item_count;
    /// <summary>
    /// The count is only changed here.
    /// </summary>
    public void ChangeLiveItemCount(int _value)
    {
        live_item_count += _value;
    }
        
    //复活费用
    public int GetBuyLiftCost()
    {
        // The cost grows with each purchase: with costs {50, 100}, the first purchase costs 50,
        // the second 100, and any later one 0.
        if (arr_life_cost.Length == 0 || buy_life_count >= arr_life_cost.Length)
        {
            return 0;
        }
        return arr_life_cost[buy_life_count];
    }
}
