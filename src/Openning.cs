/*
 * Starts the opening sequence by deactivating the main camera's game object and opening the
 * UIOpenning screen, so Global.MainCamera must be set before DoStart. Nothing here turns the
 * camera back on, and loading is reported done as soon as DoLevelAfter runs.
 */
using LorbeVik;
using UnityEngine;

public class Openning : IState
{
    public void DoLevelBefore(StateManager.StateDefine preType, object objParam = null)
    {
    }
    
    public void DoLevelAfter()
    {
        // 完成加载
        Singleton<StateTransform>.Instance.NotifyLoadOver();
    }
    
    public void DoLevelWasLoaded(int level)
    {
        Singleton<StateTransform>.Instance.CompleteLoadScene(level);
    }
    
    public void DoUpdateLoad()
    {
    }
    
    public bool DoStart(StateManager.StateDefine preType)
    {
		Camera cur_camera = Global.MainCamera;
		cur_camera.gameObject.SetActive(false);
		
        Singleton<UIHandler>.Instance.CreateUI<UIOpenning, UIOpenningMono>(EUIDepth.MainFront);

        return true;
    }
    
    public void DoFixedUpdate()
    {
    }
    
    public void DoUpdate(int _delta_time)
    {
    }
    
    public void DoLateUpdate()
    {
    }
    
    public void DoGUI()
    {
    }
    
    public bool DoExit(StateManager.StateDefine nextType)
    {
        return true;
    }
}
