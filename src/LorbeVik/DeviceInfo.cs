namespace LorbeVik
{
    /// <summary>
    /// What the SDK reports of the device (its type 25 reply); the analytics logs carry it.
    /// </summary>
    public class DeviceInfo
    {
        public int channel;
        public int subchannel;
        public int opersys;
        public int platformId;
        public string deviceid = string.Empty;
        public string osversion = string.Empty;
    }
}
