using System;
using UnityEngine;
using UnityEngine.UI;

namespace LorbeVik
{
    /// <summary>
    /// Types out the text of its Text a few characters at a time (perSc_speed characters a second, in
    /// real time, so it runs while the game is paused). A new text set on the Text starts it over;
    /// Open starts it on the current text and calls back once all of it shows.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class SliderViewUIText : MonoBehaviour
    {
        public float perSc_speed = 20;

        private Text text;
        private string full_text = string.Empty;
        private string shown_text = string.Empty;
        private float start_time;
        private bool is_playing = false;
        private Action over_action;

        public void Open(Action _over_action)
        {
            over_action = _over_action;
            Begin();
        }

        void Begin()
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            full_text = text.text ?? string.Empty;
            start_time = Time.realtimeSinceStartup;
            is_playing = true;
            Show(0);
        }

        void Show(int _count)
        {
            shown_text = full_text.Substring(0, Mathf.Min(_count, full_text.Length));
            text.text = shown_text;
        }

        void Update()
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            // A text written from outside since the last frame is typed out anew.
            if (text.text != shown_text)
            {
                Begin();
            }
            if (!is_playing)
            {
                return;
            }
            int _count = (int)((Time.realtimeSinceStartup - start_time) * perSc_speed);
            Show(_count);
            if (_count < full_text.Length)
            {
                return;
            }
            is_playing = false;
            Action _action = over_action;
            over_action = null;
            if (_action != null)
            {
                _action();
            }
        }
    }
}
