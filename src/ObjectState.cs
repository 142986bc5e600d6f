/*
 * Defines a small per-actor state machine for battle objects, with base `ObjectState` plus die,
 * idle, move, scripted-entrance and player-move states. Each state is driven by `Start`, then
 * repeated `Runing` calls that do per-frame work until `Over` raises the shared `over` flag, then
 * `Exit`. The move state steers the actor's `TransformAgent` toward a target point and tilts it
 * while climbing or falling. The perform state flies the actor in along animation curves, then
 * hands off by calling `ChangeStateMove`. The player-move state clamps targets to the controller's
 * limit rectangle, follows the camera and toggles edge-warning effects.
 */
using UnityEngine;
using System;

public abstract class ObjectState
{
    protected BaseActor actor;
    protected EObjectState type;
    /// <summary>
    /// Cleared by `Start` and set by `Over`; while it is true, `Runing` returns false and
    /// subclasses skip their per-frame work.
    /// </summary>
    protected bool over;

    public ObjectState(BaseActor _actor)
    {
        actor = _actor;
    }

    public EObjectState Type
    {
        get { return type; }
    }

    public virtual void Start() { over = false; }
    public virtual void Exit() { }
    /// <summary>
    /// Subclasses call this first and return early when it is false, so a state that has been ended
    /// does nothing on later frames.
    /// </summary>
    public virtual bool Runing() { return !over; }
    public virtual void Over() { over = true; }
}

/// <summary>
/// Adds only its `type` tag; every other override just defers to the base flag logic.
/// </summary>
public class ObjectStateDie : ObjectState
{
    public ObjectStateDie(BaseActor _actor) : base(_actor)
    {
        type = EObjectState.Die;
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override bool Runing()
    {
        if (!base.Runing())
            return false;

        return true;
    }

    public override void Over()
    {
        base.Over();
    }
}

/// <summary>
/// Same shape as the die state, differing only in the `Die`/`Idle` tag it reports through `Type`.
/// </summary>
public class ObjectStateIdle : ObjectState
{
    public ObjectStateIdle(BaseActor _actor) : base(_actor)
    {
        type = EObjectState.Idle;
    }
    public override void Start()
    {
        base.Start();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override bool Runing()
    {
        if (!base.Runing())
            return false;

        return true;
    }

    public override void Over()
    {
        base.Over();
    }
}

/// <summary>
/// Moves the actor toward `vct_targetPos` at a fixed speed plus an accumulating extra speed. It
/// tilts the actor on Z while the target is noticeably above or below and eases back to level
/// otherwise.
/// </summary>
public class ObjectStateMove : ObjectState
{
    protected float speed;
    protected float accelerated;
    protected float extraSpeed;

    protected bool is_start_move;
    protected Vector2 vct_targetPos;

    protected float new_roateZ;
    /// <summary>
    /// Simulated position, kept separately from the transform and written back to it each frame, so
    /// the transform follows this value rather than the reverse.
    /// </summary>
    protected Vector2 new_pos;
    protected Vector3 move_position;

    protected int rotateAngle_up;
    protected int rotateAngle_down;
    protected int rotateAngle_speed;
    protected int rotate_status;
    public ObjectStateMove(BaseActor _actor) : base(_actor)
    {
        type = EObjectState.Move;
    }

    /// <summary>
    /// Offsets are added to the existing target, so repeated calls accumulate; `InitData` resets
    /// the target to the controller's position on `Start`.
    /// </summary>
    public virtual void SetParam(Vector2 _vct_offset)
    {
        vct_targetPos += _vct_offset;
    }

    protected virtual Vector2 GetRealTarget()
    {
        return vct_targetPos;
    }

    protected virtual void CheckCurPos()
    {
    }

