/*
 * Runs the screen where the player fits weapons onto a plane model. It loads the plane, turns raw
 * touch events into a small state machine (idle, pick up, drag, rotate, rotate the auto gun,
 * rotate all weapons) and passes placements to the plane component. DoStart registers the input
 * and event handlers and DoClose removes them, so every handler can assume the plane is loaded. In
 * Idle, per-frame timers tell a tap from a hold that picks up a weapon; TouchMove and TouchUp then
 * update or finish whichever state is active. A guide mode limits touches to one target and ends
 * itself once the requested action is done.
 */
using System;
using System.Collections.Generic;
using LorbeVik;
using UnityEngine;
using UnityEngine.UI;

public class UIPlane : SingletonUI<UIPlane>
{
    /// <summary>
    /// Sets the asset name, UI type and non-main flag before the base class loads the panel, so
    /// these must be set in the constructor.
    /// </summary>
    public UIPlane()
    {
        assetName = "UI_Plane";
        type = EUIType.Plane;
        IsMain = false;
    }

    /// <summary>
    /// Fetched on first read, so callers outside the start sequence still get the component even if
    /// DoStart has not run yet.
    /// </summary>
    public UIPlaneMono Mono
    {
        get
        {
            if (mono == null)
            {
                mono = GetUIMono<UIPlaneMono>();
            }
            return mono;
        }
    }

    public Lib_PlaneWeaponEquip CurrentPlane
    {
        get
        {
            return current_plane;
        }
    }

    protected override void DoStart()
    {
        // If the mono component is missing, the method returns before Init and EventRegister. No
        // handlers are then attached, and no touch code can run against a missing plane.
        mono = GetUIMono<UIPlaneMono>();
        if (mono == null) { return; }
        Init();
        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {
        // The frame delta is divided by 1000 so it is in the same unit as the second-based
        // thresholds in TotalTime; for example, 16 becomes 0.016.
        TotalTime(_delta_time / 1000f);
    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        // Mirrors the registration in DoStart so the singletons keep no handler that points at a
        // closed panel.
        EventRegister(false);
    }

    /// <summary>
    /// Adds or removes the same eight handlers depending on the flag, so the two branches must stay
    /// in step. ResolveWeaponResult and RemoveWeaponResult both lead to RemoveWeaponResult, which
    /// rebuilds the occupied-slot list.
    /// </summary>
    private void EventRegister(bool _register)
    {
        if (_register)
        {
            Singleton<InputManager>.Instance.EventTouchDown += TouchDown;
            Singleton<InputManager>.Instance.EventTouchMove += TouchMove;
            Singleton<InputManager>.Instance.EventTouchUp += TouchUp;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult += RemoveAllWeaponResult;
            Singleton<EventManager>.Instance.RemoveWeaponResult += RemoveWeaponResult;
            Singleton<EventManager>.Instance.ResolveWeaponResult += RemoveWeaponResult;
            Singleton<EventManager>.Instance.RefreshJumpGuide += RefreshJumpGuide;
            Singleton<EventManager>.Instance.OpenEquipMainPanel += SetTipsText;
        }
        else
        {
            Singleton<InputManager>.Instance.EventTouchDown -= TouchDown;
            Singleton<InputManager>.Instance.EventTouchMove -= TouchMove;
            Singleton<InputManager>.Instance.EventTouchUp -= TouchUp;
            Singleton<EventManager>.Instance.RemoveAllWeaponResult -= RemoveAllWeaponResult;
            Singleton<EventManager>.Instance.RemoveWeaponResult -= RemoveWeaponResult;
            Singleton<EventManager>.Instance.ResolveWeaponResult -= RemoveWeaponResult;
            Singleton<EventManager>.Instance.RefreshJumpGuide -= RefreshJumpGuide;
            Singleton<EventManager>.Instance.OpenEquipMainPanel -= SetTipsText;
        }
    }
    #region 生成飞机

    private void Init()
    {
        player = Global.MyPlayer;
        InitPlane();
    }

    private void InitPlane()
    {
        // Instantiates the plane prefab by resource id, places it under transform_plane, and
        // resets its local position and scale so the prefab's own values are not kept.
        GameObject _init_plane = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8010001, false);
        _init_plane.transform.SetParent(mono.transform_plane);
        _init_plane.transform.localPosition = Vector3.zero;
        _init_plane.transform.localScale = Vector3.one;
        current_plane = _init_plane.GetComponent<Lib_PlaneWeaponEquip>();
        // Without the equip component, every later touch handler would fail on current_plane, so
        // this is logged and the rest of the setup is skipped.
        if (current_plane == null)
        {
            Debug.LogError("current_plane is null!");
            return;
        }
        current_plane.Init(player.FightHero);
        // Builds the occupied-slot list from the weapons the plane already holds after its Init.
        RefreshAreaColliderState();
        // The finger hint is placed under the weapon parent so its positions share the weapons'
        // space.
        mono.image_finger_motion.transform.SetParent(current_plane.weapon_parent);
        mono.text_tips.text = CSVHelper.GetText(ETextType.Text_DropWeapon_Install);
    }

    public void AdjustDepth()
    {
        // Moving the panel's RectTransform to the last sibling draws it above the other children
        // of the same parent.
        mono.GetComponent<RectTransform>().SetAsLastSibling();
    }

    /// <summary>
    /// A null parent returns the plane to its home under transform_plane. Only z is reset to 0
    /// afterwards, so x and y relative to the new parent are kept.
    /// </summary>
    public void AdjustPlaneParent(Transform _parent = null)
    {
        if (_parent == null)
        {
            CurrentPlane.transform.SetParent(mono.transform_plane);
        }
        else
        {
            CurrentPlane.transform.SetParent(_parent);
        }
        CurrentPlane.transform.localPosition = new Vector3(CurrentPlane.transform.localPosition.x, CurrentPlane.transform.localPosition.y, 0);
    }

