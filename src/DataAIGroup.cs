using System.Collections.Generic;

/// <summary>
/// A "group" element of an AI state: the orders run one after another, and its "random" weight
/// (out of 100) when the state picks one of its groups.
/// </summary>
public class DataAIGroup
{
    public int random = 100;
    public List<DataAIOrder> order_list = new List<DataAIOrder>();

    /// <summary>
    /// False when an order fails to load or the group has none, so the state drops the group.
    /// </summary>
    public bool Load(XMLNode node)
    {
        random = Utility.StrToInt(Utility.Attribute(node, "random", "100"), 100);
        foreach (XMLNode _child in node.GetNodeList("order"))
        {
            DataAIOrder _order = DataAIOrder.Create(_child);
            if (_order == null)
            {
                return false;
            }
            order_list.Add(_order);
        }
        return order_list.Count > 0;
    }

    /// <summary>
    /// A copy with its own order objects.
    /// </summary>
    public DataAIGroup Clone()
    {
        DataAIGroup _group = new DataAIGroup();
        _group.random = random;
        for (int i = 0; i < order_list.Count; i++)
        {
            DataAIOrder _order = DataAIOrder.Create(order_list[i].type);
            _order.Clone(order_list[i]);
            _group.order_list.Add(_order);
        }
        return _group;
    }
}