    /// <summary>
    /// Resets the fixed defaults on every `Start`, including `extraSpeed`, so acceleration from an
    /// earlier run does not carry over.
    /// </summary>
    protected virtual void InitData()
    {
        new_roateZ = 0f;
        speed = 8f;
        accelerated = 0f;
        extraSpeed = 0f;
        rotateAngle_up = 5;
        rotateAngle_down = -8;
        rotateAngle_speed = 30;
        rotate_status = 0;

        vct_targetPos = actor.Controller.transform.position;
        new_pos = vct_targetPos;
    }
    public override void Start()
    {
        base.Start();

        InitData();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override bool Runing()
    {
        if (!base.Runing())
            return false;

        DoUpdateMove();
        return true;
    }

    public override void Over()
    {
        base.Over();
    }

    /// <summary>
    /// Called from `Runing` once per frame; uses `GetRealTarget` and `CheckCurPos` as hooks so
    /// subclasses can change the target and react after the position is written.
    /// </summary>
    protected void DoUpdateMove()
    {
        Vector2 v2_target = GetRealTarget();
        Vector2 v2_direction = v2_target - new_pos;

        // A vertical gap of 0.3 or more snaps the tilt to the up or down angle; smaller gaps fall
        // through to easing back toward zero.
        if (Mathf.Abs(v2_direction.y) >= 0.3f)
        {
            if (v2_direction.y > 0)
            {
                new_roateZ = rotateAngle_up;
                rotate_status = 1;
            }
            else
            {
                rotate_status = 2;
                new_roateZ = rotateAngle_down;
            }
        }
        else
        {
            // Eases toward 0 without crossing it. For example, with `rotateAngle_speed` 30 and
            // deltaTime 0.02, v is 0.6, so -8 becomes -7.4 and 5 becomes 4.4. Leveling from -8
            // takes about 0.27 s.
            float v = Time.deltaTime * rotateAngle_speed;
            if (0 > new_roateZ)
            {
                new_roateZ = Mathf.Clamp(new_roateZ + v, new_roateZ, 0f);
            }
            else
            {
                new_roateZ = Mathf.Clamp(new_roateZ - v, 0f, new_roateZ);
            }
        }

        Quaternion _q = Quaternion.Euler(new Vector3(0f, 0f, new_roateZ));
        actor.TransformAgent.localRotation = _q;

        // `extraSpeed` grows by `accelerated` per second for as long as the state runs, so speed
        // keeps rising until the next `Start`.
        extraSpeed += Time.deltaTime * accelerated;

        // Per-frame step length: speed 8 at deltaTime 0.02 gives 0.16. When the remaining distance
        // is no more than that, the position snaps exactly onto the target instead of
        // overshooting.
        float v_space = Time.deltaTime * (speed + extraSpeed);
        if (v2_direction.magnitude > v_space)
        {
            new_pos += v2_direction.normalized * v_space;
            actor.TransformAgent.position = new_pos;
        }
        else
        {
            new_pos = v2_target;
            actor.TransformAgent.position = new_pos;
        }

        CheckCurPos();
    }
}

/// <summary>
/// Plays a scripted move chosen by `SetParam`: a curve-driven entrance (`Begin`) or a straight
/// glide to mid-height (`EndLessBattleNewPhaseStart`). Either one ends by handing the actor to the
/// move state.
/// </summary>
public class ObjectStatePerform : ObjectState
{
    public enum EPerformType
    {
        Begin = 0,
        EndLessBattleNewPhaseStart = 1,
        /// <summary>
        /// These aliases share values with the first two members, so the `switch` cases in `Start`
        /// and `Runing` also handle them.
        /// </summary>
        NotBigEnter = Begin,
        Enter = EndLessBattleNewPhaseStart,
    }

    private BattleActor ActorBattle { get { return actor as BattleActor; } }
    private EPerformType perform_type;
    private Action call_back;
    private float ani_pross;
    private bool is_resumeAni;
    private bool is_wait;

    private Vector3 vct_startResumePos;

    private Vector3 star_move_pos;
    private Vector3 end_target_pos;
    private float move_speed;
    private static Action tb;

