/*
 * Defines a marker attribute, `CorridorProperty`, that flags properties. An extension method
 * reports through reflection whether a given property carries that marker.
 */
using System;
using System.Reflection;

namespace GaebImport.Model.Common;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
internal sealed class CorridorProperty : Attribute
{
}

public static class GaebAttributeExtension
{
    public static bool IsCorridorProperty(this PropertyInfo property)
    {
        var attr = property.GetCustomAttribute<CorridorProperty>();
        return attr is null ? false : true;
    }
}
