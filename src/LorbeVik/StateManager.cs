/*
 * Maps each state define to one state object and to the scene that state loads, using a table
 * filled once in the constructor, and tracks which state is current. Frame calls reach the current
 * state through the Do methods. While the loading flag is set, only DoUpdateLoad and
 * DoLevelWasLoaded get through. StateTransform sets the flag with SetLoadingState before the scene
 * load and clears it with SetStarted once the new state reports that loading is over.
 */
using System.Collections.Generic;

namespace LorbeVik
{
    /// <summary>
    /// Holds one IState per define and the current one, and passes the frame calls on to it; changes of
    /// state go through StateTransform.
    /// </summary>
    public class StateManager : Singleton<StateManager>
    {
        /// <summary>
        /// STATE_NONE gets no entry in the constructor, so lookups for it return null.
        /// </summary>
        public enum StateDefine
        {
            STATE_NONE,
            STATE_LOGO,
            STATE_CHECK,
            STATE_LOGIN,
            STATE_WORLD,
            STATE_LEVEL,
            STATE_BATTLE,
            OPENNING,
            STATE_TEST,
        }

        private Dictionary<StateDefine, IState> state_dic = new Dictionary<StateDefine, IState>();
        private Dictionary<StateDefine, string> scene_dic = new Dictionary<StateDefine, string>();

        /// <summary>
        /// Starts at STATE_NONE with no state object, so the first transform finds no old state to
        /// exit.
        /// </summary>
        private StateDefine cur_type = StateDefine.STATE_NONE;
        private IState cur_state;
        private bool is_loading;

        public StateManager()
        {
            Add(StateDefine.STATE_LOGO, new LogoState(), UnityDefine.Scene_Name_Logo);
            Add(StateDefine.STATE_CHECK, new CheckState(), UnityDefine.Scene_Name_Check);
            Add(StateDefine.STATE_LOGIN, new LoginState(), UnityDefine.Scene_Name_Login);
            Add(StateDefine.STATE_WORLD, new WorldState(), UnityDefine.Scene_Name_World);
            // The level select has no scene of its own: its scene object is made in code.
            Add(StateDefine.STATE_LEVEL, new LevelState(), null);
            Add(StateDefine.STATE_BATTLE, new BattleState(), UnityDefine.Scene_Name_Battle);
            Add(StateDefine.OPENNING, new Openning(), UnityDefine.Scene_Name_Openning);
            Add(StateDefine.STATE_TEST, new TestState(), UnityDefine.Scene_Name_Test);
        }

        private void Add(StateDefine _type, IState _state, string _scene_name)
        {
            // Assigns through the indexer, so adding a define a second time replaces its state and
            // scene instead of throwing.
            state_dic[_type] = _state;
            scene_dic[_type] = _scene_name;
        }

        public StateDefine GetStateType()
        {
            return cur_type;
        }

        public IState GetState(StateDefine _type)
        {
            IState _state;
            // TryGetValue leaves the out value null for an unknown define, so callers get null
            // rather than an exception.
            state_dic.TryGetValue(_type, out _state);
            return _state;
        }

        /// <summary>
        /// A null name, as for STATE_LEVEL, makes StateTransform skip the scene load and call
        /// CompleteLoadScene itself.
        /// </summary>
        public string GetSceneName(StateDefine _type)
        {
            string _name;
            scene_dic.TryGetValue(_type, out _name);
            return _name;
        }

        /// <summary>
        /// Makes the state current while it loads; it gets frame updates only after SetStarted.
        /// </summary>
        public void SetLoadingState(StateDefine _type)
        {
            cur_type = _type;
            // StateTransform reads GetStateType as the old state when a transform starts, before
            // this call replaces it.
            cur_state = GetState(_type);
            is_loading = true;
        }

        public void SetStarted()
        {
            is_loading = false;
        }

        public void DoUpdate(int _delta_time)
        {
            if (cur_state == null)
            {
                return;
            }
            if (is_loading)
            {
                // The return keeps a loading state from also getting DoUpdate in the same frame.
                cur_state.DoUpdateLoad();
                return;
            }
            cur_state.DoUpdate(_delta_time);
        }

        public void DoLateUpdate()
        {
            if (cur_state != null && !is_loading)
            {
                cur_state.DoLateUpdate();
            }
        }

        public void DoFixedUpdate()
        {
            if (cur_state != null && !is_loading)
            {
                cur_state.DoFixedUpdate();
            }
        }

        public void DoGUI()
        {
            if (cur_state != null && !is_loading)
            {
                cur_state.DoGUI();
            }
        }

        public void DoLevelWasLoaded(int _level)
        {
            // This call is not gated by is_loading, because that flag is still true when a scene
            // finishes loading.
            if (cur_state != null)
            {
                cur_state.DoLevelWasLoaded(_level);
            }
        }
    }
}
