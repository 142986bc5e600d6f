using UnityEngine;

namespace LorbeVik
{
    /// <summary>
    /// Holds the SDK agent of the device the game runs on; the native side answers the agent's
    /// requests by calling SDK_CallBack on this object.
    /// </summary>
    public class Platform : SingletonMono<Platform>
    {
        public IPlatform Agent { get; private set; }

        public bool KTPlayAvailable { get; set; }

        public bool AdAvailable { get; set; }

        public bool KTplayHasMessage { get; set; }

        public void Init()
        {
            if (Agent != null)
            {
                return;
            }
            Agent = new IOSPlatform();
            Agent.Init();
        }

        /// <summary>
        /// A reply of the native SDK, passed on to the agent.
        /// </summary>
        public void SDK_CallBack(string _json)
        {
            if (Agent == null)
            {
                return;
            }
            Agent.SDK_CallBack(_json);
        }
    }
}
