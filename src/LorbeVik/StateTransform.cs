using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorbeVik
{
    /// <summary>
    /// Moves the game from one state to another: effect in, old DoExit, UI cleanup, new DoLevelBefore,
    /// scene load, DoLevelAfter until NotifyLoadOver, new DoStart, effect out. A request made while one
    /// runs (the latest one) starts when it ends, since the player may have paid for it.
    /// </summary>
    public class StateTransform : Singleton<StateTransform>
    {
        public enum TransformType
        {
            Nothing,
            Fade,
        }

        private enum EPhase
        {
            None,
            In,
            Loading,
            Out,
        }

        private EPhase phase = EPhase.None;
        private TransformEffect effect;
        private StateManager.StateDefine pre_type;
        private StateManager.StateDefine next_type;
        private bool is_load_over;
        private System.Action queued;

        public void TransformState(StateManager.StateDefine _type, TransformType _transform_type = TransformType.Fade)
        {
            if (phase != EPhase.None)
            {
                queued = () => TransformState(_type, _transform_type);
                return;
            }
            pre_type = Singleton<StateManager>.Instance.GetStateType();
            next_type = _type;
            is_load_over = false;
            effect = _transform_type == TransformType.Fade ? (TransformEffect)new FadeInOutEffect() : new NothingEffect();
            phase = EPhase.In;
            effect.DoInAction();
        }

        /// <summary>
        /// Runs once a frame from Main.
        /// </summary>
        public void DoUpdate()
        {
            switch (phase)
            {
                case EPhase.In:
                    effect.DoInUpdate();
                    if (effect.IsInOver)
                    {
                        ChangeState();
                    }
                    break;
                case EPhase.Loading:
                    if (is_load_over)
                    {
                        StartState();
                    }
                    break;
                case EPhase.Out:
                    effect.DoOutUpdate();
                    if (effect.IsOutOver)
                    {
                        effect.Destroy();
                        effect = null;
                        phase = EPhase.None;
                        System.Action _queued = queued;
                        queued = null;
                        _queued?.Invoke();
                    }
                    break;
            }
        }

        private void ChangeState()
        {
            StateManager _manager = Singleton<StateManager>.Instance;
            IState _old = _manager.GetState(pre_type);
            if (_old != null)
            {
                _old.DoExit(next_type);
            }
            _manager.SetLoadingState(next_type);
            phase = EPhase.Loading;
            // Windows of the old state close before the new state opens its loading window.
            Global.HandleStateTransformlogic();
            IState _new = _manager.GetState(next_type);
            _new.DoLevelBefore(pre_type);
            string _scene_name = _manager.GetSceneName(next_type);
            if (string.IsNullOrEmpty(_scene_name))
            {
                CompleteLoadScene(-1);
            }
            else
            {
                // The state hears of the load through Main's OnLevelWasLoaded on the next frame.
                SceneManager.LoadScene(_scene_name);
            }
        }

        public void CompleteLoadScene(int _level)
        {
            if (phase != EPhase.Loading)
            {
                return;
            }
            Singleton<StateManager>.Instance.GetState(next_type).DoLevelAfter();
        }

        public void NotifyLoadOver()
        {
            if (phase != EPhase.Loading)
            {
                return;
            }
            is_load_over = true;
        }

        private void StartState()
        {
            StateManager _manager = Singleton<StateManager>.Instance;
            _manager.SetStarted();
            phase = EPhase.Out;
            _manager.GetState(next_type).DoStart(pre_type);
            effect.DoOutAction();
        }

        private class NothingEffect : TransformEffect
        {
        }
    }
}
