/*
 * Loads, runs and tears down the battle scene. StartLoading drives one coroutine that runs the
 * loading stages one after another: battle data, level data, shared effects, music, hero actor,
 * hero assets, then background. Each stage is awaited before the next starts; after them the
 * coroutine fills and closes the loading bar, opens the battle UI, frees unused memory and calls
 * back. CacheMusic picks the track that DoStart plays, and CreateBackground creates the map,
 * hurt-effect and camera controllers that DoUpdate, DoDestroy and the properties use.
 * ChangeBattleBgMap swaps the current map for a new one through two chained tweens.
 */
using UnityEngine;
using System.Collections;
using LorbeVik;
using System;
public class BattleScene : BaseScene
{
    /// <summary>
    /// Component added to Global.MainCamera's game object by CreateBackground; DoDestroy closes it.
    /// </summary>
    private CameraFollowControl camera_controller = null;
    /// <summary>
    /// The map currently on screen; set by CreateBackground and replaced by the new map at the end
    /// of ChangeBattleBgMap, after the old map's game object is destroyed.
    /// </summary>
    private BattleBgControl map_controller = null;
    /// <summary>
    /// A plain object, not a component: created and initialised in CreateBackground, ticked each
    /// frame by DoUpdate and closed by DoDestroy.
    /// </summary>
    private HurtEffectControl hurtEffect_controller = null;

    public BattleScene()
        : base()
    { }

    /// <summary>
    /// These read-only properties each return null until CreateBackground has run.
    /// </summary>
    public CameraFollowControl CamearController
    {
        get
        {
            return camera_controller;
        }
    }

    public BattleBgControl MapController
    {
        get
        {
            return map_controller;
        }
    }

    public HurtEffectControl HurtEffectController
    {
        get
        {
            return hurtEffect_controller;
        }
    }

    /// <summary>
    /// Chosen by CacheMusic during loading and played by DoStart, so DoStart is expected to run
    /// after loading has completed.
    /// </summary>
    private EAudioClip bg_music;

    /// <summary>
    /// Runs the whole loading sequence as a coroutine on the scene; _action is called once
    /// everything has loaded.
    /// </summary>
    public override void StartLoading(System.Action _action)
    {
        base.StartCoroutine(Loading(_action));
    }

    public override void DoStart()
    {
        SingletonMono<AudioManager>.Instance.PlayMusic(bg_music);
    }
    
    /// <summary>
    /// Ticks the hurt effects with Unity's frame time; the controller is used without a null check
    /// here, so this expects CreateBackground to have run.
    /// </summary>
    public override void DoUpdate()
    {
        hurtEffect_controller.Update(Time.deltaTime);
    }
    
    /// <summary>
    /// Base teardown runs first, then all music and sound stop before the controllers are closed.
    /// </summary>
    public override void DoDestroy()
    {
        base.DoDestroy();
        SingletonMono<AudioManager>.Instance.StopMusic();
        SingletonMono<AudioManager>.Instance.StopSound();
        if(camera_controller != null)
        {
            camera_controller.Close();
        }
        // Like the camera controller, this is null when the scene goes before CreateBackground ran.
        if(hurtEffect_controller != null)
        {
            hurtEffect_controller.Close();
        }
    }
    
    /// <summary>
    /// Stages are started as nested coroutines and each is awaited, so they run strictly in this
    /// order. Global.CurBattle must already exist, because InitData and CacheLevel use it without a
    /// null check.
    /// </summary>
    IEnumerator Loading(System.Action _action)
    {
        // 初始化界面
        UIBattleLoading _loading_ui = SingletonUI<UIBattleLoading>.Instance;
        
        // 初始化关卡数据
        yield return base.StartCoroutine(InitData());
        
        // 初始化关卡运营数据
        yield return Global.CurBattle.CacheLevel();
        
        // 缓存unity资源
        yield return base.StartCoroutine(this.CacheUnityObject());
        
        // 缓存战斗背景音乐
        yield return base.StartCoroutine(this.CacheMusic());
        
        // 创建战斗对象
        yield return base.StartCoroutine(this.CreateActor());
        
        // 缓存战场英雄资源
        yield return base.StartCoroutine(this.CacheHero());
        
        // 创建战场背景
        yield return base.StartCoroutine(this.CreateBackground());
        
        // Tops the bar up by 0.05 per frame from wherever the stages left it: starting at 0 this
        // takes about 20 frames, starting at 0.5 about 10.
        while(_loading_ui.Progress < 1f)
        {
            _loading_ui.Progress += 0.05f;
            yield return null;
        }
        
        // A short pause with the bar full before the loading screen closes.
        yield return new WaitForSeconds(0.15f);
        
        _loading_ui.Close();
        // Cleared so the coroutine no longer holds the closed UI.
        _loading_ui = null;
        
        // 战斗主界面
        Singleton<UIHandler>.Instance.CreateUI<UIBattle, UIBattleMono>(EUIDepth.MainFront);
        yield return new WaitForSeconds(0.15f);
        
        // 强制内存回收
        yield return Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return null;
        
        // 回调
        Utility.DoAction(_action);
        yield return null;
    }
    
