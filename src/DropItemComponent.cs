/*
 * Moves a battle pickup and gives its reward to the player's actor on contact. OpenControl must be
 * called first; until then Update does nothing. Each frame, Update removes the item once it passes
 * the left or bottom camera edge, and drifts it left if there is no live player. Within
 * Distance_Trigger it is collected; otherwise it either homes in on the player once guiding
 * switches on or drifts by move_type. TriggerOfPlayer applies the effect for the item's type, and
 * Destory ends the item.
 */
using UnityEngine;
/// <summary>
/// 战斗中掉落物品
/// </summary>
public class DropItemComponent : MonoBehaviour
{

    /// <summary>
    /// 开始受磁力影响的距离
    /// </summary>
    const float Distance_Guide = 2.5f;
    /// <summary>
    /// 距离
    /// </summary>
    const float Distance_Trigger = 1f;
    /// <summary>
    /// 追踪速度增量
    /// </summary>
    const float Add_Speed = 10f;
    /// <summary>
    /// 开始速度
    /// </summary>
    const float Start_Speed = 7f;

    /// <summary>
    /// Cached in Start from the current battle. It stays null when there is no battle or self
    /// actor, and then Update only drifts the item left.
    /// </summary>
    BaseActor player;
    /// <summary>
    /// 掉落速度
    /// </summary>
    float drop_speed = 1f;
    /// <summary>
    /// 是否为导航
    /// </summary>
    bool is_guide = false;
    /// <summary>
    /// 是否可以自动导航
    /// </summary>
    bool is_canAutoGuide = false;
    /// <summary>
    /// 是否开始
    /// </summary>
    bool is_start = false;
    /// <summary>
    /// 当前速度
    /// </summary>
    float cur_speed;
    /// <summary>
    /// 移动类型
    /// </summary>
    public EMoveType move_type = EMoveType.Horizontal;
    /// <summary>
    /// 横向移动速度
    /// </summary>
    public float horizontal_speed = 3f;
    /// <summary>
    /// 是否被强化的磁铁影响
    /// </summary>
    public bool is_effectByMangnt = true;

    /// <summary>
    /// Selects the branch in TriggerOfPlayer and the pickup sound: gem plays one clip, and every
    /// other type plays the other.
    /// </summary>
    public EDropItemType type;
    /// <summary>
    /// Score added when a gem item is collected.
    /// </summary>
    public int item_value;
    /// <summary>
    /// Buff length in milliseconds; TriggerOfPlayer divides it by 1000, so 5000 gives a 5 second
    /// buff.
    /// </summary>
    public float buffer_time;
    /// <summary>
    /// Health percent for hp items and the buff argument for fire items.
    /// </summary>
    public int arge1;
    public int arge2;
    public int arge3;
    public int arge4;

    void Start()
    {
        BaseBattle _battle = Global.CurBattle;
        if (_battle == null)
        {
            return;
        }
        player = _battle.SelfActor;
        if (player == null)
        {
            return;
        }
    }

    void Update()
    {
        if (!is_start)
        {
            return;
        }
        if (is_guide)
        {
            // While guiding, the removal margin is Add_Speed (10 units) past the left or bottom
            // edge, so a homing item briefly outside the view is kept. The right and top edges are
            // never checked.
            if ((transform.position.x < Global.Camera_Left_Down.x - Add_Speed) || (transform.position.y < Global.Camera_Left_Down.y - Add_Speed))
            {
                Destory();
                return;
            }
        }
        else
        {
            // Unguided items use the tighter Distance_Trigger margin of 1 unit.
            if ((transform.position.x < Global.Camera_Left_Down.x - Distance_Trigger) || (transform.position.y < Global.Camera_Left_Down.y - Distance_Trigger))
            {
                Destory();
                return;
            }
        }
        // Falls back to a fixed leftward drift of 3 units per second, ignoring horizontal_speed
        // and move_type.
        if ((player == null) || (player.TransformAgent == null) || !player.TransformAgent.gameObject.activeSelf)
        {
            //如果没有玩家，或者玩家死亡,或不存在，那么就横向移动
            transform.Translate(3 * Vector3.left * Time.deltaTime);
            return;
        }
        // Vector2.Distance drops the z coordinate, so a depth difference never prevents a pickup.
        float _distance = Vector2.Distance(player.TransformAgent.position, transform.position);
        if (_distance < Distance_Trigger)
        {
            TriggerOfPlayer();
            return;
        }
        if (!is_guide)
        {
            // Guiding starts when the item accepts the permanent magnet and that status is on, or
            // when auto guide was allowed and the player is within 2.5 units. Nothing in this
            // class sets it back to false except OpenControl.
            if ((is_effectByMangnt && Global.MyPlayer.ForeverMagnetStatus) || (is_canAutoGuide && _distance < Distance_Guide))
            {
                is_guide = true;
            }


        }

        if (is_guide)
        {
            //进行导航移动
            cur_speed = Mathf.Clamp(cur_speed + Time.deltaTime * Add_Speed, Start_Speed, Add_Speed);

            // Clamping the step to the remaining distance stops the item overshooting the player;
            // at 60 fps and speed 7 the step is about 0.12 units.
            float _moveDistance = Mathf.Clamp(cur_speed * Time.deltaTime, 0, _distance);
            Vector3 _guideDir = (player.TransformAgent.position - transform.position).normalized;
            Vector3 _moveToPosition = transform.position + _guideDir * _moveDistance;
            transform.position = _moveToPosition;
        }
        else
        {
            switch (move_type)
            {
                case EMoveType.vertical:
                    transform.Translate(drop_speed * Vector3.down * Time.deltaTime);
                    break;
                case EMoveType.Horizontal:
                    transform.Translate(horizontal_speed * Vector3.left * Time.deltaTime);
                    break;
            }
        }
    }
    /// <summary>
    /// 移动类型
    /// </summary>
    public enum EMoveType
    {
        /// <summary>
        /// None matches no case in Update's switch, so an unguided item with this type stays still.
        /// </summary>
        None = 0,
        /// <summary>
        /// 横向移动
        /// </summary>
        Horizontal = 1,
        /// <summary>
        /// 竖向移动
        /// </summary>
        vertical = 2,
    }
    /// <summary>
    /// 开启交互
    /// </summary>
    /// <param name="_is_canGuide"></param>
    /// <param name="_is_startGuide"></param>
    public void OpenControl(bool _is_canGuide, bool _is_startGuide = false)
    {
        // Resets the speed to Start_Speed. Passing _is_startGuide makes the item home in at once,
        // whatever the distance.
        is_start = true;
        cur_speed = Start_Speed;
        is_canAutoGuide = _is_canGuide;
        is_guide = _is_startGuide;
        // Drop speed is the camera height divided by 5, so a vertical item crosses the view in 5
        // seconds; a height of 10 gives 2 units per second.
        drop_speed = (Global.Camera_Right_Up.y - Global.Camera_Left_Down.y) / 5;
    }

