using UnityEngine;

/// <summary>
/// An empty component; UILogo's DoStart stops early without it.
/// </summary>
public class UILogoMono : UIMono {
}
