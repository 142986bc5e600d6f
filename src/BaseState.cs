using LorbeVik;
using UnityEngine;

/// <summary>
/// Shared part of the states that own a scene object: it is created after the load, started,
/// updated and destroyed with the state.
/// </summary>
public class BaseState
{
    protected BaseScene scene;

    public BaseState()
    {
    }

    protected void BaseLevelAfter<T>() where T : BaseScene
    {
        GameObject _go = new GameObject(typeof(T).Name);
        scene = _go.AddComponent<T>();
        scene.StartLoading(() =>
        {
            Singleton<StateTransform>.Instance.NotifyLoadOver();
        });
    }

    protected void BaseStart()
    {
        if (scene != null)
        {
            scene.DoStart();
        }
    }

    protected void BaseUpdate()
    {
        if (scene != null)
        {
            scene.DoUpdate();
        }
    }

    protected void BaseExit()
    {
        if (scene == null)
        {
            return;
        }
        scene.DoDestroy();
        Object.Destroy(scene.gameObject);
        scene = null;
    }
}
