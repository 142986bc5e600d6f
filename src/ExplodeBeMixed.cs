using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hero's death blast: a few explosions burst around the body over durtion seconds, then the
/// callback runs.
/// </summary>
public class ExplodeBeMixed : MonoBehaviour
{
    public float durtion = 1f;
    public int boom_count = 3;
    /// <summary>
    /// How far from the body's centre a blast may burst, in world units.
    /// </summary>
    public float boom_range = 0.5f;

    public void SetOverCallBack(Action _over_callBack)
    {
        StartCoroutine(IE_Explode(_over_callBack));
    }

    IEnumerator IE_Explode(Action _over_callBack)
    {
        int _count = Mathf.Max(1, boom_count);
        for (int i = 0; i < _count; i++)
        {
            Vector3 _pos = transform.position + (Vector3)(UnityEngine.Random.insideUnitCircle * boom_range);
            // Only the first blast shows the shock ring.
            GameTool.MakeBoomEffect(_pos, true, i == 0);
            yield return new WaitForSeconds(durtion / _count);
        }
        Utility.DoAction(_over_callBack);
    }
}
