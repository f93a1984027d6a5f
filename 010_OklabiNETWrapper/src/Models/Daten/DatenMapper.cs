/*
 * Converts between the wrapper's objects and an Oklabi data set by reflection. Writing completes
 * the inverse relations, numbers the objects O1, O2, … in list order and turns each one into a
 * record built from its non-null public properties. Reading runs in two passes. The first pass
 * creates each object of a known class with its attributes, and the second links relations once
 * every target exists. Inverses are then completed again.
 */
using Oklabi.NET.Types;
using Oklabi_NET;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Oklabi.NET.Wrapper.Models.Daten
{
    /// <summary>
    /// Maps the wrapper's OKSTRA objects to the records of an Oklabi data set and back: the class
    /// name is the record's class, each public property an attribute (values, geometry) or a
    /// relation (objects, sets of objects).
    /// </summary>
    public static class DatenMapper
    {
        /// <summary>
        /// Keyed by the bare type name, which must be unique among these types or ToDictionary
        /// throws in the type initializer; OkstraObject itself is included.
        /// </summary>
        private static readonly Dictionary<string, Type> Classes = typeof(OkstraObject).Assembly.GetTypes()
            .Where(t => typeof(OkstraObject).IsAssignableFrom(t) && !t.IsAbstract)
            .ToDictionary(t => t.Name);

        public static Datenbestand ToDatenbestand(IList<OkstraObject> objects, Oklabi_NET.Version version, FblVersion fblVersion)
        {
            // Runs first so that back-filled relations are written; it also fills sides on
            // referenced objects outside the list, which are not written.
            CompleteInverses(objects);
            // Replaces any id from an earlier read; three objects become O1, O2 and O3.
            for (int i = 0; i < objects.Count; i++)
                objects[i].Id = "O" + (i + 1);
            // Relations are written only to objects in this set; any other reference is dropped.
            var ids = new HashSet<OkstraObject>(objects);
            var bestand = Datenbestand.Erzeuge(version, fblVersion);
            foreach (var o in objects)
            {
                var record = new Objekt { Klasse = o.GetType().Name, Id = o.Id };
                AddValues(record, o, "", ids);
                bestand.FuegeHinzu(record);
            }
            return bestand;
        }

        /// <summary>The values of an object (or of a value it holds, e.g. a Multigeometrie, named "Owner/Name").</summary>
        private static void AddValues(Objekt record, object o, string prefix, HashSet<OkstraObject> ids)
        {
                foreach (var p in o.GetType().GetProperties())
                {
                    var property = p;
                    var value = property.GetValue(o);
                    // Value types are never null, so a double of 0 or a false bool is still
                    // written.
                    if (value == null)
                        continue;
                    var name = prefix + property.Name;
                    if (value is OkstraObject target)
                    {
                        if (ids.Contains(target))
                            record.Relationen.Add(new KeyValuePair<string, string>(name, target.Id));
                    }
                    else if (value is Geometrie geometrie)
                        record.Attribute.Add(new KeyValuePair<string, object>(name, geometrie));
                    else if (value is IEnumerable list && !(value is string))
                    {
                        // Each item becomes its own entry under the same name, in enumeration
                        // order.
                        foreach (var item in list)
                        {
                            if (item is OkstraObject t)
                            {
                                if (ids.Contains(t))
                                    record.Relationen.Add(new KeyValuePair<string, string>(name, t.Id));
                            }
                            else if (item != null)
                                record.Attribute.Add(new KeyValuePair<string, object>(name, OkstraValue.ToText(item)));
                        }
                    }
                    else if (IsComposite(property.PropertyType))
                        AddValues(record, value, name + "/", ids);
                    else
                        record.Attribute.Add(new KeyValuePair<string, object>(name, OkstraValue.ToText(value)));
                }
        }

        /// <summary>
        /// True for a class held inside its owner, such as Multigeometrie, whose properties are
        /// written as "Multigeometrie/Name" and read back by that path.
        /// </summary>
        private static bool IsComposite(Type type)
            => type.IsClass && type != typeof(string) && !typeof(Geometrie).IsAssignableFrom(type) && type != typeof(Datum)
               && !typeof(OkstraObject).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type);

        public static HashSet<OkstraObject> FromDatenbestand(Datenbestand bestand)
        {
            var byId = new Dictionary<string, OkstraObject>();
            foreach (var record in bestand.Objekte)
            {
                // Classes the wrapper does not know are not read.
                if (!Classes.TryGetValue(record.Klasse, out var type))
                    continue;
                // Needs a parameterless constructor. If two records share an id, the later object
                // replaces the earlier one in byId and takes the relations of both.
                var o = (OkstraObject)Activator.CreateInstance(type);
                o.Id = record.Id;
                byId[record.Id] = o;
                foreach (var attribute in record.Attribute)
                {
                    // A value of a value the object holds: "Owner/Name".
                    object owner = o;
                    var path = attribute.Key.Split('/');
                    // For "Multigeometrie/Punktgeometrie" this steps once into Multigeometrie,
                    // creating and storing it if it is null; an unknown or non-composite step ends
                    // in null and the attribute is ignored.
                    for (int i = 0; i < path.Length - 1 && owner != null; i++)
                    {
                        var holder = owner.GetType().GetProperty(path[i]);
                        if (holder == null || !IsComposite(holder.PropertyType)) { owner = null; break; }
                        var inner = holder.GetValue(owner) ?? Activator.CreateInstance(holder.PropertyType);
                        holder.SetValue(owner, inner);
                        owner = inner;
                    }
                    var property = owner?.GetType().GetProperty(path[path.Length - 1]);
                    if (property == null)
                        continue;
                    // A geometry is set only if the property's type accepts it; anything else must
                    // be text, converted to the property type or, for a collection, to its element
                    // type and added.
                    if (attribute.Value is Geometrie geometrie)
                    {
                        if (property.PropertyType.IsInstanceOfType(geometrie))
                            property.SetValue(owner, geometrie);
                    }
                    else if (ElementType(property.PropertyType) is Type element)
                        Add(Collection(owner, property), OkstraValue.FromText((string)attribute.Value, element));
                    else
                        property.SetValue(owner, OkstraValue.FromText((string)attribute.Value, property.PropertyType));
                }
            }
            // A second pass, so a record may refer to a later one; records of unknown classes are
            // skipped here, and relations to them find no target.
            foreach (var record in bestand.Objekte.Where(r => byId.ContainsKey(r.Id)))
            {
                var o = byId[record.Id];
                foreach (var relation in record.Relationen)
                {
                    var property = o.GetType().GetProperty(relation.Key);
                    if (property == null || !byId.TryGetValue(relation.Value, out var target))
                        continue;
                    // A target whose type does not fit a single-valued property is ignored.
                    if (ElementType(property.PropertyType) != null)
                        Add(Collection(o, property), target);
                    else if (property.PropertyType.IsInstanceOfType(target))
                        property.SetValue(o, target);
                }
            }
            var objects = new HashSet<OkstraObject>(byId.Values);
            // Fills in the sides that the file gave only one way.
            CompleteInverses(objects);
            return objects;
        }

        /// <summary>Fills the other side of every relation marked with its inverse.</summary>
        private static void CompleteInverses(IEnumerable<OkstraObject> objects)
        {
            // Every object referred to gets the referring object on its back side: it is added to
            // a collection unless already in it, or set on a single property only while that is
            // null, so an existing link is kept.
            foreach (var o in objects.ToList())
                foreach (var (property, inverse) in Pairs(o.GetType()))
                {
                    var value = property.GetValue(o);
                    var targets = value is OkstraObject single ? new[] { single }
                        : value is IEnumerable list && !(value is string) ? list.OfType<OkstraObject>().ToArray() : new OkstraObject[0];
                    foreach (var target in targets)
                    {
                        var back = target.GetType().GetProperty(inverse);
                        if (back == null)
                            continue;
                        if (ElementType(back.PropertyType) != null)
                        {
                            var collection = Collection(target, back);
                            if (!collection.Cast<object>().Contains(o))
                                Add(collection, o);
                        }
                        else if (back.GetValue(target) == null && back.PropertyType.IsInstanceOfType(o))
                            back.SetValue(target, o);
                    }
                }
        }

        /// <summary>The relations of a class with their inverse property: those it marks and those marked toward it.</summary>
        private static IEnumerable<(PropertyInfo, string)> Pairs(Type type)
        {
            foreach (var property in type.GetProperties())
                if (property.GetCustomAttribute<InversAttribute>() is InversAttribute marked)
                    yield return (property, marked.Property);
            // A marked property of another class also counts when its target or element type
            // accepts this type, so Achse.hat_Gradiente yields Gradiente.gehoert_zu_Achse paired
            // with hat_Gradiente. The DeclaringType check keeps a subclass such as Spur from
            // repeating the marks it inherits.
            foreach (var other in Classes.Values)
                foreach (var property in other.GetProperties())
                    if (property.GetCustomAttribute<InversAttribute>() is InversAttribute marked && property.DeclaringType == other
                        && (ElementType(property.PropertyType) ?? property.PropertyType).IsAssignableFrom(type)
                        && type.GetProperty(marked.Property) is PropertyInfo back)
                        yield return (back, property.Name);
        }

        /// <summary>
        /// The first generic argument of a generic collection, such as string for
        /// List&lt;string&gt;, and null otherwise.
        /// </summary>
        private static Type ElementType(Type type)
            => type != typeof(string) && type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;

        /// <summary>
        /// A null collection is created by the property type's parameterless constructor and stored
        /// before use.
        /// </summary>
        private static IEnumerable Collection(object owner, PropertyInfo property)
        {
            var collection = (IEnumerable)property.GetValue(owner);
            if (collection == null)
            {
                collection = (IEnumerable)Activator.CreateInstance(property.PropertyType);
                property.SetValue(owner, collection);
            }
            return collection;
        }

        /// <summary>
        /// Finds the collection's Add method by reflection, so any element type works without a
        /// cast.
        /// </summary>
        private static void Add(IEnumerable collection, object item) => collection.GetType().GetMethod("Add").Invoke(collection, new[] { item });
    }
}
