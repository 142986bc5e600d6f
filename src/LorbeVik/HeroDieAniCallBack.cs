/*
 * Animator state behaviour for the hero's death state. On entry it stretches the state to last
 * durtion seconds, records the root object, and notes the effect root and equipment to hide.
 * During the state it moves the root in x and y by the state's progress. On exit it hides the
 * mesh, effects and equipment while ExplodeBeMixed plays, and once that finishes it shows them
 * again and deactivates the root.
 */
using System.Collections.Generic;
using UnityEngine;


namespace LorbeVik
{
	/// <summary>
	/// 主角死亡动画回调
	/// </summary>
    public class HeroDieAniCallBack : StateMachineBehaviour
    {
        /// <summary>
        /// Seconds the death state should take, whatever its clip length.
        /// </summary>
        public float durtion = 1;

        private float target_x, target_y;
        private Vector3 start_pos;
        private Transform tr;
        private Transform tr_effect_root;

        private List<GameObject> equip_obj_list;

        public HeroDieAniCallBack()
            : base()
        {

        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            tr = animator.transform.root;
            start_pos = tr.position;
            // Outside a battle the body drifts one unit right and two down; in a battle the
            // targets equal the start, so it stays in place.
            if (Global.CurBattle == null)
            {
                target_x = start_pos.x + 1;
                target_y = start_pos.y - 2f;
                tr_effect_root = null;
                equip_obj_list = new List<GameObject>();
            }
            else
            {
                BattleHero _soldier = Global.CurBattle.SelfActor;
                Rect limit_area = ((BattleActorCtrl)_soldier.Controller).RectLimitArea;
                target_x = start_pos.x;
                float map_z = Global.CurBattle.Scene.MapController.space_bottom_moveArea / 100f;
                target_y = start_pos.y;

                VisualConfig setting = ((BattleActorCtrl)_soldier.Controller).visual_config;
                tr_effect_root = setting.tr_effect_root;
                equip_obj_list = new List<GameObject>();
                // The auto gun is listed together with every equip whose object still exists, so
                // all are hidden and restored together.
                equip_obj_list.Add(_soldier.GoAutoGun);
                for (int i = 0; i < _soldier.EquipList.Count; i++)
                {
                    ItemActor soldier_equip = _soldier.EquipList[i];
                    if (soldier_equip == null || soldier_equip.gameObject == null)
                        continue;
                    equip_obj_list.Add(soldier_equip.gameObject);
                }
            }

            // The speed scales the state to durtion seconds: a 2 s state with durtion 1 plays at
            // speed 2.
            animator.speed = stateInfo.length / durtion;
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Clamped so looping or overshooting time past 1 does not carry the body past its
            // target; z is left unchanged.
            float ratio = Mathf.Clamp01(stateInfo.normalizedTime);
            Vector3 pos = tr.position;
            pos.x = start_pos.x + (target_x - start_pos.x) * ratio;
            pos.y = start_pos.y + (target_y - start_pos.y) * ratio;
            tr.position = pos;
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            ExplodeBeMixed be_mixed = tr.GetComponent<ExplodeBeMixed>();
            MeshRenderer render = animator.transform.GetComponent<MeshRenderer>();
            // Without the melt component or a mesh renderer, the root is simply deactivated.
            if (be_mixed == null || render == null)
            {
                tr.gameObject.SetActive(false);
                return;
            }

            render.enabled = false;
            if (tr_effect_root != null)
            {
                tr_effect_root.gameObject.SetActive(false);
            }
            foreach(GameObject go_equip in equip_obj_list)
            {
                go_equip.SetActive(false);
            }

            //融化结束
            be_mixed.SetOverCallBack(new System.Action(
                delegate()
                {
                    // Everything hidden is turned back on before the root is deactivated, so the
                    // object looks whole if it is activated again later.
                    render.enabled = true;
                    if (tr_effect_root != null)
                    {
                        tr_effect_root.gameObject.SetActive(true);
                    }
                    foreach (GameObject go_equip in equip_obj_list)
                    {
                        go_equip.SetActive(true);
                    }
                    tr.gameObject.SetActive(false);
                }));
        }
    }

}
