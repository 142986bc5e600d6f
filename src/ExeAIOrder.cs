/// <summary>
/// An order while an ExeAIState runs it.
/// </summary>
public class ExeAIOrder
{
    private DataAIOrder order;

    public ExeAIOrder(DataAIOrder _order)
    {
        order = _order;
    }

    public DataAIOrder Order
    {
        get { return order; }
    }
}