    /// <summary>
    /// 对玩家拾取
    /// </summary>
    private void TriggerOfPlayer()
    {
        // When the battle is gone or over, the item is removed with no reward, sound or
        // notification.
        if ((Global.CurBattle == null) || Global.CurBattle.IsOver)
        {
            Destory();
            return;
        }
        // Converts the item's world position into the front UI camera's space, so the score and
        // box effects appear where the item was.
        Vector3 _addPos = GameTool.CameraOnePosToCameraTwoPos(Global.MainCamera, Singleton<UIHandler>.Instance.UICamera_MainFront, transform.position);
        switch (type)
        {
            case EDropItemType.gem:
                Global.CurBattle.AddScore(item_value);
                GameTool.MakeAddScoreEffect(_addPos, item_value);
                break;
            case EDropItemType.itemBox:
                Global.CurBattle.AddItemBox(1);
                // The spawned effect is parented to the battle UI's effect transform and placed at
                // the converted position.
                GameObject _effect = Singleton<ResourceManager>.Instance.LoadAssetAndInstantiate(8000006, true);
                Transform _tr = _effect.transform;
                _tr.SetParent(SingletonUI<UIBattle>.Instance.Mono.transform_effect);
                _tr.localScale = Vector3.one;
                _tr.position = _addPos;

                Global.CurBattle.ChangeLiveItemCount(-1);
                break;
            case EDropItemType.hp:
                // Passes arge1 as a fraction, e.g. 30 becomes 0.3. The following VisualConfig call
                // uses its default id 0, which removes any hurt smoke on the player.
                player.FillHp(((float)arge1) / 100);
                if (player.Controller != null)
                {
                    VisualConfig _vh = player.Controller.GetComponent<VisualConfig>();
                    if (_vh != null)
                    {
                        _vh.CreateHurtSmokeEffect();
                    }
                }
                GameTool.MakeGetDropItemEffect(type, Global.CurBattle.SelfActor.Controller.transform.position, true);
                break;
            // Casts player to BattleActor to add projectiles for buffer_time/1000 seconds, with
            // arge1 as the buff argument.
            case EDropItemType.fire:
                ((BattleActor)player).TakeBuff(EBuffType.AddProjectiles, buffer_time / 1000, arge1);
                GameTool.MakeGetDropItemEffect(type, Global.CurBattle.SelfActor.Controller.transform.position, true, buffer_time / 1000f);
                break;
            case EDropItemType.invincible:
                ((BattleActor)player).TakeBuff(EBuffType.Invincible, buffer_time / 1000, 0);
                break;
            // Clears all traps and monsters; its effect uses the item's world position rather than
            // the UI position.
            case EDropItemType.nuclear_warhead:
                Global.CurBattle.KillAllTrap();
                Global.CurBattle.KillAllMonster();
                GameTool.MakeGetDropItemEffect(type, transform.position, false);
                break;
        }
        // Sound and the player info refresh run for every type, including types that no case
        // handles.
        SingletonMono<AudioManager>.Instance.PlaySound(type ==  EDropItemType.gem ? EAudioClip.Sfx_Wupin_Jinbi : EAudioClip.Sfx_Wupin_Yaoshui, 1);
        Singleton<BattleEventManager>.Instance.NotifyRefreshBattlePlayerInfo();
        Destory();
    }
    private void Destory()
    {
        // Clearing is_start first stops Update from acting again. The GameObject goes back through
        // ResourceManager, and the component itself is destroyed as well.
        is_start = false;
        Singleton<ResourceManager>.Instance.DestroyObject(gameObject);
        Destroy(this);
    }
}
