/*
 * Base component on each window's root object, linked to its UIBase, with a reflection check that
 * every public field is assigned.
 */
using UnityEngine;

using System.Reflection;

public abstract class UIMono : MonoBehaviour
{
    protected UIBase uiBase;

    public void SetUIBase(UIBase _uiBase)
    {
        this.uiBase = _uiBase;
    }

    public T GetUIBase<T>() where T : UIBase
    {
        return this.uiBase as T;
    }

    /// <summary>
    /// Uses UnityEngine.Object's overloaded equality, so destroyed or missing references count as
    /// null. It logs and fails on the first null public field it finds.
    /// </summary>
    public bool Check()
    {
        System.Type type = this.GetType();
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo fieldInfo in fields)
        {
            object fieldValue = fieldInfo.GetValue(this);
            if (fieldValue == null || fieldValue is Object && (Object)fieldValue == null)
            {
                Debug.LogError(fieldInfo.Name + " is null");
                return false;
            }
        }

        return true;
    }
}
