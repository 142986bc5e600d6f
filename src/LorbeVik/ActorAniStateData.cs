/*
 * Holds what Load reads from one state element of the animation data: a name, the name of the
 * state that follows, and a list of clips, each with its speed and the events BaseEvent.Create
 * builds for it. ActorCallBack picks a clip from this list by its index and copies that clip's
 * events for one actor. GetAssetsIDList gathers the asset ids that every event of every clip asks
 * for.
 */
using System.Collections.Generic;

namespace LorbeVik
{
    /// <summary>
    /// One animation state of an actor's prefab: the clips it plays in turn (each with its speed and
    /// events) and the state that follows when they have played (TransformState).
    /// </summary>
    public class ActorAniStateData
    {
        public class ClipInfo
        {
            public string clip_name;
            /// <summary>
            /// Load always overwrites this value, and it parses the string "1" when the clip node
            /// has no speed attribute.
            /// </summary>
            public float speed = 1f;
            public List<BaseEvent> event_list = new List<BaseEvent>();
        }

        public string name;
        /// <summary>
        /// Empty rather than null when the node has no transform_state attribute, because Load
        /// passes string.Empty as the default.
        /// </summary>
        private string transform_state = string.Empty;
        private List<ClipInfo> clip_list = new List<ClipInfo>();

        public string TransformState
        {
            get { return transform_state; }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so a caller that changes it changes this state for
        /// every later reader.
        /// </summary>
        public List<ClipInfo> GetClipList()
        {
            return clip_list;
        }

        /// <summary>
        /// Ids come in clip order, then in event order within each clip; a state with no clips or
        /// no events gives an empty list.
        /// </summary>
        public List<int> GetAssetsIDList()
        {
            List<int> _list = new List<int>();
            for (int i = 0; i < clip_list.Count; i++)
            {
                for (int j = 0; j < clip_list[i].event_list.Count; j++)
                {
                    _list.ListAddList(clip_list[i].event_list[j].GetAssetsIDList());
                }
            }
            return _list;
        }

        /// <summary>
        /// &lt;state name=".." transform_state=".."&gt;&lt;clip name=".." speed=".."&gt;&lt;event .../&gt;&lt;/clip&gt;...&lt;/state&gt;
        /// </summary>
        public void Load(XMLNode _node)
        {
            name = _node.Attribute("name");
            transform_state = Utility.Attribute(_node, "transform_state", string.Empty);
            foreach (XMLNode _clip_node in _node.GetNodeList("clip"))
            {
                ClipInfo _clip = new ClipInfo();
                _clip.clip_name = _clip_node.Attribute("name");
                // float.Parse throws on a speed text it cannot read, so one bad clip stops the
                // whole load.
                _clip.speed = float.Parse(Utility.Attribute(_clip_node, "speed", "1"));
                foreach (XMLNode _event_node in _clip_node.GetNodeList("event"))
                {
                    BaseEvent _event = BaseEvent.Create(_event_node);
                    // Create returns null for a type outside its switch, so such an event is
                    // dropped instead of added.
                    if (_event != null)
                    {
                        _clip.event_list.Add(_event);
                    }
                }
                // Load only appends and never clears, so calling it twice on one object doubles
                // the clips.
                clip_list.Add(_clip);
            }
        }
    }
}
