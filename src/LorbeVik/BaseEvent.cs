using System.Collections.Generic;

namespace LorbeVik
{
    /// <summary>
    /// An event inside an animation clip (ActorAniManager's data): it starts (ExeEvent) once the
    /// clip has played `time` hundredths of a second, then UpdataEvent runs with the clip's time in
    /// seconds until it reports done. ActorCallBack runs a copy per actor.
    /// </summary>
    public abstract class BaseEvent
    {
        public EAniEventType type;
        public BattleActor self;
        public bool isTrigger;
        /// <summary>
        /// When the event starts, in hundredths of a second into the clip.
        /// </summary>
        public int time;

        /// <summary>
        /// When the event starts, in seconds.
        /// </summary>
        public float Time
        {
            get { return time * 0.01f; }
        }

        public virtual void ExeEvent()
        {
            isTrigger = true;
        }

        public virtual bool UpdataEvent(float _time)
        {
            return true;
        }

        public virtual List<int> GetAssetsIDList()
        {
            return new List<int>();
        }

        protected virtual void Load(XMLNode _node)
        {
            time = int.Parse(_node.Attribute("time"));
        }

        /// <summary>
        /// A fresh copy for one actor, not yet triggered.
        /// </summary>
        public BaseEvent Clone(BattleActor _self)
        {
            BaseEvent _event = (BaseEvent)MemberwiseClone();
            _event.self = _self;
            _event.isTrigger = false;
            return _event;
        }

        /// <summary>
        /// The event an &lt;event type="Sound|Summon" time=".." .../&gt; node describes (null for an
        /// unknown type).
        /// </summary>
        public static BaseEvent Create(XMLNode _node)
        {
            BaseEvent _event = null;
            switch ((EAniEventType)System.Enum.Parse(typeof(EAniEventType), _node.Attribute("type")))
            {
                case EAniEventType.Sound:
                    _event = new EventSound();
                    break;
                case EAniEventType.Summon:
                    _event = new EventSummon();
                    break;
            }
            if (_event != null)
            {
                _event.Load(_node);
            }
            return _event;
        }
    }
}
