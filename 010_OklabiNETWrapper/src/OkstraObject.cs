using System;

namespace Oklabi.NET.Wrapper
{
    /// <summary>
    /// Base of every OKSTRA object of the wrapper. Its public properties are the object's OKSTRA
    /// attributes and relations, named as in the schema; the id is given when the object is written
    /// or read.
    /// </summary>
    public class OkstraObject
    {
        internal string Id { get; set; }
    }

    /// <summary>
    /// A relation whose other side is the named property of the object referred to; both sides are
    /// kept filled when a data set is written or read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class InversAttribute : Attribute
    {
        public string Property { get; }

        public InversAttribute(string property) => Property = property;
    }
}

namespace Oklabi.NET
{
    /// <summary>Marks a property as an OKSTRA attribute or relation (of every schema version unless named).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OkstraVersionAttribute : Attribute
    {
        public string[] Versionen { get; }

        public OkstraVersionAttribute(params string[] versionen) => Versionen = versionen;
    }

    /// <summary>The property holds a key of the named key table.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class KeyTableAttribute : Attribute
    {
        public string Table { get; }

        public KeyTableAttribute(string table) => Table = table;
    }
}
