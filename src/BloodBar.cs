using UnityEngine;

/// <summary>
/// Marks an actor's health bar sprite, so the hurt flash leaves it unchanged.
/// </summary>
public class BloodBar : MonoBehaviour
{
}
