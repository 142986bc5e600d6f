// Stand-in for Spine's SkeletonAnimator (a skeleton driven by an Animator). It draws nothing; like
// Spine's renderer it brings a MeshRenderer with it.
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimator : MonoBehaviour
    {
    }
}
