/*
 * Pause menu for battles. Opening it pauses the current battle and builds a gamepad agent over the
 * visible buttons. Endless levels show a settle button instead of back-to-menu. Continue returns
 * control to the battle UI and closes; back-to-menu unpauses and switches to the world state
 * unless a forced guide level is running; settle ends the battle and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPauseGame : SingletonUI<UIPauseGame>
{
	public UIPauseGame()
	{
        assetName = "UI_PauseGame";
        type = EUIType.PauseGame;
        appear_type = EUIAppearType.TransformBig;
		IsNeedMask = true;
    }

    private UIPauseGameMono mono;
    private UIGamepadAgent gamepad_Agent;

    protected override void DoStart()
    {
        mono = this.GetUIMono<UIPauseGameMono>();
        if (mono == null)
        {
            return;
        }

        ELevelType levelType = Singleton<LevelDataManager>.Instance.LevelType;
        // The two buttons are exclusive: only one shows, depending on whether the level is
        // Endless.
        mono.button_back_menu.gameObject.SetActive(levelType != ELevelType.Endless);
        mono.button_settle.gameObject.SetActive(levelType == ELevelType.Endless);

        Register(mono.button_continue, ClickContinue);
        Register(mono.button_back_menu, ClickBackMenu);
        Register(mono.button_settle, ClickSettle);

        Global.CurBattle.PauseGame(true,true);
        // GetComponentsInChildren without includeInactive skips inactive objects, so the hidden
        // button is not navigable by gamepad.
        List<Button> _button_list = new List<Button>(mono.GetComponentsInChildren<Button>());
        gamepad_Agent = new UIGamepadAgentPauseGame(this, _button_list);
        gamepad_Agent.Init();

        EventRegister(true);
    }

    protected override void DoUpdate(int _delta_time)
    {

    }

    protected override void DoLateUpdate()
    {

    }

    protected override void DoClose()
    {
        EventRegister(false);
    }

    void EventRegister(bool _register)
    {
        // The agent's events follow this UI's lifetime, on DoStart and DoClose.
        gamepad_Agent.EventRegister(_register);
        if (_register)
        {
        }
        else
        {
        }
    }

    public void ClickContinue()
    {
		SingletonUI<UIBattle>.Instance.ReturnToGame();
        Close(  );
    }

    void ClickBackMenu()
	{
		// During a forced guide level, leaving is blocked with a tip and the game stays paused.
		if (Singleton<GuideManager>.Instance.IsNeedGuide && Singleton<GuideManager>.Instance.IsCurForceGuideLevel())
		{
			Singleton<MessageManager>.Instance.AddTips(CSVHelper.GetText(ETextType.Text_Have_Guide));
			return;
		}
		Global.CurBattle.PauseGame(false, true);
		LorbeVik.StateTransform.Instance.TransformState(LorbeVik.StateManager.StateDefine.STATE_WORLD);
    }
	
	void ClickSettle()
	{
		Global.CurBattle.BattleOverSoon();
		Close();
	}
}
