namespace LorbeVik
{
    /// <summary>
    /// The kinds of animation events (the `type` attribute of an event in the animation data).
    /// </summary>
    public enum EAniEventType
    {
        Sound = 1,
        Summon = 2,
    }
}
