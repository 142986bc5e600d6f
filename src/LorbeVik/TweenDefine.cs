namespace LorbeVik
{
    /// <summary>
    /// How a tweener repeats: once, a set number of legs there and back, or forever.
    /// </summary>
    public enum EN_TweenerPlayMode
    {
        Once,
        LimitNumberPingPong,
        Loop,
    }

    public enum EN_TransformTweenerType
    {
        LocalPosition,
        Position,
    }
}