    /// <summary>
    /// Sampled with `ani_pross` clamped to 0..1. X runs from -3 to half the map width, Y from three
    /// quarters to half the map height, and Z tilt dips to -10 near 0.8 before returning to 0.
    /// </summary>
    AnimationCurve aniCurve_posX = new AnimationCurve(
     new Keyframe(0f, -3, 12, 12),
     new Keyframe(0.54f, 0.4f, 2.73f, 2.73f),
     new Keyframe(1f, Global.Real_Map_Width / 2, 0f, 0f),
     new Keyframe(1.5f, Global.Real_Map_Width / 2, 0f, 0f)
   );

    AnimationCurve aniCurve_posY = new AnimationCurve(
     new Keyframe(0f, Global.Real_Map_High * 3 / 4, 0f, 0f),
     new Keyframe(0.3f, Global.Real_Map_High * 3 / 4, 0f, 0f),
     new Keyframe(1f, Global.Real_Map_High / 2, 0f, 0f),
     new Keyframe(1f, Global.Real_Map_High / 2, 0f, 0f),
     new Keyframe(1.5f, Global.Real_Map_High / 2, 0f, 0f)
   );

    AnimationCurve aniCurve_roateZ = new AnimationCurve(
     new Keyframe(0f, 0f, 0, 0),
     new Keyframe(0.5f, 0f, 0, -62.5f),
     new Keyframe(0.8f, -10f, 0, 0),
     new Keyframe(1f, 0f, 95.2f, 0),
     new Keyframe(1.5f, 0f, 0, 0)
  );

    public ObjectStatePerform(BaseActor _actor) : base(_actor)
    {
        type = EObjectState.Perform;
    }

    /// <summary>
    /// Must be called before `Start`, since `Start` branches on `perform_type`; also resets
    /// progress to 0.
    /// </summary>
    public void SetParam(EPerformType _perform_type, Action _action)
    {
        perform_type = _perform_type;
        call_back = _action;
        ani_pross = 0f;
    }

    public override void Start()
    {
        base.Start();

        switch (perform_type)
        {
            case EPerformType.Begin:
                Init_Begin();
                break;
            case EPerformType.EndLessBattleNewPhaseStart:
                Init_EndLessBattleNewPhaseStart();
                break;
            default:
                break;
        }
    }

    public override void Exit()
    {
        base.Exit();
        // The callback runs on `Exit`, after the base exit, whichever perform type was active.
        Utility.DoAction(call_back);
    }

    public override bool Runing()
    {
        if (!base.Runing())
            return false;

        switch (perform_type)
        {
            case EPerformType.Begin:
                DoUpdate_Begin();
                break;
            case EPerformType.EndLessBattleNewPhaseStart:
                DoUpdate_EndLessBattleNewPhaseStart();
                break;
            default:
                break;
        }

        return true;
    }

    public override void Over()
    {
        base.Over();
    }

    private void Init_Begin()
    {
        is_resumeAni = false;
        is_wait = false;
        // Places the actor at the curves' starting point before the first update so it does not
        // show at its old position for a frame.
        actor.TransformAgent.localPosition = new Vector3(aniCurve_posX.Evaluate(0f), aniCurve_posY.Evaluate(0f), 0f);

        Global.DelayToDo(1f, () =>
        {
            SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.HeroAppear);
        });

        BattleActorCtrl ctrl = (BattleActorCtrl)ActorBattle.Controller;
        ctrl.visual_config.PlayPerform();
        // Freezes the perform animation after starting it; the resume phase sets speed back to 1.
        ctrl.visual_config.ani.speed = 0f;
    }

