using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's plane in a battle: built from the fight hero's data and equipped weapons, moved by
/// touch inside its limit area, firing its weapons and auto gun, with the shield (fist) button that
/// charges over the hero's fist_cooling_time and the auto gun rotation that the rotate button
/// offers Battle_RotateWeapon_Count times a battle.
/// </summary>
public class BattleHero : BattleActor
{
    /// <summary>
    /// Milliseconds the rotate button takes to charge again after a rotation.
    /// </summary>
    private const int Rotate_Cooling_Time = 5000;

    private HeroData hero_data;
    private List<ItemActor> equip_list;
    private GameObject go_auto_gun;
    private float speed;
    private float accelerated;

    private int energy;
    private int rotate_time;
    private ERotateWeaponState rotate_state = ERotateWeaponState.Disable;

    private bool is_touch;
    private Vector2 touch_screen_pos;

    public CSVHero TableHero
    {
        get { return hero_data.TableHero; }
    }

    /// <summary>
    /// The turret (auto gun) row: value is its damage, resource_id its emitter.
    /// </summary>
    public CSVHero_hanger TableHanger
    {
        get { return GetHanger(EHangerAttributeType.turret); }
    }

    public List<ItemActor> EquipList
    {
        get { return equip_list; }
    }

    public GameObject GoAutoGun
    {
        get { return go_auto_gun; }
    }

    public float Speed
    {
        get { return speed; }
    }

    public float Accelerated
    {
        get { return accelerated; }
    }

    public void InitParamBattleHero(int _unique_id, int _team_id, List<ItemActor> _equip_list, HeroData _hero_data)
    {
        unique_id = _unique_id;
        team_id = _team_id;
        actor_type = EActorType.Hero;
        hero_data = _hero_data;
        equip_list = _equip_list;
        prefab_id = TableHero.prefab_id;
        speed = TableHero.speed;
        accelerated = TableHero.accelerated;
        born_dir = 1;
        // The bought HP item of the endless mode raises the plane's HP.
        hp_max = Mathf.RoundToInt(CSVHelper.GetSettingIntValue(ESettingType.Hero_Hp) * (1 + Global.CurBattle.HpItemAdditon));
        hp = hp_max;
        agent_state = new AgentState(this, new ObjectStatePlayerMove(this));
    }

    private CSVHero_hanger GetHanger(EHangerAttributeType _type)
    {
        CSVHero_hanger _hanger;
        return hero_data.TableHangerDic.TryGetValue(_type, out _hanger) ? _hanger : null;
    }

    /// <summary>
    /// Loads the plane (hero.csv prefab_id) with its weapons in their slots and its auto gun.
    /// </summary>
    public T InstantiateController<T>() where T : BattleActorCtrl
    {
        GameObject _go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(prefab_id, false);
        T _ctrl = Utility.AddComponent<T>(_go);
        controller = _ctrl;
        controller.Actor = this;
        if (controller.visual_config == null)
        {
            controller.visual_config = _go.GetComponentInChildren<VisualConfig>();
        }
        VisualConfig _visual = controller.visual_config;
        if (_visual != null)
        {
            GameTool.EquipReloadModelToSlot(equip_list, _visual.array_slot);
            if (_visual.auto_gun_slot != null)
            {
                go_auto_gun = _visual.auto_gun_slot.gameObject;
                go_auto_gun.transform.localRotation = Global.MyPlayer.FightHero.AutoGunRotation;
            }
        }
        if (go_auto_gun == null)
        {
            go_auto_gun = _go;
        }

        Singleton<InputManager>.Instance.EventTouchDown += OnTouchDown;
        Singleton<InputManager>.Instance.EventTouchMove += OnTouchMove;
        Singleton<InputManager>.Instance.EventTouchUp += OnTouchUp;
        return _ctrl;
    }

    /// <summary>
    /// The fight starts (again): the weapons and the auto gun fire when _is_fight (an endless bonus
    /// round has none), and the rotate button begins to charge.
    /// </summary>
    public void BattleStartInit(bool _is_fight)
    {
        Singleton<FlyEmitterManager>.Instance.ClearEmitterBreak(this);
        if (_is_fight)
        {
            if (equip_list != null)
            {
                for (int i = 0; i < equip_list.Count; i++)
                {
                    Singleton<FlyEmitterManager>.Instance.AddEmitter(this, null, equip_list[i].WeaponData.EmitterID);
                }
            }
            if (TableHanger != null)
            {
                Singleton<FlyEmitterManager>.Instance.AddEmitter(this, null, TableHanger.resource_id);
            }
        }
        SetRotateState(Global.CurBattle.RotateWeaponCount > 0 ? ERotateWeaponState.Cooling : ERotateWeaponState.Disable);
    }

