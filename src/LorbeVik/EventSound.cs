/*
 * Animation event that, when it fires, plays the sound with sound_id through AudioManager unless
 * its owner is dead. It also reports that id in its asset list and reads it from the "sound_id"
 * XML attribute.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// ani 声音事件
    /// </summary>
    public class EventSound : BaseEvent
    {
        public int sound_id;

        public EventSound()
            : base()
        {
            type = EAniEventType.Sound;
        }

        public override void ExeEvent()
        {
            if (self.IsDie)
                return;
            SingletonMono<AudioManager>.Instance.PlaySound(sound_id);
            isTrigger = true;
        }
        /// <summary>
        /// The event has nothing to do after it fires, so it reports itself finished on the first
        /// update.
        /// </summary>
        public override bool UpdataEvent(float _time)
        {
            return true;
        }

        public override List<int> GetAssetsIDList()
        {
            List<int> _list = base.GetAssetsIDList();
            _list.ListAddItem(sound_id);
            return _list;
        }

        protected override void Load(XMLNode _node)
        {
            base.Load(_node);
            // int.Parse throws if the attribute is missing or not a number.
            sound_id = int.Parse(_node.Attribute("sound_id"));
        }

        public override string ToString()
        {
            return "sound_id=" + sound_id + " time=" + time;
        }
    }

}