    IEnumerator InitData()
    {
        // Global.CurBattle loads its data first, then the emitter and actor-animation managers are
        // initialised; a 0.1 s wait ends the stage.
        Global.CurBattle.DoLoad();           // 初始化战斗对象
        Singleton<FlyEmitterManager>.Instance.Init();
        
        Singleton<ActorAniManager>.Instance.Init();
        yield return new WaitForSeconds(0.1f);
    }
    
    /// <summary>
    /// Loads or pre-caches the battle's shared lights, shadows and effects, each CacheObject call
    /// with its own count (1 to 10 here). A yield after every call spreads the work one call per
    /// frame.
    /// </summary>
    public IEnumerator CacheUnityObject()
    {
        Singleton<ResourceManager>.Instance.LoadAsset((int)EResID.battlefylight);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EResID.battlefyshadow);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EResID.battlehdbg);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_starelight, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_starlight, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_starsparkle, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_particle_cut, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_particle_electricity, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000003, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_particle_fire, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_particle_freeze, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000010, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000011, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000012, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000013, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000014, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000015, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000016, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000017, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_effectburn, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_effectfreeze, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_particle_smallfire, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_stargold, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_stargold_reverse, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.effect_master_starpurple, 3);
        yield return null;
        
        // add @2015.9.21
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.white_point_big, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000050, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000060, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000061, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000065, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000068, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000070, 5);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(5000103, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(8000007, 3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(7000001, 10);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject(7000002, 10);
        yield return null;
    }
    
    public IEnumerator CacheHero()
    {
        // With no hero (CreateActor allows it) there is nothing of the hero's to cache.
        BattleHero _hero = Global.CurBattle.SelfActor;
        if(_hero == null)
        {
            yield break;
        }
        
        // 角色表现资源
        Singleton<PoolManager>.Instance.CacheObjectList(Singleton<FlyEmitterManager>.Instance.GetEmitterAssetsIDList(_hero.TableHanger.resource_id), 20);
        yield return null;
        
        // 英雄装备武器特效
        var _equip_list = _hero.EquipList;
        // A null equipment list skips the weapons; otherwise each equipped item's weapon emitter
        // assets are pooled with a count of 1, one item per frame.
        if(_equip_list != null)
        {
            for(int i = 0; i < _equip_list.Count; ++i)
            {
                ItemActor _item = _equip_list[i];
                Singleton<PoolManager>.Instance.CacheObjectList(Singleton<FlyEmitterManager>.Instance.GetEmitterAssetsIDList(_item.WeaponData.EmitterID), 1);
                yield return null;
            }
        }
        
        // These buff effects are cached whether or not the hero has equipment.
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.buff_add, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.fxz_char_huandaoxuct_00, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.buff_backup, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EResID.buff_backdown, 1);
        yield return null;
    }
    
    public IEnumerator CacheMusic()
    {
        // Endless battles take priority over boss levels, so an endless boss still plays the
        // endless track; with no temporary battle level the plain battle track plays, as
        // CreateBackground falls back to map 1. DoStart plays the track chosen here.
        bg_music = EAudioClip.Battle;
        if(Global.CurBattle is EndlessBattle)
        {
            bg_music = EAudioClip.Battle_Endless;
        }
        else if(Singleton<LevelDataManager>.Instance.TempBattleLevel != null && Singleton<LevelDataManager>.Instance.TempBattleLevel.IsBoss)
        {
            bg_music = EAudioClip.Battle_Boss;
        }
        // The chosen track is cached at once, without its own yield, ahead of the sound effects;
        // some effects are only loaded, others cached with a count of 1.
        Singleton<ResourceManager>.Instance.CacheObject((int)bg_music, 1);
        
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_barrier_broken);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_barrier_levelup);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_barriercreate);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_c_attack_long);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_c_attack_short);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_c_levelup, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_c_lose, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_c_win, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_character_hurt_1);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_character_hurt_2);
        yield return null;
        Singleton<ResourceManager>.Instance.LoadAsset((int)EAudioClip.sound_character_hurt_3);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_deadbody, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_deadstormy, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_explode, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_monster_dead, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_Moster_Die, 1);
        yield return null;
        Singleton<ResourceManager>.Instance.CacheObject((int)EAudioClip.sound_switcheson, 1);
        yield return null;
    }
    
    /// <summary>
    /// Uses the temporary battle level's map ID, falling back to map 1 when there is none, and
    /// centres the map through GetMapBgPos with no offset and the non-link depth.
    /// </summary>
    private IEnumerator CreateBackground()
    {
        Level _level = Singleton<LevelDataManager>.Instance.TempBattleLevel;
        int _map_id = 1;
        if(_level != null)
        {
            _map_id = _level.BattleMapId;
        }

        // 战场背景板
        map_controller = CreateBattleBgMap(_map_id, GetMapBgPos(0f, false));
        
        // 战场特效管理
        hurtEffect_controller = new HurtEffectControl();
        // Initialised before the camera component is added; Global.MainCamera must already be set
        // or the next line throws.
        hurtEffect_controller.Init();
        
        // 设置摄像机跟随
        camera_controller = Global.MainCamera.gameObject.AddComponent<CameraFollowControl>();
        yield return new WaitForSeconds(0.1f);
    }
    
    // 创建背景地图
    private BattleBgControl CreateBattleBgMap(int _map_id, Vector3 _pos)
    {
        // Map IDs are offsets from EResID.battlebgstarting: map 3 loads resource battlebgstarting
        // + 3, and map 101 loads battlebgstarting + 101.
        int _map_bg = (int)EResID.battlebgstarting + _map_id;
        GameObject _obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(_map_bg, false);
        
        _obj.transform.position = _pos;
        
        // The instantiated prefab is expected to carry a BattleBgControl; GetComponent returns
        // null if it does not.
        return _obj.GetComponent<BattleBgControl>();
    }

    /// <summary>
    /// With no hero the 0.1 s wait is skipped; either way this coroutine simply ends and Loading
    /// moves on to the next stage.
    /// </summary>
    private IEnumerator CreateActor()
    {
        // 玩家角色
        if(!CreateHeroActor(Global.CurBattle.SelfActor))
        {
            yield break;
        }
        yield return new WaitForSeconds(0.1f);
    }
    
    // 创建角色对象
    public bool CreateHeroActor(BattleHero _hero)
    {
        // Returns false only for a null hero; otherwise the controller is instantiated and moved
        // to (-10, -10, 0).
        if(_hero == null)
        {
            return false;
        }
        
        // 创建角色管理对象
        _hero.InstantiateController<BattleActorCtrl>();
        
        // 英雄压暗处理
        _hero.Controller.transform.position = new Vector3(-10, -10, 0f);
        
        return true;
    }
    
    // 地图居中实际位置
    private Vector3 GetMapBgPos(float _offset, bool _is_link_map)
    {
        // The real map sizes are floats, so the halves are exact. With Real_Map_Width 20,
        // Real_Map_High 10 and offset 5 the result is (15, 5, 70), or z 50 for a link map.
        float _pos_x = (Global.Real_Map_Width / 2) + _offset;
        float _pos_y = (Global.Real_Map_High / 2);

        return new Vector3(_pos_x, _pos_y, _is_link_map ? 50 : 70);
    }
    
    // 后移背景地图
    public void ChangeBattleBgMap(int _map_id, System.Action _over_callBack)
    {
        // The current map's right-line offset sets how far right of centre the new map starts, and
        // also how far every piece later slides left.
        float _current_bg_map_global_width = map_controller.GetRightLineOffset();
        
        // 一定是无限挖矿关卡
        bool _is_link_map = 101 == _map_id;
        
        // 计算当前地图的位置
        Vector3 _new_bg_pos = GetMapBgPos(_current_bg_map_global_width, _is_link_map);
        
        // 创建新的战斗背景
        BattleBgControl _new_bg = CreateBattleBgMap(_map_id, _new_bg_pos);
        // The new map is held still until the slide finishes; the final callback clears this flag.
        _new_bg.IsPauseMove = true;

        // 创建挤压遮罩
        GameObject _hd_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate((int)EResID.battlehd, false);
        
        Vector3 _hd_bg_pos = _new_bg.transform.position;
        // The squeeze mask starts at the new map's left edge: its centre x minus half the width of
        // its first layout.
        _hd_bg_pos.x -= _new_bg.GetLayoutBgWidth(_new_bg.arr_layout_info[0]) / 2;
        _hd_obj.transform.position = _hd_bg_pos;
        
        // 后移计算
        float _move_pos_x = _current_bg_map_global_width;
        
        Vector3 _current_bg_pos_start = map_controller.transform.position;
        Vector3 _current_bg_pos_end = _current_bg_pos_start;
        // Every start and end pair differs only in x, by the same width. Example: with width 20
        // and the current map centred at x 10, the old map moves from 10 to -10 and the new one
        // from 30 to 10, taking the old map's place.
        _current_bg_pos_end.x -= _current_bg_map_global_width;

        Vector3 _new_bg_pos_start = _new_bg_pos;
        Vector3 _new_bg_pos_end = _new_bg_pos_start;
        _new_bg_pos_end.x -= _current_bg_map_global_width;
        
        Vector3 _hd_bg_pos_start = _hd_bg_pos;
        Vector3 _hd_bg_pos_end = _hd_bg_pos_start;
        _hd_bg_pos_end.x -= _current_bg_map_global_width;
        
        // 启动挂载对象
        GameObject _obj_maps = new GameObject("ChangeMap");
        
        // Slide time is width / 5 seconds, capped at 1: width 3 gives 0.6 s, width 20 gives 1 s.
        float _ani_time = _current_bg_map_global_width / 5;
        if(_ani_time > 1f)
            _ani_time = 1f;
        
        // The mask's own TransformMove, if present, is disabled while the first tween positions it
        // and is re-enabled when that tween ends.
        LorbeVik.TransformMove _hd_move_com = _hd_obj.GetComponent<LorbeVik.TransformMove>();
        if(_hd_move_com != null)
            _hd_move_com.enabled = false;
        
        // 压力遮罩
        LorbeVik.ValueTweener _tweener = Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(
            _obj_maps.transform,
            0.5f,
            (float _interpolation) =>
            {
                // First phase, 0.5 s: as _interpolation goes from 0 to 1, the mask moves from 10
                // units right of its start back to its start, while both maps stay where they are.
                Vector3 _hd_pos = _hd_bg_pos_start;
                _hd_pos.x += 10 * (1f - _interpolation);
                _hd_obj.transform.position = _hd_pos;
            }
            );
        // The second tween is only created and opened once the first finishes, so the two phases
        // never overlap.
        _tweener.SetOverCallBack(()=> {
            if(_hd_move_com != null)
                _hd_move_com.enabled = true;
            
            LorbeVik.ValueTweener _tweener1 = Singleton<LorbeVik.TweenManager>.Instance.CreateValueTweener(
                _obj_maps.transform,
                _ani_time,
                (float _interpolation) =>
                {
                    // All three objects are interpolated between their start and end on each step.
                    // map_controller still refers to the old map here, because it is reassigned
                    // only in the final callback.
                    Vector3 _pos_current_bg_map = _current_bg_pos_start + (_current_bg_pos_end - _current_bg_pos_start) * _interpolation;
                    Vector3 _pos_new_bg_map = _new_bg_pos_start + (_new_bg_pos_end - _new_bg_pos_start) * _interpolation;
                    Vector3 _pos_hd_bg_map = _hd_bg_pos_start + (_hd_bg_pos_end - _hd_bg_pos_start) * _interpolation;
                    
                    map_controller.transform.position = _pos_current_bg_map;
                    _new_bg.transform.position = _pos_new_bg_map;
                    _hd_obj.transform.position = _pos_hd_bg_map;
                }
                );
            
            _tweener1.SetOverCallBack(()=> {
                // The old map's game object is destroyed before the field is pointed at the new
                // map, which then resumes its movement and speed.
                GameObject.Destroy(map_controller.gameObject);
                map_controller = _new_bg;
                _new_bg.IsPauseMove = false;
                
                map_controller.ResumMapSpeed();
                
                // The holder the tweeners were created on is removed once both tweens are done;
                // _over_callBack runs last and may be null.
                GameObject.Destroy(_obj_maps);
                
                if(_over_callBack != null)
                {
                    _over_callBack();
                }
            });
            
            _tweener1.Open();
        });
        // Only the first tween is opened here, so the method returns at once and the swap
        // completes over the following frames.
        _tweener.Open();
    }
}
