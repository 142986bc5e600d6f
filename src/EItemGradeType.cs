/// <summary>
/// Item grade (item.csv grade).
/// </summary>
public enum EItemGradeType
{
    None = 0,
    White = 1,
    Green = 2,
    Blue = 3,
    Purple = 4,
    Orange = 5,
}
