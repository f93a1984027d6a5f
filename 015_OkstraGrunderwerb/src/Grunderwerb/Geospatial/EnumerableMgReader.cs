/*
 * Exposes the features of an MgFeatureReader as a sequence of dictionaries, one per feature, each
 * keyed by the given property names. Every GetEnumerator call builds a new MgReaderEnumerator over
 * the same reader. A second enumeration therefore continues from the reader's current position
 * rather than starting over.
 */
namespace Grunderwerb.Geospatial;

using System.Collections;
using System.Collections.Generic;

using OSGeo.MapGuide;

public class EnumerableMgReader : IEnumerable<Dictionary<string, object>>
{
    private readonly IEnumerable<string> _propertyNames;
    private readonly MgFeatureReader _reader;

    public EnumerableMgReader(MgFeatureReader reader, IEnumerable<string> propertyNames)
    {
        _propertyNames = propertyNames;
        _reader = reader;
    }

    public IEnumerator<Dictionary<string, object>> GetEnumerator()
    {
        return new MgReaderEnumerator(_reader, _propertyNames);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return new MgReaderEnumerator(_reader, _propertyNames);
    }
}

public class MgReaderEnumerator : IEnumerator<Dictionary<string, object>>
{
    private readonly IEnumerable<string> _propertyNames;
    private readonly MgFeatureReader _reader;

    public MgReaderEnumerator(MgFeatureReader reader, IEnumerable<string> propertyNames)
    {
        _propertyNames = propertyNames;
        _reader = reader;
    }

    public Dictionary<string, object> Current { get; private set; }
    object IEnumerator.Current => Current;

    public void Dispose()
    {
    }

    public bool MoveNext()
    {
        // Each successful ReadNext fills a fresh dictionary, so earlier Current values are left
        // untouched; when ReadNext returns false, Current keeps the last row read.
        var isNext = _reader.ReadNext();

        if (isNext)
        {
            var newDict = new Dictionary<string, object>();
            foreach (var prop in _propertyNames)
                newDict.Add(prop, Layers.ReadProperty(_reader, prop));
            Current = newDict;
        }

        return isNext;
    }

    public void Reset()
    {
    }
}