    private void DoUpdate_Begin()
    {
        if (!is_resumeAni)
        {
            // Adding deltaTime/2 makes the curve phase take 2 s to go from 0 to 1.
            ani_pross = Mathf.Clamp01(ani_pross + Time.deltaTime / 2f);
            Vector3 vct = Vector3.zero;
            vct.x = aniCurve_posX.Evaluate(ani_pross);
            vct.y = aniCurve_posY.Evaluate(ani_pross);
            actor.TransformAgent.localPosition = vct;

            Quaternion _q = Quaternion.Euler(new Vector3(0f, 0f, aniCurve_roateZ.Evaluate(ani_pross)));
            actor.TransformAgent.localRotation = _q;

            if (ani_pross >= 1f)
            {
                // Switches to the resume phase, restarts progress from 0 and records where the
                // curves left the actor as that phase's starting point.
                is_resumeAni = true;
                ani_pross = 0;
                vct_startResumePos = vct;

                Global.CurBattle.Scene.CamearController.OpenFollow();

                //战斗之前有剧情
                if (Global.CurBattle.IsNeverStart())
                {
                    // `is_wait` holds the value returned by `CheckStory`, and the callback clears
                    // it when invoked. Outside a first start, no wait is set.
                    is_wait = Singleton<StoryManager>.Instance.CheckStory(EStoryType.battle_before, Singleton<LevelDataManager>.Instance.TempBattleLevel, () =>
                    {
                        if (is_wait)
                            is_wait = false;
                    });
                }
                else
                    is_wait = false;

                BattleActorCtrl ctrl = (BattleActorCtrl)ActorBattle.Controller;
                ctrl.visual_config.ani.speed = 1.0f;
                ctrl.visual_config.Whiff();
            }
        }
        else
        {
            // One-second phase that slides X linearly from the recorded start to 2. For example, a
            // start X of 5 gives 3.5 at progress 0.5 and 2 at progress 1.
            ani_pross = Mathf.Clamp01(ani_pross + Time.deltaTime / 1f);
            Vector3 vct = vct_startResumePos;
            vct.x = (1 - ani_pross) * (vct_startResumePos.x - 2) + 2f;
            actor.TransformAgent.localPosition = vct;

            //等待剧情
            if (is_wait)
                return;

            // Finishing is held back while `is_wait` is set, even though the slide position keeps
            // updating.
            if (ani_pross >= 1f)
            {
                if (Global.CurBattle.IsNeverStart())
                {
                    Singleton<GuideManager>.Instance.CheckGuide(EGuideCheckWhen.Start_Battle);
                }
                BattleActorCtrl ctrl = (BattleActorCtrl)ActorBattle.Controller;
                ctrl.visual_config.AddEnegry();
                ctrl.visual_config.PlayStartFightEffect();
                ActorBattle.SetEnterBattleStatus(true);
                // Hands off to the move state at the final slide position, with battle status
                // already enabled.
                ActorBattle.AgentState.ChangeStateMove(vct);
            }
        }
    }

    private void Init_EndLessBattleNewPhaseStart()
    {
        star_move_pos = actor.TransformAgent.localPosition;
        end_target_pos = star_move_pos;
        end_target_pos.y = Global.Real_Map_High / 2f;
        float v_distance = Vector2.Distance(star_move_pos, end_target_pos);
        // Progress rate per second, clamped to 1..2, so the glide lasts between 0.5 s and 1 s. A
        // distance of 4.5 gives rate 1.5, about 0.67 s; a zero distance gives rate 1 and one
        // second.
        move_speed = Mathf.Clamp(v_distance / 3f, 1f, 2f);
    }

