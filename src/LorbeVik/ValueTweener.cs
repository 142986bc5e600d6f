/*
 * Interpolates a float once its setters have filled the fields and Open has been called. Open
 * reads start_delay, so SetStartDelayTime must come before it. Each Update adds scaled or unscaled
 * frame time to elapsed and turns it into a 0..1 rate over duration. It passes the interpolated
 * value to the update action. When a leg's rate reaches 1, the play mode decides whether another
 * leg runs; otherwise elapsed is reused to count the over delay before Finish.
 */
using System;
using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Runs a value from one number to another over a time, on the object it sits on. It waits for
    /// Open; after its start delay it calls its update with each value, then its over call (after the
    /// over delay) and removes itself.
    /// </summary>
    public class ValueTweener : MonoBehaviour
    {
        private float from_value;
        private float to_value = 1f;
        private float duration;
        private Action<float> update_action;
        private Action over_action;
        private float start_delay;
        private float over_delay;
        private bool is_ignore_time_scale;
        private EN_TweenerPlayMode play_mode = EN_TweenerPlayMode.Once;
        private int limit_number = 1;

        private bool is_open;
        private bool is_kill;
        private bool is_finish;
        private float elapsed;
        private int leg;

        public void Init(float _from, float _to, float _duration, Action<float> _update_action)
        {
            from_value = _from;
            to_value = _to;
            duration = _duration;
            update_action = _update_action;
        }

        public ValueTweener SetOverCallBack(Action _action)
        {
            over_action = _action;
            return this;
        }

        public ValueTweener SetStartDelayTime(float _time)
        {
            start_delay = _time;
            return this;
        }

        public ValueTweener SetOverDelayTime(float _time)
        {
            over_delay = _time;
            return this;
        }

        public ValueTweener SetIgnoreTimeScale(bool _ignore)
        {
            is_ignore_time_scale = _ignore;
            return this;
        }

        public ValueTweener SetTweenerPlayMode(EN_TweenerPlayMode _mode)
        {
            play_mode = _mode;
            return this;
        }

        /// <summary>
        /// The number of legs a ping-pong runs; a leg goes one way.
        /// </summary>
        public ValueTweener SetLimitNumber(int _number)
        {
            limit_number = _number;
            return this;
        }

        public ValueTweener Open()
        {
            is_open = true;
            // Starting below zero puts the start delay on the same clock: a 0.5 delay starts at
            // -0.5, and values flow once elapsed reaches 0.
            elapsed = -start_delay;
            leg = 0;
            return this;
        }

        public void Kill()
        {
            // Kill never runs the over action. The flag stops Update until the deferred Destroy
            // takes effect.
            is_kill = true;
            Destroy(this);
        }

        void Update()
        {
            if (!is_open || is_kill)
            {
                return;
            }
            elapsed += is_ignore_time_scale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (is_finish)
            {
                if (elapsed >= over_delay)
                {
                    Finish();
                }
                return;
            }
            if (elapsed < 0f)
            {
                return;
            }
            // A zero or negative duration jumps straight to the end value instead of dividing by
            // zero; elapsed 0.3 over 1.2 gives 0.25.
            float _rate = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            // Odd legs run backwards, so ping-pong leg 1 at rate 0.25 applies 0.75.
            Apply(leg % 2 == 0 ? _rate : 1f - _rate);
            if (_rate < 1f)
            {
                return;
            }
            leg++;
            // Ping-pong stops once leg reaches limit_number: a limit of 3 plays forward, back,
            // forward; the default 1 plays a single leg, as Once does.
            bool _again = play_mode == EN_TweenerPlayMode.Loop
                || (play_mode == EN_TweenerPlayMode.LimitNumberPingPong && leg < limit_number);
            if (_again)
            {
                // Keeping the overshoot carries it into the next leg: elapsed 1.25 over 1 starts
                // the next leg at 0.25.
                elapsed -= duration;
                if (play_mode == EN_TweenerPlayMode.Loop)
                {
                    leg = 0;
                }
                return;
            }
            is_finish = true;
            // From here elapsed counts the over delay instead of the leg.
            elapsed = 0f;
            if (over_delay <= 0f)
            {
                Finish();
            }
        }

        private void Apply(float _rate)
        {
            if (update_action != null)
            {
                update_action(from_value + (to_value - from_value) * _rate);
            }
        }

        private void Finish()
        {
            is_open = false;
            // Unity defers Destroy until after the current Update loop, so the over action still
            // runs here.
            Destroy(this);
            if (over_action != null)
            {
                over_action();
            }
        }
    }
}
