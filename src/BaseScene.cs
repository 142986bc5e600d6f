using UnityEngine;

/// <summary>
/// The scene object of a state: loads what the state needs, then is started, updated and destroyed
/// by it.
/// </summary>
public abstract class BaseScene : MonoBehaviour
{
    public virtual void StartLoading(System.Action _action)
    {
        Utility.DoAction(_action);
    }

    public virtual void DoStart()
    {
    }

    public virtual void DoUpdate()
    {
    }

    public virtual void DoDestroy()
    {
    }
}