    private void DoUpdate_EndLessBattleNewPhaseStart()
    {
        ani_pross = Mathf.Clamp01(ani_pross + Time.deltaTime * move_speed);
        Vector3 vct_target = star_move_pos;
        // Linear interpolation from the start to the mid-height target on X and Y, keeping the
        // start's Z.
        vct_target.x = star_move_pos.x + ani_pross * (end_target_pos.x - star_move_pos.x);
        vct_target.y = star_move_pos.y + ani_pross * (end_target_pos.y - star_move_pos.y);
        actor.TransformAgent.localPosition = vct_target;

        if (ani_pross >= 1f)
        {
            ActorBattle.SetEnterBattleStatus(true);
            ActorBattle.AgentState.ChangeStateMove(vct_target);

            Global.CurBattle.Scene.CamearController.ResetFollowParameter();
        }
    }
}

/// <summary>
/// Player-controlled variant: the target is clamped inside the controller's `RectLimitArea` minus
/// top and bottom margins, and it shifts with the camera. Near the top or bottom edge it shows
/// warning effects when the map enables `is_hit_fire`.
/// </summary>
public class ObjectStatePlayerMove : ObjectStateMove
{
    private Vector3 monent_cameraPos;
    private GameObject reachTop_effect_obj;
    private GameObject reachBottom_effect_obj;
    private float reachTop_area_space;
    private float reachBottom_area_space;
    private float hitFire_bottom_space;
    private float hitFire_top_space;

    public ObjectStatePlayerMove(BaseActor _actor) : base(_actor)
    {
        type = EObjectState.Move;
    }

    /// <summary>
    /// Unlike the base, the clamped target replaces the old one, and the camera position is
    /// recorded so later camera motion can be added back.
    /// </summary>
    public override void SetParam(Vector2 _vct_offset)
    {
        vct_targetPos = GetLimitAreaPos(vct_targetPos + _vct_offset);
        monent_cameraPos = Global.MainCamera.transform.position;
    }

    protected override Vector2 GetRealTarget()
    {
        // Adding how far the camera has moved since the last `SetParam` keeps the target fixed
        // relative to the view while the camera scrolls.
        Vector2 v2_offset = Global.MainCamera.transform.position - monent_cameraPos;
        return GetLimitAreaPos(vct_targetPos + v2_offset);
    }

    /// <summary>
    /// Runs after each position write in `DoUpdateMove`. It hides both effects while map movement
    /// is paused and otherwise shows each one only inside its edge band.
    /// </summary>
    protected override void CheckCurPos()
    {
        if (Global.CurBattle.Scene.MapController.IsPauseMove)
        {
            // The effect objects exist only when InitData saw is_hit_fire.
            if (reachBottom_effect_obj != null && reachBottom_effect_obj.activeSelf)
                reachBottom_effect_obj.SetActive(false);
            if (reachTop_effect_obj != null && reachTop_effect_obj.activeSelf)
                reachTop_effect_obj.SetActive(false);
        }
        else
        {
            if (Global.CurBattle.Scene.MapController.is_hit_fire && reachBottom_effect_obj != null)
            {
                float v_bottom = actor.TransformAgent.position.y - ((BattleActorCtrl)actor.Controller).RectLimitArea.yMin;
                float v_top = ((BattleActorCtrl)actor.Controller).RectLimitArea.yMax - actor.TransformAgent.position.y;

                // The bands reach `hitFire_*_space` from the rectangle edge. The clamp already
                // keeps the actor at least the area margin away, so an effect shows only in the
                // band between margin and margin plus `hitfire_areaHigh`.
                bool b_bottom = v_bottom <= hitFire_bottom_space;
                bool b_top = v_top <= hitFire_top_space;

                if (reachBottom_effect_obj.activeSelf != b_bottom)
                    reachBottom_effect_obj.SetActive(b_bottom);

                if (reachTop_effect_obj.activeSelf != b_top)
                    reachTop_effect_obj.SetActive(b_top);
            }
        }
    }

    private Vector2 GetLimitAreaPos(Vector2 _vct_pos)
    {
        Vector2 vct_result = _vct_pos;
        vct_result.x = Mathf.Clamp(vct_result.x, ((BattleActorCtrl)actor.Controller).RectLimitArea.xMin, ((BattleActorCtrl)actor.Controller).RectLimitArea.xMax);
        // Y is kept off both edges by the margins loaded in `InitData`; before those are set, they
        // are 0 and only the bare rectangle applies.
        vct_result.y = Mathf.Clamp(vct_result.y, ((BattleActorCtrl)actor.Controller).RectLimitArea.yMin + reachBottom_area_space, ((BattleActorCtrl)actor.Controller).RectLimitArea.yMax - reachTop_area_space);
        return vct_result;
    }

