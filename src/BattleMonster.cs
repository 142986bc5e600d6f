using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy of a battle, from its monster.csv rows (part 0 the body, the others its parts) at a
/// level: hp, attack and damage_die grow by their _lv columns per level above 1 and are scaled by
/// the battle's difficulty. It runs its own copy of its AI, hurts the plane it touches, and dying
/// gives its score as gems, its drops and its death effect.
/// </summary>
public class BattleMonster : BattleActor
{
    public const int Team_Monster = 2;
    /// <summary>
    /// monster.csv type of a boss: it shows the boss bar and a warning.
    /// </summary>
    public const int Type_Boss = 3;
    /// <summary>
    /// Milliseconds before the body can hurt the plane again.
    /// </summary>
    private const int Body_Hit_Space = 1000;

    private CSVMonster table;
    private int lv;
    private int score;
    private int damage_die;
    private int body_hit_time;
    private bool is_shown;
    private List<BattleMonsterPart> part_list = new List<BattleMonsterPart>();

    public string Icon
    {
        get { return table.icon_name; }
    }

    public string MonsterName
    {
        get { return table.name; }
    }

    public bool IsBoss
    {
        get { return table.type == Type_Boss; }
    }

    /// <summary>
    /// Makes the monster's game object (pooled prefab) at the given place.
    /// </summary>
    public void InitParamMonster(CSVMonster _table, int _lv, Vector3 _pos, Quaternion _rotation, Vector3 _scale)
    {
        table = _table;
        lv = Mathf.Max(1, _lv);
        unique_id = BaseBattle.UniqueObjID;
        team_id = Team_Monster;
        actor_type = EActorType.Monster;
        prefab_id = table.prefab_id;
        born_dir = table.dir;
        float _coefficient = Global.CurBattle.DifficultCoefficient;
        hp_max = Mathf.Max(1, Mathf.RoundToInt(GetLvValue(table.hp, table.hp_lv) * _coefficient));
        hp = hp_max;
        attack = Mathf.RoundToInt(GetLvValue(table.attack, table.attack_lv) * _coefficient);
        damage_die = Mathf.RoundToInt(GetLvValue(table.damage_die, table.damage_die_lv) * _coefficient);
        score = GetLvValue(table.score, table.score_lv);

        GameObject _go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(prefab_id);
        controller = Utility.AddComponent<BattleActorCtrl>(_go);
        controller.Actor = this;
        if (controller.visual_config == null)
        {
            controller.visual_config = _go.GetComponentInChildren<VisualConfig>();
        }
        _go.transform.position = _pos;
        _go.transform.rotation = _rotation;
        _go.transform.localScale = _scale;
        if (IsBoss)
        {
            _go.tag = "Boss";
        }

        foreach (CSVMonster _row in CSVMonster.data_list.Values)
        {
            if (_row.monster_id == table.monster_id && _row.part > 0)
            {
                Transform _part_tr = Utility.FindChild(_go.transform, "part_" + _row.part);
                int _part_hp = Mathf.Max(1, Mathf.RoundToInt(GetLvValue(_row.hp, _row.hp_lv) * _coefficient));
                part_list.Add(new BattleMonsterPart(_row, _part_hp, _part_tr == null ? null : _part_tr.gameObject));
            }
        }

        agent_state = new AgentState(this, new ObjectStateMove(this));
        agent_state.ChangeStateIdle();
        DataAI _ai = Singleton<AIManager>.Instance.GetDataAI(table.ai);
        if (_ai != null)
        {
            agent_ai = new AgentAI(this, _ai);
        }
        if (table.effect_id > 0)
        {
            GameTool.MakeBoomEffect(_pos, false, false, table.effect_id);
        }
    }

    private int GetLvValue(int _base, int _grow)
    {
        return _base + _grow * (lv - 1);
    }

    public override void DoUpdate(int _delta_time)
    {
        base.DoUpdate(_delta_time);
        if (is_die)
        {
            return;
        }
        if (table.is_map_speed != 0 && Global.CurBattle.Scene != null && Global.CurBattle.Scene.MapController != null)
        {
            TransformAgent.position += Vector3.left * Global.CurBattle.Scene.MapController.MoveSpeed * _delta_time / 1000f;
        }
        if (!is_shown)
        {
            CheckIntroduce();
        }
        CheckHitHero(_delta_time);
    }

    /// <summary>
    /// Touching the plane: a monster that is destroyed by the hit deals damage_die and dies, any
    /// other deals damage_body once a second.
    /// </summary>
    private void CheckHitHero(int _delta_time)
    {
        body_hit_time -= _delta_time;
        BattleHero _hero = Global.CurBattle.SelfActor;
        if (_hero == null || _hero.IsDie || !_hero.IsEnterBattle || body_hit_time > 0)
        {
            return;
        }
        Rect _body = BodyColliderArea;
        Rect _hero_body = _hero.BodyColliderArea;
        if (_body.width <= 0 || _hero_body.width <= 0 || !Utility.IsTwoAreaIntersect(_body, _hero_body))
        {
            return;
        }
        if (table.is_hit_destory != 0)
        {
            _hero.TakeDamage(damage_die, this);
            Die(_hero);
        }
        else if (table.damage_body > 0)
        {
            _hero.TakeDamage(table.damage_body, this);
            body_hit_time = Body_Hit_Space;
        }
    }

