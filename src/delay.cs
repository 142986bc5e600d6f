/*
 * Hides this object and its children at start, then shows them again after delayTime seconds.
 */
using UnityEngine;

/*hide children for several seconds*/
public class Delay : MonoBehaviour
{
    public float delayTime = 1.0f;

    void Start()
    {
        this.gameObject.SetActiveRecursively(false);
        Invoke("DelayFunc", delayTime);
    }

    void DelayFunc()
    {
        this.gameObject.SetActiveRecursively(true);
    }
}