    /// <summary>
    /// Equipping slides the plane holder to x = 200 and un-equipping slides it back to the origin,
    /// each over 0.3 s. The completion callbacks set the final position exactly, and the plane's
    /// idle animation runs only when not equipping.
    /// </summary>
    public void SetPlanePos(bool _is_equip)
    {
        if (_is_equip)
        {
            Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, mono.transform_plane, new Vector3(200, 0, 0), 0.3f,
               () => { mono.transform_plane.localPosition = new Vector3(200, 0, 0); });
        }
        else
        {
            // The plane's own offset inside the holder is cleared first, so the holder tween alone
            // decides where it ends up.
            CurrentPlane.transform.localPosition = Vector3.zero;
            Singleton<TweenManager>.Instance.ChangeTransform(EN_TransformTweenerType.LocalPosition, EN_TweenerPlayMode.Once, mono.transform_plane, Vector3.zero, 0.3f,
               () => { mono.transform_plane.localPosition = Vector3.zero; });
        }
        current_plane.SetAni(!_is_equip);
    }

    /// <summary>
    /// Switches the hint between the move sprite with the install tip and the rotate sprite with
    /// the rotate tip. Rotate mode also turns the mask on. Slot images are shown only in move mode,
    /// because that is when a drop target is being chosen.
    /// </summary>
    public void LoadFingerImage(bool _is_move)
    {
        if (_is_move)
        {
            mono.image_finger_motion.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020016, "spr_main_move");
            mono.text_tips.text = CSVHelper.GetText(ETextType.Text_DropWeapon_Install);
        }
        else
        {
            mono.image_finger_motion.sprite = Singleton<ResourceManager>.Instance.LoadSprite(8020016, "spr_main_rotate");
            mono.text_tips.text = CSVHelper.GetText(ETextType.Text_Rotate_Tips);
            mono.lib_mask.SetActive(true);
        }
        current_plane.SetSlotImageActive(_is_move);
        // SetNativeSize is needed because the two sprites can differ in size.
        mono.image_finger_motion.SetNativeSize();
    }

    /// <summary>
    /// Shows or hides the finger hint and tip text together. While a guide is active the finger
    /// stays hidden, as the second SetActive overrides the first.
    /// </summary>
    public void SetFingerActive(bool _active)
    {
        mono.image_finger_motion.gameObject.SetActive(_active);
        if (current_guide_type != EGuideOperationType.None)
        {
            mono.image_finger_motion.gameObject.SetActive(false);
        }
        mono.text_tips.gameObject.SetActive(_active);
        // If the equip panel is open, hiding the hint puts the install tip back instead of leaving
        // the text empty.
        if (!_active && _weapon_panel_open)
        {
            SetTipsText(true);
        }
        if (SingletonUI<UIEquipMain>.Instance != null)
        {
            SingletonUI<UIEquipMain>.Instance.SetScrollEquip(_active);
        }
        // Turning the hint off also clears the slot highlights and mask that LoadFingerImage may
        // have shown.
        if (!_active)
        {
            current_plane.SetSlotImageActive(false);
            mono.lib_mask.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the hint to the given world x and y but keeps its own z so it stays on its canvas
    /// depth. The optional finger_offset is then added in local space.
    /// </summary>
    public void SetFingerPosition(Vector3 _pos, bool _is_offset = true)
    {
        mono.image_finger_motion.transform.position = new Vector3(_pos.x, _pos.y, mono.image_finger_motion.transform.position.z);
        if (_is_offset)
        {
            mono.image_finger_motion.transform.localPosition += finger_offset;
        }
        mono.image_finger_motion.transform.SetAsLastSibling();
    }

    public GameObject WeaponObj
    {
        get
        {
            return weapon_obj;
        }
    }
    #endregion
    #region 触控逻辑

    /// <summary>
    /// Only the Idle state reacts to a press. Rotate-all mode and a selected auto gun take
    /// precedence over hit testing, so a press anywhere starts those rotations.
    /// </summary>
    private void TouchDown(Vector2 _touch_pos)
    {
        switch (cur_oprate_state)
        {
            case EOperateState.Idle:
                if (is_rotate_all_weapon)
                {
                    EnterRotateAllWeapon();
                    break;
                }
                if (is_rotate_auto_gun)
                {
                    EnterRotateAutoGun();
                    break;
                }
                // Hit testing uses the weapon mode of RayCastHit, which passes no layer mask, so
                // any 2D collider can be returned.
                GameObject _ray_hit_go = RayCastHit(_touch_pos, false, true);
                if (_ray_hit_go == null) { break; }
                // During a guide, a press on anything other than the guide target is ignored.
                if (current_guide_type != EGuideOperationType.None && guide_operate_obj != null &&
                    guide_operate_obj != _ray_hit_go)
                {
                    break;
                }
                if (_ray_hit_go.CompareTag("Weapon") || _ray_hit_go.CompareTag("Item"))
                {
                    // A press on the auto gun selects it at once. Other weapons and items only
                    // start the hold timers in TotalTime, and only items are remembered for the
                    // swipe test in TouchMove.
                    if (_ray_hit_go == current_plane.obj_auto_gun)
                    {
                        ClickAutoGun();
                    }
                    else
                    {
                        is_touch = true;
                        touch_down_pos = _touch_pos;
                        if (_ray_hit_go.CompareTag("Item"))
                        {
                            touch_down_obj = _ray_hit_go;
                        }
                    }
                    current_plane.SetAni(false);
                }
                break;
        }
    }
    /// <summary>
    /// Ends whatever state the press started. is_touch and touch_down_obj are cleared in every
    /// case, so the next press starts fresh timers.
    /// </summary>
    private void TouchUp(Vector2 _touch_pos)
    {
        switch (cur_oprate_state)
        {
            case EOperateState.Idle:
                // A tap counts only when the hold lasted between 0.05 and 0.2 s and no guide is
                // running. For example, a 0.1 s press on an item opens it, while a 0.3 s press
                // does nothing; at 0.4 s TotalTime has already left Idle and started a drag.
                if (click_time < 0.2f && click_time > 0.05f && current_guide_type == EGuideOperationType.None)
                {
                    GameObject _ray_hit_go = RayCastHit(_touch_pos, false, false);
                    if (_ray_hit_go != null && _ray_hit_go.CompareTag("Item"))
                    {
                        ClickItem(_ray_hit_go);
                    }
                }
                break;
            case EOperateState.InitWeapon:
                break;
            case EOperateState.Drag:
                ExitDragState();
                break;
            case EOperateState.Rotate:
                ExitRotateState();
                break;
            case EOperateState.RotateAllWeapon:
                ExitRotateAllWeaponOver();
                break;
            case EOperateState.RotateAutoWeapon:
                ExitRotateAutoGunOver();
                break;
        }
        is_touch = false;
        touch_down_obj = null;
    }
    /// <summary>
    /// Each active state is updated on every finger move.
    /// </summary>
    private void TouchMove(Vector2 _touch_pos)
    {
        switch (cur_oprate_state)
        {
            case EOperateState.Idle:
                if (touch_down_obj == null) { return; }
                // In Idle, a swipe started on an item begins dragging a new weapon when it goes
                // more than 50 px right and further right than up or down. For example, from
                // (100,100) to (160,120): dx = 60 > 50 and 60 > 20, so it starts.
                if (_touch_pos.x - touch_down_pos.x > 50 && _touch_pos.x - touch_down_pos.x > Mathf.Abs(_touch_pos.y - touch_down_pos.y))
                {
                    EnterInitWeaponState(false);
                }
                break;
            case EOperateState.InitWeapon:
                break;
            case EOperateState.Drag:
                UpdateDragState();
                break;
            case EOperateState.Rotate:
                UpdateRotateState();
                break;
            case EOperateState.RotateAllWeapon:
                UpdateRotateAllWeapon();
                break;
            case EOperateState.RotateAutoWeapon:
                UpdateRotateAutoGun();
                break;
        }
    }

    /// <summary>
    /// Runs each frame and only in Idle, turning a held press into the InitWeapon state. While the
    /// equip list is being scrolled (IsDrag), the tap timer is reset so a scroll never counts as a
    /// tap.
    /// </summary>
    private void TotalTime(float _time)
    {
        if (cur_oprate_state != EOperateState.Idle) { return; }
        if (IsDrag())
        {
            click_time = 0f;
            return;
        }
        if (is_touch)
        {
            // Moving more than 20 px from the press point cancels both the hold and the tap, so a
            // slow scroll does not pick up an item.
            if (Vector2.Distance(Singleton<InputManager>.Instance.MousePos, touch_down_pos) > 20)
            {
                touch_time = 0f;
                click_time = 0f;
                return;
            }
            GameObject _ray_go = RayCastHit(Singleton<InputManager>.Instance.MousePos, false, true);
            if (_ray_go == null)
            {
                touch_time = 0f;
                click_time = 0f;
                return;
            }
            // A hold on an item adds to both timers; after more than 0.4 s it spawns a weapon from
            // the item. touch_time is reset so it fires only once.
            if (_ray_go.CompareTag("Item"))
            {
                touch_time += _time;
                click_time += _time;
                if (touch_time > 0.4f)
                {
                    touch_time = 0f;
                    EnterInitWeaponState(false);
                }
            }
            else if (_ray_go.CompareTag("Weapon"))
            {
                // Installed weapons are not picked up while the equip panel has a child panel
                // open.
                if (SingletonUI<UIEquipMain>.Instance != null && SingletonUI<UIEquipMain>.Instance.IsOpenChildPanel)
                {
                    return;
                }
                // An installed weapon is picked up almost at once (above 0.02 s, usually the next
                // frame). click_time is held at 0 so releasing a weapon never counts as a tap.
                touch_time += _time;
                click_time = 0f;
                if (touch_time > 0.02f)
                {
                    touch_time = 0f;
                    EnterInitWeaponState(true, _ray_go);
                }
            }
            else
            {
                click_time = 0f;
                touch_time = 0f;
            }
        }
        else
        {
            click_time = 0f;
            touch_time = 0f;
        }
    }

    /// <summary>
    /// Returning to Idle always hides the hint, and the plane's idle animation resumes only when
    /// the equip panel is closed.
    /// </summary>
    private void EnterIdleState()
    {
        cur_oprate_state = EOperateState.Idle;
        SetFingerActive(false);
        if (SingletonUI<UIEquipMain>.Instance == null)
        {
            current_plane.SetAni(true);
        }
    }

    /// <summary>
    /// True means the press hit a weapon already on the plane; false means a new weapon is spawned
    /// from the equip-list item pressed in touch_down_obj. Both paths set weapon_obj and
    /// touch_item, which the drag and rotate states use.
    /// </summary>
    private void EnterInitWeaponState(bool _is_click_weapon, GameObject _go = null)
    {
        cur_oprate_state = EOperateState.InitWeapon;
        if (_is_click_weapon)
        {
            if (_go == null) { return; }
            // The weapon's item is looked up from the plane; the weapon is only picked up when one
            // is found.
            ItemActor _item = current_plane.GetWeaponItem(_go);
            weapon_obj = _go;
            if (_item != null)
            {
                touch_item = _item;
                SetFingerPosition(weapon_obj.transform.position, false);
                // The screw mark is hidden and the weapon is moved to the last sibling so it draws
                // above the other weapons while held.
                current_plane.SetScrewActive(weapon_obj, false);
                weapon_obj.GetComponent<RectTransform>().SetAsLastSibling();
                // In a Select guide the weapon goes straight to rotation instead of drag, and
                // selecting it completes that guide step.
                if (current_guide_type == EGuideOperationType.Select)
                {
                    EnterRotateState();
                    if (current_guide_type == EGuideOperationType.Select)
                    {
                        GuideOver();
                    }
                }
                else
                {
                    EnterDragState();
                }
            }
        }
        else
        {
            // The drag state is entered first so the hint and tip are in move mode before the new
            // weapon is placed under the finger.
            EnterDragState();
            Vector3 _finger_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(Singleton<InputManager>.Instance.MousePos);
            Lib_Equip _equip_lib = touch_down_obj.GetComponent<Lib_Equip>();
            touch_item = _equip_lib.item;
            weapon_obj = current_plane.LoadWeapon(touch_item);
            // When the item is already equipped, its list entry loses its screw mark and the new
            // copy starts unrotated.
            if (_equip_lib.item.IsEquip)
            {
                _equip_lib.SetScrewActive(false);
                weapon_obj.transform.rotation = Quaternion.identity;
            }
            current_plane.SetScrewActive(weapon_obj, false);
            SetFingerPosition(_finger_world_pos);
            weapon_obj.SetActive(true);
            SetWeaponObjPos(_finger_world_pos);
            weapon_obj.GetComponent<RectTransform>().SetAsLastSibling();
            // A fresh weapon is tinted red until UpdateDragState finds a drop target under it.
            SetWeaponColor(weapon_obj, false);
            if (SingletonUI<UIEquipMain>.Instance != null)
            {
                SingletonUI<UIEquipMain>.Instance.CloseGunPanel();
            }
            current_plane.SetAni(false);
        }
    }

    private void EnterDragState()
    {
        cur_oprate_state = EOperateState.Drag;
        LoadFingerImage(true);
        SetFingerActive(true);
    }

    /// <summary>
    /// Re-parents the weapon under the plane's weapon parent on every move, then moves it and the
    /// hint to the finger. The tint is white over a Hero-tagged collider (a drop target) and red
    /// anywhere else.
    /// </summary>
    private void UpdateDragState()
    {
        if (weapon_obj == null) { return; }
        weapon_obj.transform.SetParent(current_plane.weapon_parent);
        Vector3 _finger_pos = Singleton<InputManager>.Instance.MousePos;
        GameObject _ray_go = RayCastHit(_finger_pos, true);
        Vector3 _finger_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        SetWeaponObjPos(_finger_world_pos);
        SetFingerPosition(_finger_world_pos);
        if (_ray_go == null || !_ray_go.CompareTag("Hero"))
        {
            weapon_obj.SetActive(true);
            SetWeaponColor(weapon_obj, false);
        }
        else
        {
            if (_ray_go.CompareTag("Hero"))
            {
                weapon_obj.SetActive(true);
                SetWeaponColor(weapon_obj, true);
            }
        }
    }

    /// <summary>
    /// Decides where a released weapon goes: no hit removes it, a Hero-tagged hit installs it, and
    /// any other hit removes it, with a message when the plane is full.
    /// </summary>
    private void ExitDragState()
    {
        Vector3 _finger_pos = Singleton<InputManager>.Instance.MousePos;
        GameObject _ray_go = RayCastHit(_finger_pos, true);
        if (_ray_go == null)
        {
            EnterIdleState();
            RemoveWeapon();
        }
        else if (_ray_go.CompareTag("Hero"))
        {
            // An Install guide ends at the drop and returns to Idle. Otherwise the weapon enters
            // rotation, so the player sets its angle before ExitRotateState saves it.
            if (current_guide_type == EGuideOperationType.Install)
            {
                GuideOver();
                EnterIdleState();
            }
            else
            {
                if (current_guide_type == EGuideOperationType.InstallAndSelect)
                {
                    GuideOver();
                }
                EnterRotateState();
            }
            // The state change comes before AddWeapon, so by the time the weapon snaps into place
            // the hint is already in rotate or idle mode.
            AddWeapon(_ray_go);
        }
        else
        {
            // Dropping on the plane body when every slot is used explains why. At the slot cap a
            // simple tip is shown; otherwise, depending on the tech-lab unlock status, a box is
            // offered that opens the hangar.
            if (_ray_go.name == "collider_plane" && IsFullWeapon())
            {
                if (IsSlotMaxLv())
                {
                    Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Weapon_Slot_Full));
                }
                else if (Singleton<SystemUnlockManager>.Instance.GetSysUnlockStatus(ESystemUnlockType.techLab).status == SysUnlockStatus.CAN_NOT_UNLOCK_NO_BUILDING)
                {
                    Singleton<MessageManager>.Instance.AddMessageBox(CSVHelper.GetText(ETextType.Text_Go_Slot_Add_Lv), () => SingletonUI<UIWorldMain>.Instance.ClickHanger());
                }
            }
            EnterIdleState();
            RemoveWeapon();
        }
    }

    /// <summary>
    /// Switches the hint to the rotate sprite and plays the select sound; the rotation itself is
    /// driven by TouchMove.
    /// </summary>
    private void EnterRotateState()
    {
        cur_oprate_state = EOperateState.Rotate;
        LoadFingerImage(false);
        SetFingerActive(true);
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.WeaponSelect);
    }

    /// <summary>
    /// Points the held weapon at the finger. Vector3.Angle gives an unsigned 0..180 angle from +x,
    /// so a direction below the weapon is mapped to 360 minus that angle. For example, straight
    /// down gives 90, then 270.
    /// </summary>
    private void UpdateRotateState()
    {
        if (is_guide_disable_rotate) { return; }
        Vector3 _finger_pos = Singleton<InputManager>.Instance.MousePos;
        Vector3 _finger_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        Vector3 _tar_pos = new Vector3(_finger_world_pos.x, _finger_world_pos.y, weapon_obj.transform.position.z);
        Vector3 _dir = _tar_pos - weapon_obj.transform.position;
        float angle = Vector3.Angle(_dir, Vector3.right);
        if (Vector3.Dot(Vector3.up, _dir) < 0)
        {
            angle = 360 - angle;
        }
        // The callback runs on every tween step, so a Rotate guide ends as soon as the weapon's z
        // angle enters the guide range, and the tween is then stopped where it is.
        RotateWeaponToTargetAngle(weapon_obj, new Vector3(0, 0, angle), () =>
        {
            if (current_guide_type == EGuideOperationType.Rotate)
            {
                float _angle = weapon_obj.transform.rotation.eulerAngles.z;
                if (_angle >= guide_rotate_min_angle && _angle <= guide_rotate_max_angle)
                {
                    GuideOver();
                    ExitRotateState();
                    KillValueTweener(weapon_obj);
                }
            }
        });
        Vector3 _finger_world_pos2 = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        SetFingerPosition(new Vector3(_finger_world_pos2.x, _finger_world_pos2.y, 0));
    }

    /// <summary>
    /// Both guards keep the weapon in rotation: while a guide blocks rotation, and during a Rotate
    /// guide, which only ends through the range check in UpdateRotateState.
    /// </summary>
    private void ExitRotateState()
    {
        if (is_guide_disable_rotate) { return; }
        if (current_guide_type == EGuideOperationType.Rotate) { return; }
        // Saves the weapon in the slot found under its current position, then rebuilds the
        // occupied-slot list.
        current_plane.AddWeapon(touch_item, weapon_obj, WeaponSlot(weapon_obj));
        RefreshAreaColliderState();
        EnterIdleState();
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.WeaponInstall);
    }

    /// <summary>
    /// Clears the selection only when a weapon object exists. weapon_obj itself is kept.
    /// </summary>
    private void CancelSelectWeapon()
    {
        if (weapon_obj == null) { return; }
        SetFingerActive(false);
        touch_item = null;
    }

    /// <summary>
    /// Returns the first 2D collider along a ray from the UI camera, or null. The weapon flag takes
    /// precedence over the hero flag. Weapon mode passes no layer mask, hero mode and the default
    /// pass different masks, and every mode uses a distance of 10000.
    /// </summary>
    private GameObject RayCastHit(Vector2 _pos, bool _is_offset = false, bool _is_hit_weapon = false, bool _is_hero = false)
    {
        if (_is_offset)
        {
            _pos += new Vector2(finger_offset.x, finger_offset.y);
        }
        Ray _ray = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenPointToRay(_pos);
        RaycastHit2D _ray_hit;
        if (_is_hit_weapon)
        {
            _ray_hit = Physics2D.GetRayIntersection(_ray, 10000);
        }
        else if (_is_hero)
        {
            _ray_hit = Physics2D.GetRayIntersection(_ray, 10000, 32);
        }
        else
        {
            _ray_hit = Physics2D.GetRayIntersection(_ray, 10000, -65537);
        }
        if (_ray_hit.collider != null)
        {
            return _ray_hit.collider.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Tints the first child Image white when the weapon can be dropped and red when it cannot. A
    /// weapon with no Image is logged and left as it is.
    /// </summary>
    private void SetWeaponColor(GameObject _weapon, bool _is_white)
    {
        Image _image = _weapon.GetComponentInChildren<Image>();
        if (_image == null)
        {
            Debug.LogError("_image is not find!");
            return;
        }
        if (_is_white)
        {
            _image.color = Color.white;
        }
        else
        {
            _image.color = Color.red;
        }
    }

    private void ClickItem(GameObject _object)
    {
        if (SingletonUI<UIEquipMain>.Instance != null && _object != null)
        {
            SingletonUI<UIEquipMain>.Instance.ClickItem(_object);
        }
    }

    /// <summary>
    /// False when the equip panel is closed; otherwise it reports whether that panel's list is
    /// being dragged.
    /// </summary>
    private bool IsDrag()
    {
        if (SingletonUI<UIEquipMain>.Instance == null)
        {
            return false;
        }
        return SingletonUI<UIEquipMain>.Instance.IsDrag;
    }

    /// <summary>
    /// Moves only x and y, so the weapon keeps its own z depth on the canvas.
    /// </summary>
    private void SetWeaponObjPos(Vector3 _pos)
    {
        if (weapon_obj != null)
        {
            weapon_obj.transform.position = new Vector3(_pos.x, _pos.y, weapon_obj.transform.position.z);
        }
    }

    /// <summary>
    /// Snaps the weapon onto the target collider, then replaces whatever used that slot and
    /// registers the weapon there. The slot is found again by raycasting under the snapped
    /// position, and a placement effect is spawned on the target.
    /// </summary>
    private void AddWeapon(GameObject _rayGo)
    {
        Vector3 _target_pos = _rayGo.transform.position;
        weapon_obj.transform.position = new Vector3(_target_pos.x, _target_pos.y, weapon_obj.transform.position.z);
        SetFingerPosition(weapon_obj.transform.position);
        current_plane.ReplaceWeapon(touch_item, WeaponSlot(weapon_obj));
        current_plane.AddWeapon(touch_item, weapon_obj, WeaponSlot(weapon_obj));
        RefreshAreaColliderState();
        if (weapon_obj != null)
        {
            SetWeaponColor(weapon_obj, true);
        }
        InitWeaponEffect(_rayGo.transform);
    }

    /// <summary>
    /// The effect is spawned by resource id under the target at half scale and centred on it.
    /// </summary>
    private void InitWeaponEffect(Transform _parent)
    {
        GameObject _go = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8050004, false);
        _go.transform.SetParent(_parent);
        _go.transform.localScale = Vector3.one * 0.5f;
        _go.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Takes the held weapon off the plane, hides the hint and drops touch_item, then rebuilds the
    /// occupied-slot list; it does nothing when no weapon is held.
    /// </summary>
    private void RemoveWeapon()
    {
        if (weapon_obj == null)
        {
            return;
        }
        current_plane.RemoveWeapon(weapon_obj);
        CancelSelectWeapon();
        RefreshAreaColliderState();
    }

    /// <summary>
    /// Projects the weapon's world position back to screen space and casts in hero mode, so the
    /// result is the slot collider under the weapon, or null.
    /// </summary>
    private GameObject WeaponSlot(GameObject _weapon)
    {
        Vector3 _screen_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.WorldToScreenPoint(_weapon.transform.position);
        GameObject _rayGo = RayCastHit(_screen_world_pos, false, false, true);
        return _rayGo;
    }

    /// <summary>
    /// Rebuilds the list of occupied slot objects from the plane's weapon list. It is called after
    /// every add or remove and on the server result events, so it follows the plane's current
    /// weapons.
    /// </summary>
    private void RefreshAreaColliderState()
    {
        occupy_area_list.Clear();
        List<Lib_PlaneWeaponEquip.STR_WeaponAndSlot> _weapon_list = current_plane.AllWeaponList;
        for (int i = 0; i < _weapon_list.Count; i++)
        {
            Lib_PlaneWeaponEquip.STR_WeaponAndSlot _weapon = _weapon_list[i];
            occupy_area_list.Add(_weapon.slot);
        }
    }

    /// <summary>
    /// The held weapon's own slot is reported free, so moving a weapon within its slot is not
    /// blocked by itself.
    /// </summary>
    private bool IsAreaOccupy(GameObject _go)
    {
        if (_go == current_plane.GetWeaponSlot(weapon_obj))
        {
            return false;
        }
        return occupy_area_list.Contains(_go);
    }

    public void SetColliderActive(bool _active)
    {
        mono.obj_collider.SetActive(_active);
    }

    /// <summary>
    /// Capacity is the hero's slot attribute value, plus one when the object is already equipped,
    /// because it would take its own place back. For example, with 3 slots and 3 equipped, a new
    /// weapon gets false and an equipped one gets true.
    /// </summary>
    private bool HasSlot(GameObject _go)
    {
        GameHero _hero = player.FightHero;
        int _num = _hero.GetAttributeHanger(EHangerAttributeType.slot).value;
        _num += current_plane.IsEquipWeapon(_go) ? 1 : 0;
        if (_hero.EquipList.Count < _num)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the slot attribute has reached its max_value, so no slot upgrade remains.
    /// </summary>
    private bool IsSlotMaxLv()
    {
        CSVHero_hanger _slot_hanger = Global.MyPlayer.FightHero.GetAttributeHanger(EHangerAttributeType.slot);
        return _slot_hanger.value == _slot_hanger.max_value;
    }

    /// <summary>
    /// Moving a weapon that is already equipped never counts as full. Otherwise the plane is full
    /// when its weapon count equals the slot attribute value.
    /// </summary>
    private bool IsFullWeapon()
    {
        if (current_plane.IsEquipWeapon(weapon_obj))
        {
            return false;
        }
        CSVHero_hanger _slot_hanger = Global.MyPlayer.FightHero.GetAttributeHanger(EHangerAttributeType.slot);
        return current_plane.WeaponDic.Count == _slot_hanger.value;
    }

    /// <summary>
    /// A first tap only selects the auto gun: it sets the flag and shows the rotate hint at the
    /// gun. The next press in TouchDown then enters the RotateAutoWeapon state. Repeated taps while
    /// selected do nothing.
    /// </summary>
    private void ClickAutoGun()
    {
        if (is_rotate_auto_gun) { return; }
        is_rotate_auto_gun = true;
        SetFingerActive(true);
        LoadFingerImage(false);
        SetFingerPosition(current_plane.obj_auto_gun.transform.position);
        GuideSetAutoGunParent();
        if (current_guide_type == EGuideOperationType.Select)
        {
            GuideOver();
        }
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.WeaponSelect);
        current_plane.SetAni(false);
    }

    /// <summary>
    /// The selection flag is cleared on entry, so after this rotation ends the gun must be tapped
    /// again before it can be rotated.
    /// </summary>
    private void EnterRotateAutoGun()
    {
        cur_oprate_state = EOperateState.RotateAutoWeapon;
        is_rotate_auto_gun = false;
    }

    private void CancelSelectAutoGun()
    {
        SetFingerActive(false);
    }

    /// <summary>
    /// Uses the same angle mapping as UpdateRotateState, measured from the auto gun's position, and
    /// ends a Rotate guide the same way.
    /// </summary>
    private void UpdateRotateAutoGun()
    {
        if (is_guide_disable_rotate) { return; }
        Vector3 _finger_pos = Singleton<InputManager>.Instance.MousePos;
        Vector3 _finger_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        Vector3 _tar_pos = new Vector3(_finger_world_pos.x, _finger_world_pos.y, current_plane.obj_auto_gun.transform.position.z);
        Vector3 _dir = _tar_pos - current_plane.obj_auto_gun.transform.position;
        float angle = Vector3.Angle(_dir, Vector3.right);
        if (Vector3.Dot(Vector3.up, _dir) < 0)
        {
            angle = 360 - angle;
        }
        RotateWeaponToTargetAngle(current_plane.obj_auto_gun, new Vector3(0, 0, angle), () =>
        {
            if (current_guide_type == EGuideOperationType.Rotate)
            {
                float _angle = current_plane.obj_auto_gun.transform.rotation.eulerAngles.z;
                if (_angle >= guide_rotate_min_angle && _angle <= guide_rotate_max_angle)
                {
                    GuideOver();
                    ExitRotateAutoGunOver();
                    KillValueTweener(current_plane.obj_auto_gun);
                }
            }
        });
        Vector3 _finger_world_pos2 = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        SetFingerPosition(new Vector3(_finger_world_pos2.x, _finger_world_pos2.y, 0));
    }

    /// <summary>
    /// After the guide guards, this returns to Idle and saves the auto gun's angle through the
    /// plane.
    /// </summary>
    private void ExitRotateAutoGunOver()
    {
        if (is_guide_disable_rotate) { return; }
        if (current_guide_type == EGuideOperationType.Rotate) { return; }
        EnterIdleState();
        SetFingerActive(false);
        current_plane.SaveAutoGunData();
        SingletonMono<AudioManager>.Instance.PlaySound(EAudioClip.WeaponInstall);
    }

    /// <summary>
    /// Toggles rotate-all mode and returns the new value. Turning it on shows the mask, clears any
    /// weapon or auto-gun selection and stops the plane animation; in both directions it updates
    /// each weapon's rotate marker and plays the matching sound.
    /// </summary>
    public bool ClickRotateAllWeapon()
    {
        is_rotate_all_weapon = !is_rotate_all_weapon;
        SetAllWeaponRotateActive(is_rotate_all_weapon);
        if (is_rotate_all_weapon)
        {
            mono.lib_mask.SetActive(true);
            CancelSelectAutoGun();
            CancelSelectWeapon();
            current_plane.SetAni(false);
        }
        SingletonMono<AudioManager>.Instance.PlaySound(is_rotate_all_weapon ? EAudioClip.WeaponOpenAssemble : EAudioClip.WeaponCloseAssemble);
        return is_rotate_all_weapon;
    }

    private void EnterRotateAllWeapon()
    {
        cur_oprate_state = EOperateState.RotateAllWeapon;
    }

    /// <summary>
    /// Takes one angle from the plane's centre to the finger and gives it to every weapon and the
    /// auto gun, so all of them turn together.
    /// </summary>
    private void UpdateRotateAllWeapon()
    {
        if (is_guide_disable_rotate) { return; }
        Vector3 _finger_pos = Singleton<InputManager>.Instance.MousePos;
        Vector3 _finger_world_pos = Singleton<UIHandler>.Instance.UICamera_MainFront.ScreenToWorldPoint(_finger_pos);
        Vector3 _tar_pos = new Vector3(_finger_world_pos.x, _finger_world_pos.y, current_plane.transform.position.z);
        Vector3 _dir = _tar_pos - current_plane.transform.position;
        float angle = Vector3.Angle(_dir, Vector3.right);
        if (Vector3.Dot(Vector3.up, _dir) < 0)
        {
            angle = 360 - angle;
        }
        List<Lib_PlaneWeaponEquip.STR_WeaponAndSlot> _all_weapon_list = current_plane.AllWeaponList;
        for (int i = 0; i < _all_weapon_list.Count; i++)
        {
            GameObject _weapon = _all_weapon_list[i].weapon;
            RotateWeaponToTargetAngle(_weapon, new Vector3(0, 0, angle));
        }
        // Only the auto gun's tween checks the guide. It reads localRotation, so the guide range
        // is measured relative to the gun's parent. Once in range, it stops the tweens on all
        // weapons and the gun.
        RotateWeaponToTargetAngle(current_plane.obj_auto_gun, new Vector3(0, 0, angle), () =>
        {
            if (current_guide_type == EGuideOperationType.Rotate)
            {
                float _angle = current_plane.obj_auto_gun.transform.localRotation.eulerAngles.z;
                if (_angle >= guide_rotate_min_angle && _angle <= guide_rotate_max_angle)
                {
                    GuideOver();
                    ExitRotateAllWeaponOver();
                    for (int i = 0; i < _all_weapon_list.Count; i++)
                    {
                        KillValueTweener(_all_weapon_list[i].weapon);
                    }
                    KillValueTweener(current_plane.obj_auto_gun);
                }
            }
        });
    }

    private void SetAllWeaponRotateActive(bool _active)
    {
        List<Lib_PlaneWeaponEquip.STR_WeaponAndSlot> _all_weapon_list = current_plane.AllWeaponList;
        for (int i = 0; i < _all_weapon_list.Count; i++)
        {
            GameObject _weapon = _all_weapon_list[i].weapon;
            current_plane.SetRotateActive(_weapon, _active);
        }
        current_plane.SetRotateActive(current_plane.obj_auto_gun, _active);
    }

    /// <summary>
    /// Hides the mask, saves all weapon angles and returns to Idle. If the mode is still on,
    /// UIWorldMain's ClickRotateAllWeapon is called as well.
    /// </summary>
    private void ExitRotateAllWeaponOver()
    {
        if (is_guide_disable_rotate) { return; }
        if (current_guide_type == EGuideOperationType.Rotate) { return; }
        mono.lib_mask.SetActive(false);
        current_plane.SaveAllWeaponData();
        EnterIdleState();
        if (SingletonUI<UIWorldMain>.Instance != null && is_rotate_all_weapon)
        {
            SingletonUI<UIWorldMain>.Instance.ClickRotateAllWeapon();
        }
    }

    /// <summary>
    /// Kills any running tween on the object first, so successive finger moves never stack tweens.
    /// The change is wrapped into -180..180 so the turn always takes the short way round. For
    /// example, from 350 to a target of 10 gives -340, which becomes +20. The plane's angles are
    /// saved where the turn ends, as a lift may come while it still runs.
    /// </summary>
    private void RotateWeaponToTargetAngle(GameObject _weapon, Vector3 _target_angle, Action _action = null, bool _is_broken = false, float _min_angle = 0, float _max_angle = 360)
    {
        KillValueTweener(_weapon);
        Vector3 _start_angle = _weapon.transform.localRotation.eulerAngles;
        Vector3 _interval = _target_angle - _start_angle;
        if (_interval.z > 180)
        {
            _interval -= new Vector3(0, 0, 360);
        }
        else if (_interval.z < -180)
        {
            _interval += new Vector3(0, 0, 360);
        }
        // Tweens a value from 0 to 1 over 0.15 s. Each step calls the optional action first, then
        // sets the angle; the auto gun goes through the plane's RotateAutoGun instead of its own
        // transform.
        Singleton<TweenManager>.Instance.CreateValueTweener(_weapon.transform, 0, 1, 0.15f, (float x) =>
        {
            if (_action != null)
            {
                _action();
            }
            Vector3 _cur_angle = x * _interval + _start_angle;
            if (_weapon == current_plane.obj_auto_gun)
            {
                current_plane.RotateAutoGun(Quaternion.Euler(_cur_angle));
            }
            else
            {
                _weapon.transform.localRotation = Quaternion.Euler(_cur_angle);
            }
        }).SetOverCallBack(current_plane.SaveAllWeaponData).Open();
    }

    /// <summary>
    /// Stops every ValueTweener on the object; a null object is ignored.
    /// </summary>
    private void KillValueTweener(GameObject _go)
    {
        if (_go == null) { return; }
        ValueTweener[] _tweener_list = _go.GetComponents<ValueTweener>();
        foreach (var _tweener in _tweener_list)
        {
            _tweener.Kill();
        }
    }

    /// <summary>
    /// Asks for confirmation twice before sending the remove-all request; the result arrives later
    /// through RemoveAllWeaponResult.
    /// </summary>
    private void ClickDiscard()
    {
        Singleton<MessageManager>.Instance.AddTwiceConfirm(CSVHelper.GetText(ETextType.Text_Is_Remove_All_Equip), () =>
        {
            Singleton<CClientSendMessage>.Instance.SendRemoveAllWeapon();
        });
    }

    /// <summary>
    /// Whether a weapon was removed or resolved, only the occupied-slot list is rebuilt; the item
    /// argument is not read.
    /// </summary>
    public void RemoveWeaponResult(ItemActor _item_actor)
    {
        RefreshAreaColliderState();
    }

    private void RemoveAllWeaponResult(bool _is_success)
    {
        RefreshAreaColliderState();
    }
    #endregion
    #region 引导接口
    public enum EGuideOperationType
    {
        None,
        Install,    //安装
        Select,     //选中
        Rotate,     //旋转
        InstallAndSelect,   //安装+选中
    }

    #region 属性接口
    /// <summary>
    /// 自动炮的炮
    /// </summary>
    public GameObject AutoGunObj
    {
        get
        {
            return current_plane.obj_auto_gun;
        }
    }
    /// <summary>
    /// 自动炮的父节点
    /// </summary>
    public GameObject AutoGunParentObj
    {
        get
        {
            return null;
        }
    }
    #endregion
    /// <summary>
    /// Returns the plane's slot collider at the given index.
    /// </summary>
    public GameObject GetGuideSlot(int _index)
    {
        return current_plane.area_collider_list[_index];
    }
    private void SelectGuideSlot(int _index)
    {
        current_plane.SelectGuideSlot(_index);
    }
    private void SetGuideAngele(int _min_angle, int _max_angle)
    {
        guide_rotate_min_angle = _min_angle;
        guide_rotate_max_angle = _max_angle;
    }
    public GameObject GetGuideWeapon()
    {
        return weapon_obj;
    }
    /// <summary>
    /// Starts a guide step. TouchDown ignores presses on anything but guide_operate_obj. For
    /// Select, an _arg0 of -1 targets the auto gun and any other value picks a weapon position.
    /// Install types read the equip panel's guide entry _arg0, which needs that panel open, and
    /// highlight slot _arg1. Rotate takes _arg0 and _arg1 as the allowed z-angle range and sets no
    /// target.
    /// </summary>
    public void OpenGuide(EGuideOperationType _type, Action _action = null, int _arg0 = 0, int _arg1 = 0, int _arg2 = 0)
    {
        current_guide_type = _type;
        guide_action = _action;
        current_plane.SetAni(false);
        switch (_type)
        {
            case EGuideOperationType.Select:
                if (_arg0 == -1)
                {
                    guide_operate_obj = AutoGunObj;
                }
                else
                {
                    guide_operate_obj = current_plane.GetWeaponPosGuide(_arg0);
                }
                break;
            case EGuideOperationType.InstallAndSelect:
            case EGuideOperationType.Install:
                guide_operate_obj = SingletonUI<UIEquipMain>.Instance.GetLibEquipTransformGuide(_arg0).gameObject;
                SelectGuideSlot(_arg1);
                break;
            case EGuideOperationType.Rotate:
                SetGuideAngele(_arg0, _arg1);
                guide_operate_obj = null;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores weapon and auto-gun parents and slot visibility only when a guide was active, then
    /// clears the type before calling the end action.
    /// </summary>
    public void GuideOver()
    {
        if (current_guide_type != EGuideOperationType.None)
        {
            GuideResetWeaponParent();
            GuideResetAutoGunParent();
            GuideResetAllWeaponParent();
            current_plane.RefreshSlotActive(true);
        }
        current_guide_type = EGuideOperationType.None;
        if (guide_action != null)
        {
            guide_action();
        }
        // The end action may start a new guide through OpenGuide, which sets a new type and
        // action; in that case the new action is kept instead of cleared.
        if (current_guide_type == EGuideOperationType.None)
        {
            guide_action = null;
        }
    }

    /// <summary>
    /// Resets without checking the current type and drops the end action without calling it; it
    /// also clears the rotate block that GuideOver leaves alone.
    /// </summary>
    public void RefreshJumpGuide()
    {
        GuideResetWeaponParent();
        GuideResetAutoGunParent();
        GuideResetAllWeaponParent();
        current_plane.RefreshSlotActive(true);
        current_guide_type = EGuideOperationType.None;
        guide_action = null;
        is_guide_disable_rotate = false;
    }

    public void SetGuideDisableRotate(bool _active)
    {
        is_guide_disable_rotate = _active;
    }

    public void GuideStopAni()
    {
        current_plane.PlayAni("Stop");
    }

    public void SetGuideWeaponParent(GameObject _obj)
    {
        guide_weapon_parent = _obj;
    }

    /// <summary>
    /// Only acts during a guide and when both a guide parent and a held weapon exist. The finger
    /// hint moves with the weapon and is put last so it draws above it.
    /// </summary>
    private void GuideSetWeaponParent()
    {
        if (current_guide_type == EGuideOperationType.None) { return; }
        if (guide_weapon_parent != null && weapon_obj != null)
        {
            weapon_obj.transform.SetParent(guide_weapon_parent.transform);
            mono.image_finger_motion.transform.SetParent(guide_weapon_parent.transform);
            mono.image_finger_motion.rectTransform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Refreshes the held weapon's entry in the plane's list, if it has one, and puts the hint back
    /// under the weapon parent.
    /// </summary>
    private void GuideResetWeaponParent()
    {
        if (weapon_obj != null)
        {
            Lib_PlaneWeaponEquip.STR_WeaponAndSlot _weapon = current_plane.AllWeaponList.Find((a) =>
            {
                return a.weapon == weapon_obj;
            });
            if (_weapon != null)
            {
                _weapon.Refresh();
            }
            mono.image_finger_motion.transform.SetParent(current_plane.weapon_parent);
        }
    }

    private void GuideSetAutoGunParent()
    {
        if (current_guide_type == EGuideOperationType.None) { return; }
        // Moves the auto gun to its anchor's parent; unlike the reset below, its position is left
        // as it is.
        current_plane.obj_auto_gun.transform.SetParent(current_plane.auto_gun_point.transform.parent);
        mono.image_finger_motion.transform.SetParent(current_plane.weapon_parent);
    }

    private void GuideResetAutoGunParent()
    {
        current_plane.obj_auto_gun.transform.SetParent(current_plane.auto_gun_point.transform.parent);
        current_plane.obj_auto_gun.transform.position = current_plane.auto_gun_point.transform.position;
        mono.image_finger_motion.transform.SetParent(current_plane.weapon_parent);
    }

    private void GuideResetAllWeaponParent()
    {
        // Goes through a copy of the dictionary's keys and refreshes each weapon entry.
        List<ItemActor> _item_list = new List<ItemActor>(current_plane.WeaponDic.Keys);
        for (int i = 0; i < _item_list.Count; i++)
        {
            ItemActor _item = _item_list[i];
            current_plane.WeaponDic[_item].Refresh();
        }
        mono.image_finger_motion.transform.SetParent(current_plane.weapon_parent);
    }

    public GameObject GuideFingerMotion
    {
        get
        {
            return mono.image_finger_motion.gameObject;
        }
    }
    /// <summary>
    /// Handler for the equip-panel open event. It stores the panel state that SetFingerActive
    /// reads, then shows the install tip or hides the text.
    /// </summary>
    private void SetTipsText(bool _open)
    {
        _weapon_panel_open = _open;
        if (!_open)
        {
            mono.text_tips.gameObject.SetActive(false);
        }
        else
        {
            mono.text_tips.text = CSVHelper.GetText(ETextType.Text_DropWeapon_Install);
            mono.text_tips.gameObject.SetActive(true);
        }
    }
    #endregion


    private UIPlaneMono mono;
    private Lib_PlaneWeaponEquip current_plane;
    private Player player;

    private enum EOperateState
    {
        Idle,
        InitWeapon, //生成武器
        Drag,   //拖拽
        Rotate, //旋转
        RotateAllWeapon,    //整体旋转
        RotateAutoWeapon,   //自动炮旋转
    }
    /// <summary>
    /// Current touch state; only TouchDown and TotalTime change it from Idle, and EnterIdleState
    /// brings it back.
    /// </summary>
    private EOperateState cur_oprate_state = EOperateState.Idle;
    /// <summary>
    /// Set when a press lands on a weapon or item, and read by TotalTime to run the hold timers
    /// until the finger lifts.
    /// </summary>
    private bool is_touch;
    private ItemActor touch_item;
    private GameObject weapon_obj;
    /// <summary>
    /// Added to the hint's position in SetFingerPosition and to ray origins when RayCastHit is
    /// asked for an offset.
    /// </summary>
    private Vector3 finger_offset = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// touch_time times a hold toward picking something up; click_time times a press toward a tap.
    /// Both are in seconds and are reset whenever the press moves off its target.
    /// </summary>
    private float touch_time;
    private float click_time;
    private Vector2 touch_down_pos;
    /// <summary>
    /// The equip-list item under the press; only this item can start the swipe in TouchMove.
    /// </summary>
    private GameObject touch_down_obj;

    /// <summary>
    /// is_rotate_auto_gun marks the auto gun as selected and waiting for a press;
    /// is_rotate_all_weapon is the toggle from ClickRotateAllWeapon.
    /// </summary>
    private bool is_rotate_auto_gun;
    private bool is_rotate_all_weapon;
    /// <summary>
    /// Slot objects that currently hold a weapon, rebuilt by RefreshAreaColliderState.
    /// </summary>
    private List<GameObject> occupy_area_list = new List<GameObject>();

    public EGuideOperationType current_guide_type = EGuideOperationType.None; //引导操作类型
    private GameObject guide_operate_obj;   //引导指定的操作物体
    private int guide_rotate_min_angle;   //引导指定旋转角度
    private int guide_rotate_max_angle;   //引导指定旋转角度
    private Action guide_action; //引导结束动作
    private bool is_guide_disable_rotate;   //引导时禁止旋转
    private GameObject guide_weapon_parent;

    /// <summary>
    /// True while the equip main panel is open, as reported through SetTipsText.
    /// </summary>
    private bool _weapon_panel_open;
}
