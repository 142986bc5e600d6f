/*
 * A thin wrapper over a List: Add appends, Count and Item read it, and both enumerators walk it in
 * insertion order.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The child elements XMLNode.GetNodeList found, in file order.
/// </summary>
public class XMLNodeList : IEnumerable<XMLNode>
{
    private List<XMLNode> list = new List<XMLNode>();

    public int Count
    {
        get { return list.Count; }
    }

    public XMLNode Item(int _index)
    {
        // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the List indexer.
        return list[_index];
    }

    public void Add(XMLNode _node)
    {
        list.Add(_node);
    }

    public IEnumerator<XMLNode> GetEnumerator()
    {
        return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return list.GetEnumerator();
    }
}
