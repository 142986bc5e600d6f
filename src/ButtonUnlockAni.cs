using UnityEngine;

/// <summary>
/// Sits on a world button that a system unlock reveals: UINewOptionUnlock flies its copy of the
/// button to target_pos, the place where this button stands.
/// </summary>
public class ButtonUnlockAni : MonoBehaviour
{
    public Vector3 target_pos
    {
        get { return transform.position; }
    }
}
