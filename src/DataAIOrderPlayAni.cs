/*
 * Plays a named animation group on the acting character as an AI order, one clip at a time.
 * NotifyStartAI checks the optional monster-part requirement and then fills a queue with the
 * group's clips from the actor's animation data. Each NotifyUpdateAI call then starts the front
 * clip, waits until the animator has entered it, and dequeues it once it ends or the animator
 * leaves it. When the queue runs dry, the clips of cur_state's TransformState are loaded in. The
 * order reports completion only on an update that finds the queue empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LorbeVik;
public class DataAIOrderPlayAni : DataAIOrder {

    // 动作名称
    public string ani;
    /// <summary>
    /// When true and the actor is a monster, the order starts only if that monster includes part
    /// part_id.
    /// </summary>
    public bool is_need_part;
    public int part_id;

    /// <summary>
    /// Holds the clips still to play. The front entry is the clip currently playing, and it is
    /// removed only after that clip has finished.
    /// </summary>
    private Queue<ActorAniStateData.ClipInfo> clip_list;
    private string cur_playClip;
    /// <summary>
    /// 是否正在播放
    /// </summary>
    bool is_play;
    /// <summary>
    /// 是否过渡
    /// </summary>
    bool is_trans;
    /// <summary>
    /// Counts the clips started since the last InitEventClips. It is handed to the callback
    /// behaviours before it is incremented, so the first clip is index 0.
    /// </summary>
    int index;

    // 保存当前角色的状态数据（为了支持变身：变身会改变动作前缀）
    private LorbeVik.ActorAniStateData cur_state;

    /// <summary>
    /// Missing is_need_part and part_id attributes default to false and 0. A parse failure returns
    /// false before base.Load runs.
    /// </summary>
    public override bool Load(XMLNode node) {
        try {
            ani = Utility.Attribute(node, "ani");
			is_need_part = bool.Parse (Utility.Attribute(node, "is_need_part","false"));
			part_id = int.Parse (Utility.Attribute(node, "part_id","0"));
        } catch (System.Exception e) {
            Debug.LogError(e.Message);
            return false;
        }
        base.Load(node);
        return true;
    }

    public override void Clone(DataAIOrder data) {
        base.Clone(data);

        DataAIOrderPlayAni order = data as DataAIOrderPlayAni;
        ani = order.ani;
		is_need_part = order.is_need_part;
		part_id = order.part_id;
    }

    public override string ToString() {
        StringBuilder sb = new StringBuilder();
        sb.Append("<AI");
        sb.Append(" type=" + type);
        sb.Append(" ani=" + ani);
        sb.Append(" is_need_part=" + is_need_part);
        sb.Append(" part_id=" + part_id);
        sb.AppendLine(">");
        return sb.ToString();
    }

    /// <summary>
    /// Returns Error when either actor is null, and NoSatisfy when a part is required but the
    /// monster lacks it.
    /// </summary>
    public override AIStartResult NotifyStartAI(ExeAIOrder exe_ai_order ,BattleActor self, BattleActor target) {
        if (self == null || target == null) {
            return AIStartResult.Error;
        }

		if (is_need_part && self.ActorType == EActorType.Monster) {
			BattleMonster bm = self as BattleMonster;
			if(bm.IsIncludePart(part_id) == false)
	        {
				return AIStartResult.NoSatisfy;
			}
		}
		
		// A fresh queue drops any clips left from an earlier run. If no animation data or no
		// matching state is found, the queue stays empty and the first update finishes the order.
		clip_list = new Queue<ActorAniStateData.ClipInfo>();
		InitEventClips( self.GetPrefabID(),ani);
        is_play=false;

        return AIStartResult.Success;
    }

    public override bool NotifyUpdateAI(ExeAIOrder _ai_order, BattleActor _self, BattleActor _target, int _deltaTime) {
        if (clip_list.Count==0) {
            return true;
        }

        if (!is_play) {
            ActorAniStateData.ClipInfo clip=clip_list.Peek();
            cur_playClip = clip.clip_name;

            // Each ActorCallBack behaviour on the animator receives the group name, prefab, clip
            // index and both actors before the clip is played.
            var behaviours = _self.Controller.Ani.GetBehaviours<LorbeVik.ActorCallBack>();
            for (int i = 0; i < behaviours.Length; i++) {
                behaviours[i].InitParams(ani,_self.GetPrefabID(),index, _self , _target);
            }
            _self.Controller.Ani.speed = clip.speed;
            // Layer 0 with normalized time 0 restarts the clip from its beginning, even if it is
            // already playing.
            _self.Controller.Ani.Play(cur_playClip, 0,0);
            index++;
            is_play = true;
            is_trans = false;
        } else {
            AnimatorStateInfo state_info = _self.Controller.Ani.GetCurrentAnimatorStateInfo(0);
            // is_trans is set only once the animator reports this clip's state below normalized
            // time 1. Until then, the previous state's info could otherwise be mistaken for the
            // end of this clip.
            if (!is_trans) {//等待进入动作状态
                if (state_info.IsName(cur_playClip)) {
                    if (state_info.normalizedTime < 1) {
                        is_trans = true;
                    }
                }
            } else {
                //结束
                if (state_info.normalizedTime >= 1 || (!state_info.IsName(cur_playClip))) {
                    // The clip counts as finished when it reaches normalized time 1 or when the
                    // animator has moved to another state.
                    clip_list.Dequeue();
                    _self.Controller.Ani.StopRecording();
                    is_play = false;

                    // If TransformState exists, the queue is refilled and playback continues.
                    // Otherwise it stays empty and the next update returns true.
                    if (clip_list.Count==0) {//攻击动作播放完成，直接转入1s动作
                        InitEventClips(_self.GetPrefabID(), cur_state.TransformState);
                    }
                }
            }
        }

        return false;
    }

    //读取动作组中动作的数据
	void InitEventClips(int _prefab_id , string _state_name){
		// If no animation data exists for the prefab, the queue and index are left untouched.
		var ani_data=Singleton<ActorAniManager>.Instance.GetAniData (_prefab_id);
		if (ani_data == null) {
			return;
		}

        //使用动作名称
		if (ani_data.IsContainsAniState(_state_name)) {
            // The queue is cleared and index reset only when the state is found, so an unknown
            // name keeps whatever clips are already queued.
            clip_list.Clear();
            cur_state = ani_data.GetAniState(_state_name);
            var clips = cur_state.GetClipList();
            for (int i = 0; i < clips.Count; i++) {
                clip_list.Enqueue(clips[i]);
            }
			index = 0;
		}
	}
}
