using System.Xml;
using UnityEngine;

/// <summary>
/// One emitter's data, read from Resources "Emitter/&lt;id&gt;" (src/Resources/Emitter/&lt;id&gt;.xml), a single
/// element whose attributes are the fields below, e.g.
/// &lt;emitter bullet="7000001" hit_effect="5000060" count="3" spread="30" wave="0" interval="300"
///   speed="1200" damage="100" range="0" radius="20" pierce="0" trace="0" aim="0"/&gt;
/// Missing attributes keep the defaults.
/// </summary>
public class EmitterData
{
    public int id;
    /// <summary>
    /// The bullet's prefab asset id.
    /// </summary>
    public int bullet;
    /// <summary>
    /// The effect shown where a bullet hits (asset id, 0 none).
    /// </summary>
    public int hit_effect;
    /// <summary>
    /// Bullets in one volley.
    /// </summary>
    public int count = 1;
    /// <summary>
    /// Degrees between the volley's first and last bullet; the volley is centred on the fire
    /// direction (360 makes a ring).
    /// </summary>
    public float spread;
    /// <summary>
    /// Volleys fired before the emitter ends; 0 fires until the emitter is broken off.
    /// </summary>
    public int wave = 1;
    /// <summary>
    /// Milliseconds between volleys.
    /// </summary>
    public int interval;
    /// <summary>
    /// Bullet speed, hundredths of a world unit per second.
    /// </summary>
    public float speed = 1000f;
    /// <summary>
    /// Each bullet's damage, in percent of the damage the emitter is given.
    /// </summary>
    public int damage = 100;
    /// <summary>
    /// Distance a bullet flies before it fades, hundredths of a unit; 0 flies until off screen.
    /// </summary>
    public float range;
    /// <summary>
    /// Hit radius of a bullet, hundredths of a unit.
    /// </summary>
    public float radius = 20f;
    /// <summary>
    /// A piercing bullet flies on through what it hits, hitting each actor once.
    /// </summary>
    public bool pierce;
    /// <summary>
    /// Homing: degrees per second a bullet turns toward its target (0 flies straight).
    /// </summary>
    public float trace;
    /// <summary>
    /// Each volley is aimed at the target (when there is one) instead of along the launcher.
    /// </summary>
    public bool aim;

    public static EmitterData Load(int _id)
    {
        TextAsset _text = Resources.Load<TextAsset>("Emitter/" + _id);
        if (_text == null)
        {
            Debug.LogError("Emitter data not found: " + _id);
            return null;
        }
        XmlDocument _doc = new XmlDocument();
        _doc.LoadXml(_text.text);
        XmlElement _node = _doc.DocumentElement;

        EmitterData _data = new EmitterData();
        _data.id = _id;
        _data.bullet = ReadInt(_node, "bullet", 0);
        _data.hit_effect = ReadInt(_node, "hit_effect", 0);
        _data.count = ReadInt(_node, "count", _data.count);
        _data.spread = ReadInt(_node, "spread", 0);
        _data.wave = ReadInt(_node, "wave", _data.wave);
        _data.interval = ReadInt(_node, "interval", 0);
        _data.speed = ReadInt(_node, "speed", (int)_data.speed);
        _data.damage = ReadInt(_node, "damage", _data.damage);
        _data.range = ReadInt(_node, "range", 0);
        _data.radius = ReadInt(_node, "radius", (int)_data.radius);
        _data.pierce = ReadInt(_node, "pierce", 0) != 0;
        _data.trace = ReadInt(_node, "trace", 0);
        _data.aim = ReadInt(_node, "aim", 0) != 0;
        return _data;
    }

    private static int ReadInt(XmlElement _node, string _name, int _default)
    {
        return _node.HasAttribute(_name) ? int.Parse(_node.GetAttribute(_name)) : _default;
    }
}
