/*
 * Drives a full-screen black fade for transitions through the image held by UITransitionsFadeMono.
 * ActionIn and ActionOut reset the timer and pick the direction. DoUpdate then advances the timer
 * each frame until it reaches 1 and sets the finish flag that IsOver exposes. DoStart sets that
 * flag, so nothing animates before the first action call.
 */
using UnityEngine;

/// <summary>
/// 加载为过渡过场的界面
/// </summary>
public class UITransitionsFade : SingletonUI<UITransitionsFade>
{
    private enum FadeType
    {
        None,
        In,
        Out
    }

    #region 变量

    //1.过场记录变量

    //变化类型变量
    private FadeType fade_type;
    //时间变量
    float time = 0;
    /// <summary>
    /// Multiplies elapsed seconds, so with speed 3 a fade takes about a third of a second.
    /// </summary>
    int speed;
    //开始颜色
    Color start_color;
    //结束颜色
    Color end_color;
    //切换结束
    bool over = false;
    #endregion

    private UITransitionsFadeMono Mono
    {
        get
        {
            return this.GetUIMono<UITransitionsFadeMono>();
        }
    }

    public bool IsOver
    {
        get { return over; }
    }

    #region 重载方法(Override Methods)

    public UITransitionsFade()
    {
        assetName = "UI_Transitions_Fade";
        type = EUIType.TransitionsFade;
        IsDontDestroy = true;
    }

    protected override void DoStart()
    {
        EventRegister(true);
        //1.变量初始化
        over = true;
        start_color = new Color(0, 0, 0, 0);
        end_color = new Color(0, 0, 0, 1);
        speed = 3;
    }

    protected override void DoUpdate(int _delta_time)
    {
        if (over) return;
        // Uses Time.deltaTime, not the _delta_time argument.
        time += Time.deltaTime * speed;
        // The timer is clamped to 1 before the colour is set, so the last frame lands exactly on
        // the target colour.
        if (time > 1)
        {
            time = 1;
            over = true;
        }
        switch (fade_type)
        {
            case FadeType.In:
                // Fading in goes from transparent black to opaque black, and fading out the
                // reverse.
                Mono.image.color = Color.Lerp(start_color, end_color, time);
                break;
            case FadeType.Out:
                Mono.image.color = Color.Lerp(end_color, start_color, time);
                break;
        }
    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }
    #endregion

    private void EventRegister(bool _register)
    {
        if (_register)
        {
            
        }
        else
        {
            
        }
    }

    /// <summary>
    /// 进入变化
    /// </summary>
    public void ActionIn()
    {
        fade_type = FadeType.In;
        over = false;
        time = 0;
    }

    /// <summary>
    /// 退出变化
    /// </summary>
    public void ActionOut()
    {
        fade_type = FadeType.Out;
        over = false;
        time = 0;
    }
}