    /// <summary>
    /// Replaces the base defaults with the hero's speed and acceleration and with rotation angles
    /// read from settings. It then loads the area margins from the map controller.
    /// </summary>
    protected override void InitData()
    {
        new_roateZ = 0f;

        BattleHero hero = actor as BattleHero;
        speed = hero.Speed;
        accelerated = hero.Accelerated;
        extraSpeed = 0f;
        rotateAngle_up = CSVHelper.GetSettingIntValue(ESettingType.PlaneRoateAngle_Up);
        rotateAngle_down = CSVHelper.GetSettingIntValue(ESettingType.PlaneRoateAngle_Down);
        rotateAngle_speed = CSVHelper.GetSettingIntValue(ESettingType.PlaneRoateAngle_Speed);

        vct_targetPos = hero.Controller.transform.position;
        monent_cameraPos = Global.MainCamera.transform.position;
        new_pos = vct_targetPos;

        // When the scene or map controller is missing, the method stops after an error log,
        // leaving the margins and effect objects unchanged.
        if (Global.CurBattle.Scene == null)
        {
            Debug.LogError(string.Empty);
            return;
        }
        if (Global.CurBattle.Scene.MapController == null)
        {
            Debug.LogError(string.Empty);
            return;
        }
        // Values are divided by 100. For example, 50 and 30 give a margin of 0.5 and a band of
        // 0.3, so `hitFire_bottom_space` is 0.8.
        reachTop_area_space = Global.CurBattle.Scene.MapController.space_top_moveArea / 100f;
        reachBottom_area_space = Global.CurBattle.Scene.MapController.space_bottom_moveArea / 100f;
        float v_area_high = Global.CurBattle.Scene.MapController.hitfire_areaHigh / 100f;
        hitFire_top_space = reachTop_area_space + v_area_high;
        hitFire_bottom_space = reachBottom_area_space + v_area_high;

        if (Global.CurBattle.Scene.MapController.is_hit_fire)
        {
            // Created only when absent, parented to the controller at its origin and left
            // inactive, with a looping sound attached; `CheckCurPos` later toggles it.
            if (reachBottom_effect_obj == null)
            {
                reachBottom_effect_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(5000004);
                SingletonMono<AudioManager>.Instance.AddLoopSource(reachBottom_effect_obj, EAudioClip.Grating);
                reachBottom_effect_obj.transform.SetParent(hero.Controller.transform);
                reachBottom_effect_obj.transform.localPosition = Vector3.zero;
                reachBottom_effect_obj.SetActive(false);
            }

            if (reachTop_effect_obj == null)
            {
                reachTop_effect_obj = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(5000050);
                SingletonMono<AudioManager>.Instance.AddLoopSource(reachTop_effect_obj, EAudioClip.Grating);
                reachTop_effect_obj.transform.SetParent(hero.Controller.transform);
                reachTop_effect_obj.transform.localPosition = Vector3.zero;
                reachTop_effect_obj.SetActive(false);
            }
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Exit()
    {
        base.Exit();

        // Destroying and nulling the effects here means the next `Start` with `is_hit_fire` set
        // creates fresh ones.
        if (reachBottom_effect_obj != null)
        {
            Singleton<ResourceManager>.Instance.DestroyObject(reachBottom_effect_obj);
            reachBottom_effect_obj = null;
        }

        if (reachTop_effect_obj != null)
        {
            Singleton<ResourceManager>.Instance.DestroyObject(reachTop_effect_obj);
            reachTop_effect_obj = null;
        }
    }

    public override bool Runing()
    {
        if (!base.Runing())
            return false;

        return true;
    }

    public override void Over()
    {
        base.Over();
    }
}
