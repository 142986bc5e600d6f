using System;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Makes the tweeners the game uses: value tweeners that the caller opens, and moves of a
    /// transform's position, scale or rect position.
    /// </summary>
    public class TweenManager : Singleton<TweenManager>
    {
        public ValueTweener CreateValueTweener(Transform _transform, float _time, Action<float> _action)
        {
            return CreateValueTweener(_transform, 0f, 1f, _time, _action);
        }

        public ValueTweener CreateValueTweener(Transform _transform, float _from, float _to, float _time, Action<float> _action)
        {
            if (_transform == null)
            {
                return null;
            }
            ValueTweener _tweener = _transform.gameObject.AddComponent<ValueTweener>();
            _tweener.Init(_from, _to, _time, _action);
            return _tweener;
        }

        public void KillValueTweener(Transform _transform)
        {
            if (_transform == null)
            {
                return;
            }
            foreach (ValueTweener _tweener in _transform.GetComponents<ValueTweener>())
            {
                _tweener.Kill();
            }
        }

        /// <summary>
        /// Moves the transform's local or world position to the target and starts at once. A ping-pong
        /// runs _limit_number legs; _is_kill_other stops the other tweeners of the transform first;
        /// _is_ease_out slows the move down towards its end.
        /// </summary>
        public ValueTweener ChangeTransform(EN_TransformTweenerType _type, EN_TweenerPlayMode _mode, Transform _transform, Vector3 _target, float _time, Action _over_action,
            int _limit_number = 0, float _start_delay = 0f, float _over_delay = 0f, bool _is_ignore_time_scale = false, bool _is_kill_other = false, bool _is_ease_out = false)
        {
            if (_transform == null)
            {
                return null;
            }
            if (_is_kill_other)
            {
                KillValueTweener(_transform);
            }
            bool _is_local = _type == EN_TransformTweenerType.LocalPosition;
            Vector3 _start = _is_local ? _transform.localPosition : _transform.position;
            ValueTweener _tweener = CreateValueTweener(_transform, _time, (float x) =>
            {
                float _rate = _is_ease_out ? 1f - (1f - x) * (1f - x) : x;
                Vector3 _pos = _start + (_target - _start) * _rate;
                if (_is_local)
                {
                    _transform.localPosition = _pos;
                }
                else
                {
                    _transform.position = _pos;
                }
            });
            return _tweener.SetTweenerPlayMode(_mode).SetLimitNumber(_limit_number).SetStartDelayTime(_start_delay)
                .SetOverDelayTime(_over_delay).SetIgnoreTimeScale(_is_ignore_time_scale).SetOverCallBack(_over_action).Open();
        }

        /// <summary>
        /// Scales the transform from one scale to another; the caller opens it.
        /// </summary>
        public ValueTweener ChangeScale(Transform _transform, Vector3 _from, Vector3 _to, float _time, float _start_delay, int _limit_number)
        {
            ValueTweener _tweener = CreateValueTweener(_transform, _time, (float x) =>
            {
                _transform.localScale = _from + (_to - _from) * x;
            });
            if (_tweener == null)
            {
                return null;
            }
            return _tweener.SetStartDelayTime(_start_delay).SetLimitNumber(_limit_number);
        }

        /// <summary>
        /// Moves a rect's anchored position and starts at once.
        /// </summary>
        public ValueTweener ChangeRectTransformPos(RectTransform _rect, Vector3 _from, Vector3 _to, float _time, float _start_delay, Action _over_action)
        {
            ValueTweener _tweener = CreateValueTweener(_rect, _time, (float x) =>
            {
                _rect.anchoredPosition = _from + (_to - _from) * x;
            });
            if (_tweener == null)
            {
                return null;
            }
            return _tweener.SetStartDelayTime(_start_delay).SetOverCallBack(_over_action).Open();
        }
    }
}
