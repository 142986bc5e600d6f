using System;
using System.Collections.Generic;

/// <summary>
/// A message for the message box: its text and what its confirm button does.
/// </summary>
public class Message
{
    public string content;
    public Action center_handle;
}

/// <summary>
/// A question for the twice-confirm window: its text and what each of its two buttons does.
/// </summary>
public class ConfirmInfo
{
    public string content;
    public Action left_handler;
    public Action right_handler;
    public Action<object> left_param_handler;
    public Action<object> right_param_handler;
    public object left_param;
    public object right_param;
}

/// <summary>
/// Shows tips, message boxes and twice-confirm questions one at a time, in the order they come; the
/// windows report back when they close so the next one shows.
/// </summary>
public class MessageManager : Singleton<MessageManager>
{
    private Queue<Message> message_queue = new Queue<Message>();
    private Queue<KeyValuePair<ConfirmInfo, bool>> confirm_queue = new Queue<KeyValuePair<ConfirmInfo, bool>>();
    private bool is_message_showing;
    private bool is_confirm_showing;

    public void Init()
    {
        message_queue.Clear();
        confirm_queue.Clear();
        is_message_showing = false;
        is_confirm_showing = false;
    }

    /// <summary>
    /// A short notice; it shows in the message box.
    /// </summary>
    public void AddTips(string _content)
    {
        UnityEngine.Debug.Log("Tips: " + _content);
        AddMessageBox(_content, null);
    }

    public void AddMessageBox(string _content, Action _center_handle)
    {
        message_queue.Enqueue(new Message() { content = _content, center_handle = _center_handle });
        ShowNextMessage();
    }

    /// <summary>
    /// _is_top puts the window above every other canvas when it is first made.
    /// </summary>
    public void AddTwiceConfirm(string _content, Action _left_handler, Action _right_handler = null, bool _is_top = false)
    {
        ConfirmInfo _info = new ConfirmInfo() { content = _content, left_handler = _left_handler, right_handler = _right_handler };
        confirm_queue.Enqueue(new KeyValuePair<ConfirmInfo, bool>(_info, _is_top));
        ShowNextConfirm();
    }

    public void NotifyMessageBoxOver()
    {
        is_message_showing = false;
        ShowNextMessage();
    }

    public void NotifyConfirmOver()
    {
        is_confirm_showing = false;
        ShowNextConfirm();
    }

    private void ShowNextMessage()
    {
        if (is_message_showing || message_queue.Count == 0)
        {
            return;
        }
        UIMessageBox _ui = Singleton<UIHandler>.Instance.CreateUI<UIMessageBox, UIMessageBoxMono>(EUIDepth.Transitions);
        if (_ui == null)
        {
            return;
        }
        is_message_showing = true;
        _ui.Start(message_queue.Dequeue());
    }

    private void ShowNextConfirm()
    {
        if (is_confirm_showing || confirm_queue.Count == 0)
        {
            return;
        }
        KeyValuePair<ConfirmInfo, bool> _next = confirm_queue.Peek();
        UITwiceConfirm _ui = Singleton<UIHandler>.Instance.CreateUI<UITwiceConfirm, UITwiceConfirmMono>(_next.Value ? EUIDepth.Transitions : EUIDepth.MainFront);
        if (_ui == null)
        {
            return;
        }
        confirm_queue.Dequeue();
        is_confirm_showing = true;
        _ui.Start(_next.Key);
    }
}
