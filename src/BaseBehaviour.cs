using UnityEngine;

/// <summary>
/// The virtual Start and Update do nothing, so subclasses call base only by choice.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {

    }

    // Update is called once per frame
    public virtual void Update()
    {
    }
}
