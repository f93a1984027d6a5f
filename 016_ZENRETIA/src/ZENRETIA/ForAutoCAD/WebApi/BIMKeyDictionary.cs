using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.WebApi;

/// <summary>
/// The BIM keys of an object: the element's own under the empty name, its sub-elements' under their names.
/// </summary>
public class BIMKeyDictionary : IEnumerable<(string Name, string BIMKey)>
{
    private readonly Dictionary<string, string> _keys = new();

    public BIMKeyDictionary(IEnumerable<(string Name, string BIMKey)> keys)
    {
        foreach (var (name, bimKey) in keys)
            _keys[name ?? string.Empty] = bimKey;
    }

    /// <summary>
    /// The key of the name; null when there is none.
    /// </summary>
    public string this[string name] => _keys.TryGetValue(name, out var bimKey) ? bimKey : null;

    public IEnumerator<(string Name, string BIMKey)> GetEnumerator() => _keys.Select(pair => (pair.Key, pair.Value)).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
