// Stand-in for Unity's Camera: plain orthographic conversions between screen, viewport and world space
// worked out from the camera's transform. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// This is only stored: the conversions below are orthographic even when it is false,
        /// whereas Unity then projects with perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 3.75f;

        private static float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    // Unity returns null when no enabled camera is tagged MainCamera; this stub
                    // falls back to the first enabled one instead.
                    first = first ?? c;
                }
                return first;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographicSize * 2f;
            Vector3 local = new Vector3((position.x - 0.5f) * h * aspect, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = orthographicSize * 2f;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / (h * aspect) + 0.5f, local.y / h + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        /// <summary>From the near clip plane (0.3) along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = position;
            p.z = 0.3f;
            return new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
        }
    }
}
