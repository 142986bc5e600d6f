/// <summary>
/// Item grade (item.csv grade).
/// </summary>
public enum EItemGradeType
{
    White = 1,
    Green = 2,
    Blue = 3,
    Purple = 4,
}
