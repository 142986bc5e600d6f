/// <summary>
/// What a battle has earned so far: score, gold and item boxes.
/// </summary>
public class BattleOutput
{
    private int score;
    private int gold;
    private int item_box;

    public int Score
    {
        get { return score; }
    }

    public int Gold
    {
        get { return gold; }
    }

    public int ItemBox
    {
        get { return item_box; }
    }

    public void Init()
    {
        score = 0;
        gold = 0;
        item_box = 0;
    }

    public void AddScore(int _amount)
    {
        score += _amount;
    }

    public void AddGold(int _amount)
    {
        gold += _amount;
    }

    public void AddItemBox(int _amount)
    {
        item_box += _amount;
    }
}
