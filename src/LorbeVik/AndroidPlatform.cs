namespace LorbeVik
{
    /// <summary>
    /// The agent of an Android device: it speaks to the SDK with the same messages as the iOS agent;
    /// the game tells the two apart where the achievement tables differ.
    /// </summary>
    public class AndroidPlatform : IOSPlatform
    {
    }
}
