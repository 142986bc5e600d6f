using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Moves its object at a steady speed in world units a second while it is enabled.
    /// </summary>
    public class TransformMove : MonoBehaviour
    {
        public Vector3 speed;

        void Update()
        {
            transform.position += speed * Time.deltaTime;
        }
    }
}
