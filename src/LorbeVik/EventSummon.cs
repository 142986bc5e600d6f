/*
 * Animation event that summons amount copies of monster_id, spread evenly from the event's Time up
 * to EndTime. ExeEvent sets up the countdown, and each UpdataEvent call spawns at most one monster
 * once the next spawn time is reached. It returns true when none are left or the owner is dead.
 * GetAssetsIDList gathers the monster's prefab, AI and animation asset ids so they can be listed
 * ahead of the summon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// ani 召唤事件
    /// </summary>
    public class EventSummon : BaseEvent
    {
        public int monster_id;
        public bool is_local_pos;
        public Vector3 value_pos;

        /// <summary>
        /// Hundredths of a second; Load overwrites both defaults.
        /// </summary>
        public int end_time = 100;
        public int amount = 1;

        private int wait_spawn_count = 0;
        private float spawn_space_time;
        private float next_spawn_time;

        public EventSummon()
            : base()
        {
            type = EAniEventType.Summon;
        }
        /// <summary>
        /// 最后一次召唤时间点(秒)
        /// </summary>
        public float EndTime
        {
            get
            {
                // end_time 100 gives 1.0 s; 250 gives 2.5 s.
                return end_time * 0.01f;
            }
        }

        public override void ExeEvent()
        {
            if (self.IsDie) return;
            // If EndTime is not after Time, or amount is zero or less, nothing is spawned and
            // UpdataEvent finishes at once.
            if (EndTime <= Time || amount <= 0)
            {
                wait_spawn_count = 0;
            }
            else
            {
                wait_spawn_count = amount;
                // With Time 0.2, EndTime 1.0 and amount 4, the gap is 0.2, so spawns come at 0.2,
                // 0.4, 0.6 and 0.8, and the last one falls before EndTime.
                spawn_space_time = (EndTime - Time) / amount;
                next_spawn_time = Time;
            }
            isTrigger = true;
        }

        public override bool UpdataEvent(float _time)
        {
            if (self.IsDie) return true;
            // Only one spawn per call, so if two are due at once, the second waits for the next
            // update.
            if (wait_spawn_count > 0 && next_spawn_time <= _time)
            {
                Vector3 _pos = is_local_pos ? self.TransformAgent.TransformPoint(value_pos) : value_pos;
                // z is moved 0.3 lower than the target point.
                _pos.z = _pos.z - 0.3f;
                // With no battle running, only a warning is logged, but the count still goes down,
                // so the event still ends.
                if (Global.CurBattle == null)
                {
                    Debug.LogWarning("召唤:" + monster_id);
                }
                else
                {
                    Global.CurBattle.BattleMonsterManager.SummonMonster(monster_id, _pos, Quaternion.identity, Vector3.one);
                }

                wait_spawn_count--;
                next_spawn_time = next_spawn_time + spawn_space_time;
            }
            return wait_spawn_count <= 0;
        }
        public override List<int> GetAssetsIDList()
        {
            List<int> _list = base.GetAssetsIDList();
            // Each lookup that fails returns the ids gathered so far.
            CSVMonster ins_monster = CSVMonster.GetMonster(monster_id, 0);
            if (ins_monster == null)
            {
                Debug.LogWarning("怪物ID不存在：" + monster_id);
                return _list;
            }
            _list.ListAddItem(ins_monster.prefab_id);
            int ai = ins_monster.ai;
            DataAI ins_ai = Singleton<AIManager>.Instance.GetDataAI(ai);
            if (ins_ai == null)
            {
                Debug.LogWarning("AI不存在：" + ai);
                return _list;
            }
            _list.ListAddList(ins_ai.GetAssetsIDList());

            //add animator id list
            ActorAniData aniData = Singleton<ActorAniManager>.Instance.GetAniData(ins_monster.prefab_id);
            if (null == aniData)
                return _list;
            _list.ListAddList(aniData.GetAssetsIDList());

            return _list;
        }

        protected override void Load(XMLNode _node)
        {
            base.Load(_node);
            // Every attribute is required; int.Parse and bool.Parse throw if one is missing or
            // malformed.
            end_time = int.Parse(_node.Attribute("end_time"));
            amount = int.Parse(_node.Attribute("amount"));
            monster_id = int.Parse(_node.Attribute("monster_id"));
            is_local_pos = bool.Parse(_node.Attribute("is_local_pos"));
            value_pos = Utility.ParseVector3(_node.Attribute("value_pos"));
        }
        public override string ToString()
        {
            return "Summon";
        }

    }


}
