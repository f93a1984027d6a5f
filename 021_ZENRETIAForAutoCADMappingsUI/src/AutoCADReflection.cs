/*
 * Gathers the public types of the AutoCAD database assembly, plus those of two more assemblies
 * when they load, and exposes the DBObject subclasses among them sorted by full name.
 * GetPropertiesNotOverriden walks a type's base chain to give one public instance property per
 * name. GetType finds a DBObject subclass by full name. The view models use both to list the
 * properties of a mapped type.
 */
using Autodesk.AutoCAD.DatabaseServices;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ZENRETIA.ForAutoCAD.Mappings.UI;

public static class AutoCADReflection {
    public static IEnumerable<System.Type> Types { get; }
    public static IEnumerable<System.Type> AllDBObjects => Types.Where(t => t.IsSubclassOf(typeof(DBObject))).OrderBy(t => t.FullName);
    public static IEnumerable<System.Type> ConcreteDBObjects => AllDBObjects.Where(t => !t.IsAbstract);

    /// <summary>
    /// A missing optional assembly throws FileNotFoundException, which is swallowed, so Types then
    /// holds only the core assembly's types. Union also drops any type already present.
    /// </summary>
    static AutoCADReflection() {
        Types = typeof(Autodesk.AutoCAD.DatabaseServices.DBObject).Assembly.ExportedTypes;

        try {
            Assembly? civilClass = Assembly.Load("AeccDbMgd");
            if (civilClass != null) {
                Types = Types.Union(civilClass.ExportedTypes);
            }
        } catch (FileNotFoundException) { }

        try {
            Assembly? civilPipesClass = Assembly.Load("AeccPressurePipesMgd");
            if (civilPipesClass != null) {
                Types = Types.Union(civilPipesClass.ExportedTypes);
            }
        } catch (FileNotFoundException) { }
    }

    public static IEnumerable<PropertyInfo> GetPropertiesNotOverriden(this System.Type? type) {
        if (type == null) {
            return [];
        }

        // Declarations nearer the given type win, because base properties are added below only
        // when their name is still absent: a property declared on both a derived class and its
        // base yields the derived one.
        Dictionary<string, PropertyInfo> properties = type.GetProperties(BindingFlags.DeclaredOnly
                                   | BindingFlags.Public
                                   | BindingFlags.Instance)
                            .OrderBy(p => p.Name)
                            .ToDictionary(p => p.Name, p => p);

        // Recursion stops at a type whose BaseType is null, which returns an empty list.
        IEnumerable<PropertyInfo> basetypeProperties = GetPropertiesNotOverriden(type.BaseType);

        foreach (PropertyInfo p in basetypeProperties) {
            if (!properties.ContainsKey(p.Name)) {
                properties.Add(p.Name, p);
            }
        }

        return properties.Values;
    }

    /// <summary>
    /// Only DBObject subclasses are searched, and an unknown name returns null despite the
    /// non-nullable return type.
    /// </summary>
    public static System.Type GetType(string fullName) =>
        AllDBObjects.FirstOrDefault(t => t.FullName == fullName)!;
}