    /// <summary>
    /// A weapon's damage attribute, or the auto gun's turret value, raised by the endless damage
    /// item.
    /// </summary>
    public override int GetAttackDamage(int _emitter_id)
    {
        float _damage = 0;
        ItemActor _weapon = GetWeapon(_emitter_id);
        if (_weapon != null)
        {
            _damage = _weapon.WeaponData.GetAttributeValue(EGunAttributeType.damage);
        }
        else if (TableHanger != null && _emitter_id == TableHanger.resource_id)
        {
            _damage = TableHanger.value;
        }
        return Mathf.RoundToInt(_damage * (1 + Global.CurBattle.DamageItemAdditon));
    }

    /// <summary>
    /// A weapon fires from its model, the auto gun from GoAutoGun.
    /// </summary>
    public override Transform GetEmitterTransform(int _emitter_id)
    {
        ItemActor _weapon = GetWeapon(_emitter_id);
        if (_weapon != null)
        {
            return _weapon.gameObject.transform;
        }
        return go_auto_gun != null ? go_auto_gun.transform : TransformAgent;
    }

    private ItemActor GetWeapon(int _emitter_id)
    {
        if (equip_list == null)
        {
            return null;
        }
        return equip_list.Find(_item => _item.WeaponData != null && _item.WeaponData.EmitterID == _emitter_id && _item.gameObject != null);
    }

    public override void DoUpdate(int _delta_time)
    {
        base.DoUpdate(_delta_time);
        if (is_die)
        {
            return;
        }

        UIBattle _ui = SingletonUI<UIBattle>.Instance;
        if (Global.CurBattle.Step != EBattleStep.Update || _ui == null)
        {
            return;
        }
        int _fist_time = TableHero.fist_cooling_time;
        energy = Mathf.Min(energy + _delta_time, _fist_time);
        _ui.UpdateEnergy(_delta_time, energy, _fist_time);

        if (rotate_state == ERotateWeaponState.Cooling)
        {
            rotate_time = Mathf.Min(rotate_time + _delta_time, Rotate_Cooling_Time);
            if (rotate_time >= Rotate_Cooling_Time)
            {
                SetRotateState(ERotateWeaponState.Enable);
            }
        }
        if (rotate_state != ERotateWeaponState.Disable)
        {
            _ui.UpdateRotateButton(_delta_time, rotate_time, Rotate_Cooling_Time);
        }
    }

    #region Damage
    public override void TakeDamage(int _damage, BattleActor _from, Transform _hit = null)
    {
        // Only the plane under the player's control is hurt: not while it flies in, before it has
        // entered, nor once the battle is decided.
        if (!is_enter_battle || !agent_state.IsState(EObjectState.Move) || Global.CurBattle.Step == EBattleStep.End)
        {
            return;
        }
        // In a protected guide level the plane cannot be destroyed (UIBattle shows the hint).
        if (Singleton<GuideManager>.Instance.IsCurGuideProtectLevel())
        {
            _damage = Mathf.Min(_damage, hp - 1);
        }
        base.TakeDamage(_damage, _from, _hit);
    }

    protected override void OnHurt(int _damage, BattleActor _from)
    {
        EAudioClip[] _sounds = { EAudioClip.sound_character_hurt_1, EAudioClip.sound_character_hurt_2, EAudioClip.sound_character_hurt_3 };
        SingletonMono<AudioManager>.Instance.PlaySound(_sounds[Utility.Random(0, _sounds.Length)]);
        if (SingletonUI<UIBattle>.Instance != null)
        {
            SingletonUI<UIBattle>.Instance.ShowHurtEffect();
        }
        Singleton<BattleEventManager>.Instance.NotifyRefreshBattlePlayerInfo();
    }

