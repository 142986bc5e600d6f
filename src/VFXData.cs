using UnityEngine;

/// <summary>
/// Marks the sprites of an effect inside an actor's model, so the hurt flash leaves them unchanged.
/// </summary>
public class VFXData : MonoBehaviour
{
}
