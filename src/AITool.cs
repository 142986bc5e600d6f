/// <summary>
/// The "type" attribute of a state in an AI file.
/// </summary>
public enum AIStateType
{
    NoCondition = 1,
    RangeEnemy = 2,
    HP = 3,
    Time = 4,
    Part = 5,
}

/// <summary>
/// How an AI state or order picks its target.
/// </summary>
public enum AITargetType
{
    None = 0,
    Enemy_Random = 1,
    Enemy_Nearest = 2,
    Enemy_Minimum_Rotation = 3,
    /// <summary>The target the state was started with.</summary>
    Constant = 4,
}

public enum AIStartResult
{
    Success,
    Error,
    /// <summary>The order does not apply to this actor and is skipped.</summary>
    NoSatisfy,
}

/// <summary>
/// The "move_type" attribute of a Move order.
/// </summary>
public enum AIMoveType
{
    None = 0,
    Uniform = 1,
    LookAtTarget = 2,
    Curve = 3,
}

/// <summary>
/// The "type" attribute of an order in an AI file (its name or its number).
/// </summary>
public enum AIOrderType
{
    Aim = 1,
    Attack = 2,
    ComplexMoveAI = 3,
    PlayAni = 4,
    RandomMove = 5,
    ResetObj = 6,
    Rotate = 7,
    Skill = 8,
    Summon = 9,
    Wait = 10,
    Move = 11,
    MoveNearTarget = 12,
    PartDestory = 13,
    PartHitStateSet = 14,
    PartViewSet = 15,
}

public static class AITool
{
    /// <summary>
    /// The target type a state asks the battle for: a state has no earlier target, so Constant and
    /// None pick a random enemy, and only the nearest enemy is chosen differently.
    /// </summary>
    public static AITargetType ConvertStateTargetType(AITargetType _type)
    {
        return _type == AITargetType.Enemy_Nearest ? AITargetType.Enemy_Nearest : AITargetType.Enemy_Random;
    }
}
