/*
 * Static checks that tell whether a monster, bullet, trap or collider has left the area around the
 * camera rectangle given by Global.Camera_Left_Down and Global.Camera_Right_Up. The rules differ
 * by kind. Monsters and traps get a margin of half their body plus 5 units, and bullets use a box
 * chosen by the current game state. Colliders use the bare camera rectangle. The monster check
 * also marks an actor as entered into battle the first time it is inside its range.
 */
using UnityEngine;
namespace Shoot
{
    /// <summary>
    /// 弹幕物体的工具
    /// </summary>
    public class ShootTool
    {
        /// <summary>
        /// 物体是否超过了屏幕
        /// 只判断怪物
        /// </summary>
        /// <param name="_actor"></param>
        /// <returns></returns>
        public static bool OutOfBoundScreen(BattleActor _actor)
        {
            // Heroes, null actors, actors without a transform and any actor tagged Boss are never
            // reported as out.
            if (((_actor as BattleHero) != null)|| (_actor == null) || (_actor.TransformAgent == null) || _actor.TransformAgent.CompareTag("Boss"))
            {
                return false;
            }
            Vector3 _position = _actor.TransformAgent.position;
            // Actors that are not BattleMonster keep a zero body size and get only the 5 unit
            // margin.
            Vector2 _body_size = Vector2.zero;

            BattleMonster _monster = (_actor as BattleMonster);
            if (_monster != null)
            {
                _body_size.x = _monster.BodyColliderArea.width;
                _body_size.y = _monster.BodyColliderArea.height;
            }
            Rect _range = new Rect(0, 0, 0, 0);
            // Example: a left camera edge at -9 with a body width of 4 gives xMin = -9 - 2 - 5 =
            // -16.
            _range.xMin = Global.Camera_Left_Down.x - (_body_size.x / 2f) - 5f;
            _range.yMin = Global.Camera_Left_Down.y - (_body_size.y / 2f) - 5f;
            _range.xMax = Global.Camera_Right_Up.x + (_body_size.x / 2f) + 5f;
            _range.yMax = Global.Camera_Right_Up.y + (_body_size.y / 2f) + 5f;
            // An actor that has not entered battle is never reported as out, so monsters spawned
            // beyond the screen survive until they first come inside the range. The call that
            // marks them still returns false.
            if (_actor.IsEnterBattle)
            {
                //判断是否超出区域
                if ((_position.x <= _range.xMin) || (_position.x >= _range.xMax))
                {
                    return true;
                }
                if ((_position.y <= _range.yMin) || (_position.y >= _range.yMax))
                {
                    return true;
                }
            }
            else
            {
                //如果在范围内则进入战斗
                if ((_position.x > _range.xMin) && (_position.x < _range.xMax) && (_position.y > _range.yMin) && (_position.y < _range.yMax))
                {
                    _actor.SetEnterBattleStatus(true);
                }
            }
            return false;
        }
        /// <summary>
        /// 判断子弹是否出范围
        /// </summary>
        /// <param name="_bullet"></param>
        /// <returns></returns>
        public static bool OutOfBoundScreen(Bullet _bullet)
        {
            if (_bullet.TransformAgent == null)
            {
                return false;
            }
            Vector3 _position = _bullet.TransformAgent.position;
            Rect _range = new Rect(0, 0, 0, 0);
            // STATE_NONE never reports a bullet as out. Any state not listed leaves the range at
            // zero size on the origin, so the checks below report every position as out.
            switch (Singleton<LorbeVik.StateManager>.Instance.GetStateType())
            {
                case LorbeVik.StateManager.StateDefine.STATE_NONE: return false;
                case LorbeVik.StateManager.StateDefine.STATE_WORLD:
                    Vector3 _camera_position = Singleton<FlyEmitterPreviewManager>.Instance.RenderCamera.transform.position;
                    // In the world state, the box is a fixed 16 by 8 units centred on the preview
                    // render camera.
                    _range.xMin = _camera_position.x - 8;
                    _range.yMin = _camera_position.y - 4;
                    _range.xMax = _camera_position.x + 8;
                    _range.yMax = _camera_position.y + 4;
                    break;
                case LorbeVik.StateManager.StateDefine.STATE_BATTLE:
                    // In battle, the camera rectangle is widened by 3 units on each side, with no
                    // body size.
                    _range.xMin = Global.Camera_Left_Down.x - 3;
                    _range.yMin = Global.Camera_Left_Down.y - 3;
                    _range.xMax = Global.Camera_Right_Up.x + 3;
                    _range.yMax = Global.Camera_Right_Up.y + 3;
                    break;
            }
            //判断是否超出区域
            if ((_position.x <= _range.xMin) || (_position.x >= _range.xMax))
            {
                return true;
            }
            if ((_position.y <= _range.yMin) || (_position.y >= _range.yMax))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否超出范围
        /// </summary>
        /// <param name="_trap"></param>
        /// <returns></returns>
        public static bool OutOfBoundScreen(BaseTrap _trap)
        {
            if (_trap == null)
            {
                return false;
            }
            // Outside any game state, traps are never reported as out.
            if (Singleton<LorbeVik.StateManager>.Instance.GetStateType() == LorbeVik.StateManager.StateDefine.STATE_NONE)
            {
                return false;
            }
            Vector3 _position = _trap.transform.position;
            Vector2 _body_size = Vector2.zero;
            _body_size.x = _trap.BodyArea.width;
            _body_size.y = _trap.BodyArea.height;
            Rect _range = new Rect(0, 0, 0, 0);
            _range.xMin = Global.Camera_Left_Down.x - (_body_size.x / 2f) - 5f;
            _range.yMin = Global.Camera_Left_Down.y - (_body_size.y / 2f) - 5f;
            _range.xMax = Global.Camera_Right_Up.x + (_body_size.x / 2f) + 5f;
            _range.yMax = Global.Camera_Right_Up.y + (_body_size.y / 2f) + 5f;

            //判断是否超出区域
            if ((_position.x <= _range.xMin))
            {
                return true;
            }
            return false;
        }
    
        public static bool OutOfBoundScreen(Collider2D _collider)
        {
            Vector2 _center = (Vector2)_collider.bounds.center;
            Vector2 _size = (Vector2)_collider.bounds.size;
            //判断整体是否在地图范围内
            Rect _rect_self = new Rect();
            // Rect is built from a corner, so the corner is the bounds centre minus half the size.
            _rect_self.x = _center.x - (_size.x / 2f);
            _rect_self.y = _center.y - (_size.y / 2f);
            _rect_self.width = _size.x;
            _rect_self.height = _size.y;
            Rect _rect_camera = new Rect();
            _rect_camera.xMin = Global.Camera_Left_Down.x;
            _rect_camera.yMin = Global.Camera_Left_Down.y;
            _rect_camera.xMax = Global.Camera_Right_Up.x;
            _rect_camera.yMax = Global.Camera_Right_Up.y;
            // Returns true only when Utility.IsTwoAreaIntersect reports no overlap between the
            // collider's bounds and the camera rectangle, with no margin.
            return !Utility.IsTwoAreaIntersect(_rect_self, _rect_camera);
        }

    }
}
