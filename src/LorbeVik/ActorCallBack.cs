using System.Collections.Generic;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Runs the events of the clip an AI PlayAni order is about to play: InitParams names the state
    /// and clip (by its place in the state); while that clip plays, each event starts when the clip
    /// reaches its time and is then updated with the clip's time (seconds) until it is done.
    /// </summary>
    public class ActorCallBack : StateMachineBehaviour
    {
        private string clip_name;
        private List<BaseEvent> event_list = new List<BaseEvent>();
        private List<BaseEvent> running_list = new List<BaseEvent>();

        public void InitParams(string _state_name, int _prefab_id, int _clip_index, BattleActor _self, BattleActor _target)
        {
            clip_name = null;
            // New lists rather than cleared ones, so copies of this behaviour never share them.
            event_list = new List<BaseEvent>();
            running_list = new List<BaseEvent>();

            ActorAniData _ani_data = Singleton<ActorAniManager>.Instance.GetAniData(_prefab_id);
            ActorAniStateData _state = (_ani_data == null) ? null : _ani_data.GetAniState(_state_name);
            if (_state == null || _clip_index < 0 || _clip_index >= _state.GetClipList().Count)
            {
                return;
            }
            ActorAniStateData.ClipInfo _clip = _state.GetClipList()[_clip_index];
            clip_name = _clip.clip_name;
            for (int i = 0; i < _clip.event_list.Count; i++)
            {
                event_list.Add(_clip.event_list[i].Clone(_self));
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (clip_name == null || !stateInfo.IsName(clip_name))
            {
                return;
            }
            float _time = stateInfo.normalizedTime * stateInfo.length;
            for (int i = event_list.Count - 1; i >= 0; i--)
            {
                BaseEvent _event = event_list[i];
                if (_event.Time <= _time)
                {
                    _event.ExeEvent();
                    event_list.RemoveAt(i);
                    if (_event.isTrigger)
                    {
                        running_list.Add(_event);
                    }
                }
            }
            for (int i = running_list.Count - 1; i >= 0; i--)
            {
                if (running_list[i].UpdataEvent(_time))
                {
                    running_list.RemoveAt(i);
                }
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (clip_name != null && stateInfo.IsName(clip_name))
            {
                // The clip is over: its events end with it.
                clip_name = null;
                event_list.Clear();
                running_list.Clear();
            }
        }
    }
}
