// Stand-in for Civil 3D's Autodesk.Civil.Runtime parameter types: a subassembly's double parameter seen with its type
// information (one TypeInfoDouble per parameter name), reading and writing the subassembly's stored value.
using System.Collections.Generic;

namespace Autodesk.Civil.Runtime
{
    /// <summary>The type information of a named double parameter; one instance per name.</summary>
    public class TypeInfoDouble
    {
        private static readonly Dictionary<string, TypeInfoDouble> _byName = new Dictionary<string, TypeInfoDouble>();
        private TypeInfoDouble(string name) { Name = name; }
        public string Name { get; }
        public static TypeInfoDouble For(string name)
        {
            if (!_byName.TryGetValue(name, out TypeInfoDouble info)) _byName[name] = info = new TypeInfoDouble(name);
            return info;
        }
    }

    /// <summary>A subassembly's double parameter with its type information.</summary>
    public class ParamDouble
    {
        private readonly Autodesk.Civil.DatabaseServices.ParamDouble _param;
        private ParamDouble(Autodesk.Civil.DatabaseServices.ParamDouble param) { _param = param; }
        public TypeInfoDouble TypeInfo => TypeInfoDouble.For(_param.Key);
        public double Value { get => _param.Value; set => _param.Value = value; }
        public static implicit operator ParamDouble(Autodesk.Civil.DatabaseServices.ParamDouble param) => new ParamDouble(param);
    }
}