    /// <summary>
    /// The plane falls: its death animation plays and the plane is hidden a second later, which
    /// lets the battle offer a revive or end.
    /// </summary>
    protected override void Die(BattleActor _killer)
    {
        base.Die(_killer);
        is_touch = false;
        controller.Play("Die");
        GameTool.MakeBoomEffect(TransformAgent.position);
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.sound_c_lose);
        Global.DelayToDo(1f, () =>
        {
            if (is_die && controller != null)
            {
                controller.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Back to life with full HP where it fell, moving again (the revive offer resumes the game).
    /// </summary>
    public void ReviveHero()
    {
        is_die = false;
        hp = hp_max;
        controller.gameObject.SetActive(true);
        controller.Play("Idle");
        agent_state.ChangeStateMove(TransformAgent.position);
        Singleton<BattleEventManager>.Instance.NotifyRefreshBattlePlayerInfo();
    }
    #endregion

    #region Touch move
    private bool CanMove()
    {
        return !is_die && is_enter_battle && agent_state.IsState(EObjectState.Move) && Global.CurBattle.Step == EBattleStep.Update;
    }

    /// <summary>
    /// False (and the handlers removed) once this hero no longer belongs to the current battle.
    /// </summary>
    private bool IsCurrentHero()
    {
        if (Global.CurBattle != null && Global.CurBattle.SelfActor == this && controller != null)
        {
            return true;
        }
        Singleton<InputManager>.Instance.EventTouchDown -= OnTouchDown;
        Singleton<InputManager>.Instance.EventTouchMove -= OnTouchMove;
        Singleton<InputManager>.Instance.EventTouchUp -= OnTouchUp;
        return false;
    }

    private void OnTouchDown(Vector2 _pos)
    {
        if (IsCurrentHero())
        {
            is_touch = true;
            touch_screen_pos = _pos;
        }
    }

    /// <summary>
    /// The plane's target moves as far as the finger did in the world.
    /// </summary>
    private void OnTouchMove(Vector2 _pos)
    {
        if (!IsCurrentHero() || !is_touch)
        {
            return;
        }
        Camera _camera = Global.MainCamera;
        Vector2 _offset = _camera.ScreenToWorldPoint(_pos) - _camera.ScreenToWorldPoint(touch_screen_pos);
        touch_screen_pos = _pos;
        if (CanMove())
        {
            agent_state.StateMove.SetParam(_offset);
        }
    }

    private void OnTouchUp(Vector2 _pos)
    {
        if (IsCurrentHero())
        {
            is_touch = false;
        }
    }
    #endregion

    #region Fist (shield)
    /// <summary>
    /// With the energy full, the shield (the fist) blocks all damage for the shield hanger's
    /// milliseconds, and the energy charges again.
    /// </summary>
    public void DoUseFist()
    {
        if (is_die || energy < TableHero.fist_cooling_time)
        {
            return;
        }
        energy = 0;
        CSVHero_hanger _shield = GetHanger(EHangerAttributeType.shield);
        float _time = _shield != null ? _shield.value / 1000f : 0f;
        TakeBuff(EBuffType.Invincible, _time, 0);
        VisualConfig _visual = controller.visual_config;
        if (_visual != null && _visual.fist_go != null)
        {
            _visual.fist_go.SetActive(true);
            Global.DelayToDo(_time, () =>
            {
                if (_visual != null && _visual.fist_go != null)
                {
                    _visual.fist_go.SetActive(false);
                }
            });
        }
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.sound_barriercreate);
    }
    #endregion

    #region Rotate weapon
    private void SetRotateState(ERotateWeaponState _state)
    {
        rotate_state = _state;
        if (_state == ERotateWeaponState.Cooling)
        {
            rotate_time = 0;
        }
        if (SingletonUI<UIBattle>.Instance != null)
        {
            SingletonUI<UIBattle>.Instance.SetRotateButtonState(_state);
        }
    }

    /// <summary>
    /// The rotate button: a charged button pauses the game to aim the auto gun with a touch on the
    /// pad; pressed again while aiming, it gives up the aim.
    /// </summary>
    public void SwitchRotateWeaponState()
    {
        UIBattle _ui = SingletonUI<UIBattle>.Instance;
        if (is_die || _ui == null)
        {
            return;
        }
        if (rotate_state == ERotateWeaponState.Enable)
        {
            SetRotateState(ERotateWeaponState.Rotating);
            _ui.touch_pad_click = AimAutoGun;
            _ui.ShowWeaponRotatePanel(true);
            SetRotateEffect(true);
        }
        else if (rotate_state == ERotateWeaponState.Rotating)
        {
            EndRotate(ERotateWeaponState.Enable);
        }
    }

    /// <summary>
    /// Turns the auto gun to fire at the touched world point; a rotation is spent.
    /// </summary>
    private void AimAutoGun(Vector2 _world_pos)
    {
        if (rotate_state != ERotateWeaponState.Rotating)
        {
            return;
        }
        Vector3 _dir = (Vector3)_world_pos - go_auto_gun.transform.position;
        _dir.z = 0;
        Quaternion _arrow = Quaternion.FromToRotation(Vector3.up, _dir);
        ForceRotateWeapon(_arrow);
        SingletonUI<UIBattle>.Instance.SetWeaponRotate(_arrow);
        Global.CurBattle.RotateWeaponCount--;
        EndRotate(Global.CurBattle.RotateWeaponCount > 0 ? ERotateWeaponState.Cooling : ERotateWeaponState.Disable);
    }

    private void EndRotate(ERotateWeaponState _state)
    {
        UIBattle _ui = SingletonUI<UIBattle>.Instance;
        _ui.touch_pad_click = null;
        _ui.ShowWeaponRotatePanel(false);
        SetRotateEffect(false);
        SetRotateState(_state);
    }

    private void SetRotateEffect(bool _active)
    {
        if (controller.visual_config != null && controller.visual_config.rotate_effect != null)
        {
            controller.visual_config.SetRotateEffect(_active);
        }
    }

    /// <summary>
    /// Points the auto gun where the arrow points (the arrow is the gun's rotation turned from its
    /// right-facing fire direction to up).
    /// </summary>
    public void ForceRotateWeapon(Quaternion _arrow_rotation)
    {
        go_auto_gun.transform.rotation = _arrow_rotation * Quaternion.Inverse(EmitterTool.DefaultEmitterRotate(EEmitterDir.Right));
    }
    #endregion
}
