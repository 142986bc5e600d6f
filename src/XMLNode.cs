using System.Xml;

/// <summary>
/// One element of a plain XML data file (AI files, level wave files), read through System.Xml.
/// </summary>
public class XMLNode
{
    private XmlElement element;

    public XMLNode(XmlElement _element)
    {
        element = _element;
    }

    /// <summary>
    /// The root element of the XML text.
    /// </summary>
    public static XMLNode Parse(string _text)
    {
        XmlDocument _doc = new XmlDocument();
        _doc.LoadXml(_text);
        return new XMLNode(_doc.DocumentElement);
    }

    /// <summary>
    /// The attribute's value, or null when the element has no such attribute.
    /// </summary>
    public string Attribute(string _name)
    {
        XmlAttribute _attribute = element.Attributes[_name];
        return _attribute == null ? null : _attribute.Value;
    }

    /// <summary>
    /// The child elements with the name, in file order; an empty list when there are none.
    /// </summary>
    public XMLNodeList GetNodeList(string _name)
    {
        XMLNodeList _list = new XMLNodeList();
        foreach (XmlNode _child in element.ChildNodes)
        {
            if (_child is XmlElement && _child.Name == _name)
            {
                _list.Add(new XMLNode((XmlElement)_child));
            }
        }
        return _list;
    }
}