    /// <summary>
    /// The first time a monster with a monster_manual row is seen on screen, it is introduced (once
    /// per player, as DataCenter keeps them).
    /// </summary>
    private void CheckIntroduce()
    {
        Vector3 _pos = TransformAgent.position;
        if (_pos.x > Global.Camera_Right_Up.x || _pos.x < Global.Camera_Left_Down.x || _pos.y > Global.Camera_Right_Up.y || _pos.y < Global.Camera_Left_Down.y
            || SingletonUI<UIMonsterIntroduce>.Instance != null)
        {
            return;
        }
        is_shown = true;
        CSVMonster_manual _manual = CSVMonster_manual.GetMonster_manual(table.monster_id);
        if (_manual == null || Singleton<DataCenter>.Instance.IsMonsterDescribed(table.monster_id))
        {
            return;
        }
        Singleton<DataCenter>.Instance.AddDescribedMonster(table.monster_id);
        UIMonsterIntroduce _ui = Singleton<UIHandler>.Instance.CreateUI<UIMonsterIntroduce, UIMonsterIntroduceMono>(EUIDepth.MainFront);
        _ui.Init(_manual, TransformAgent);
    }

    #region Part
    public BattleMonsterPart GetPart(int _part_id)
    {
        return part_list.Find(_part => _part.PartID == _part_id);
    }

    public bool IsIncludePart(int _part_id)
    {
        return GetPart(_part_id) != null;
    }

    /// <summary>
    /// False when the monster has no such part.
    /// </summary>
    public bool SetPartHitState(int _part_id, bool _is_hit)
    {
        BattleMonsterPart _part = GetPart(_part_id);
        if (_part == null)
        {
            return false;
        }
        _part.IsHit = _is_hit;
        return true;
    }
    #endregion

    #region Damage
    /// <summary>
    /// A hit on a part that lives and can be hit goes to that part; other hits go to the body.
    /// </summary>
    public override void TakeDamage(int _damage, BattleActor _from, Transform _hit = null)
    {
        if (is_die || _damage <= 0)
        {
            return;
        }
        BattleMonsterPart _part = _hit == null ? null : part_list.Find(_p => _p.IsOwnerOf(_hit));
        if (_part != null)
        {
            if (_part.IsHit)
            {
                _part.TakeDamage(_damage);
                OnHurt(_damage, _from);
            }
            return;
        }
        base.TakeDamage(_damage, _from, _hit);
    }

    public override int GetAttackDamage(int _emitter_id)
    {
        return attack;
    }

    /// <summary>
    /// The hurt flash, at the monster's hurt_scale.
    /// </summary>
    protected override void OnHurt(int _damage, BattleActor _from)
    {
        SizeAndSpriteComponent _flash = Utility.AddComponent<SizeAndSpriteComponent>(controller.gameObject);
        _flash.SetScale(table.hurt_scale);
        _flash.Play();
    }

    protected override void Die(BattleActor _killer)
    {
        base.Die(_killer);
        BaseBattle _battle = Global.CurBattle;
        Vector3 _pos = TransformAgent.position;

        if (score > 0)
        {
            if (table.score_gem_num > 0)
            {
                GameTool.SpreadOutItems(EDropItemType.gem, _pos, table.score_gem_num, 0.8f, Mathf.Max(1, score / table.score_gem_num));
            }
            else
            {
                _battle.AddScore(score);
            }
        }
        if (Utility.Random(0, 100) < table.drop_item_rate)
        {
            string[] _types = table.drop_item_num.Split(';');
            CSVDrop_item _drop = CSVDrop_item.GetDrop_item(Utility.StrToInt(_types[Utility.Random(0, _types.Length)], 0));
            GameTool.SpreadOutItems(_drop, _pos, 1);
        }
        if (Utility.Random(0, 100) < table.drop_box_rate)
        {
            // drop_box_num is "min;max" (or one number) item boxes, within the level's drop limit.
            string[] _nums = table.drop_box_num.Split(';');
            int _min = Utility.StrToInt(_nums[0], 0);
            int _max = _nums.Length > 1 ? Utility.StrToInt(_nums[1], _min) : _min;
            GameTool.SpreadOutItems(EDropItemType.itemBox, _pos, _battle.GetRealCanMakeItemCount(Utility.Random(_min, _max + 1)));
        }

        GameTool.MakeBoomEffect(_pos, true, false, Utility.Random(0, 100) < table.dead_eff_rate ? table.dead_eff_id : 0);
        // The fall of a normal, elite or boss monster (types 1..3) is marked with its word, and
        // the monster's shake.csv row shakes the camera.
        if (table.type >= 1 && table.type <= Type_Boss && SingletonUI<UIBattle>.Instance != null)
        {
            SingletonUI<UIBattle>.Instance.InitBoomWord((EBoomWordType)(table.type - 1), IsBoss ? EBoomWordAniType.Pop : EBoomWordAniType.Rise, _pos);
        }
        CSVShake _shake = CSVShake.GetShake(table.shake_id);
        if (_shake != null && _battle.Scene != null && _battle.Scene.CamearController != null)
        {
            _battle.Scene.CamearController.Shake(_shake);
        }
        SingletonMono<AudioManager>.Instance.PlaySound(table.sound_ID > 0 ? (EAudioClip)table.sound_ID : EAudioClip.sound_monster_dead);

        // dead_ani_type 1 plays the death animation for a second before the monster goes.
        if (table.dead_ani_type == 1)
        {
            controller.Play("Die");
            GameObject _go = controller.gameObject;
            _battle.RemoveActor(this, false);
            Global.DelayToDo(1f, () => Singleton<ResourceManager>.Instance.DestroyObject(_go));
        }
        else
        {
            _battle.RemoveActor(this, true);
        }

        if (_battle.GetActorsNumber() <= 1)
        {
            Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Battle_DestoryAllMonster, table);
        }
    }
    #endregion
}
