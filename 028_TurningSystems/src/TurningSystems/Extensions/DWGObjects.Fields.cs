/*
 * Caches the active drawing's named objects, such as layers, assemblies and profiles per
 * alignment, in static fields. Each property fills its field on its first read and afterwards
 * returns the same object, so a later read does not see changes made to the drawing meanwhile.
 * Profiles is built by enumerating Alignments, so reading it also fills that cache. GetEntityName
 * and GetDBObjectName turn ids into the names used as dictionary keys.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace TurningSystems.Extensions
{
    /// <summary>
    /// The drawing's named objects the dialog offers, cached until the matching Clear method (or
    /// Dispose) resets them.
    /// </summary>
    public static partial class DWGObjects
    {
        /// <summary>
        /// A null field means that collection has not been loaded yet.
        /// </summary>
        private static Dictionary<string, ObjectId<Alignment>> _alignmetnts;
        private static Dictionary<string, ObjectId<AlignmentStyle>> _alignmentStyles;
        private static Dictionary<string, ObjectId<AlignmentLabelSetStyle>> _alignmentLabelStyles;
        private static Dictionary<string, ObjectId<ProfileStyle>> _profileStyles;
        private static Dictionary<string, ObjectId<ProfileLabelSetStyle>> _profileLabelStyles;
        private static Dictionary<string, ObjectId<Corridor>> _corridors;
        private static Dictionary<string, ObjectId<Surface>> _surfaces;
        private static Dictionary<string, ObjectId<Polyline>> _polylines;
        private static Dictionary<string, Dictionary<string, ObjectId<Profile>>> _profiles;
        private static Dictionary<string, ObjectId<Assembly>> _assemblies;

        /// <summary>
        /// Names of the layers that are not locked, sorted.
        /// </summary>
        public static List<string> Layers
        {
            get
            {
                // Only null triggers a load; an empty list, once built, stays cached.
                if (_layers == null)
                {
                    var db = Application.DocumentManager.MdiActiveDocument.Database;
                    _layers = db.TransactionManager.InTransaction(ta =>
                    {
                        var table = (LayerTable)ta.GetObject(db.LayerTableId, OpenMode.ForRead);
                        var names = new List<string>();
                        foreach (ObjectId id in table)
                        {
                            var layer = (LayerTableRecord)ta.GetObject(id, OpenMode.ForRead);
                            // Locked layers are left out when the list is built; a layer locked
                            // later still appears until _layers is reset.
                            if (!layer.IsLocked)
                                names.Add(layer.Name);
                        }
                        // The names are sorted with the default culture-sensitive string
                        // comparison.
                        return names.OrderBy(n => n).ToList();
                    });
                }

                return _layers;
            }
        }

        /// <summary>
        /// The drawing's assemblies by name, sorted.
        /// </summary>
        public static Dictionary<string, ObjectId<Assembly>> Assemblies
        {
            get
            {
                if (_assemblies == null)
                {
                    _assemblies = new Dictionary<string, ObjectId<Assembly>>();
                    // The indexer lets a later assembly with the same name replace an earlier one
                    // instead of throwing.
                    foreach (ObjectId id in CivilApplication.ActiveDocument.AssemblyCollection)
                        _assemblies[GetEntityName((ObjectId<Assembly>)id)] = id;

                    // The dictionary is rebuilt from the name-sorted pairs, so its entries are
                    // inserted in name order.
                    _assemblies = _assemblies.OrderBy(a => a.Key).ToDictionary(x => x.Key, x => x.Value);
                }

                return _assemblies;
            }
        }

        /// <summary>
        /// The profiles of each alignment: alignment name, then profile name.
        /// </summary>
        public static Dictionary<string, Dictionary<string, ObjectId<Profile>>> Profiles
        {
            get
            {
                if (_profiles == null)
                {
                    _profiles = new Dictionary<string, Dictionary<string, ObjectId<Profile>>>();
                    foreach (var alignment in Alignments)
                    {
                        var profiles = new Dictionary<string, ObjectId<Profile>>();
                        // Each alignment is opened in its own transaction to read its profile ids.
                        // An alignment without profiles gets an empty inner dictionary. Profiles
                        // with equal names keep only the last one.
                        foreach (ObjectId id in alignment.Value.TransactWith(ta => alignment.Value.GetObject(ta).GetProfileIds()))
                            profiles[GetEntityName((ObjectId<Profile>)id)] = id;
                        // Add cannot meet a duplicate key here, because the alignment names come
                        // from the keys of a dictionary.
                        _profiles.Add(alignment.Key, profiles);
                    }
                }

                return _profiles;
            }
        }

        /// <summary>
        /// A null id gives an empty string without opening a transaction; otherwise the object is
        /// opened only to read its Name.
        /// </summary>
        public static string GetEntityName<T>(this ObjectId<T> id) where T : Autodesk.Civil.DatabaseServices.Entity
            => id.IsNull ? string.Empty : id.TransactWith(ta => id.GetObject(ta).Name);

        /// <summary>
        /// This is the same lookup for style objects, which are StyleBase rather than Civil
        /// entities.
        /// </summary>
        public static string GetDBObjectName<T>(this ObjectId<T> id) where T : StyleBase
            => id.IsNull ? string.Empty : id.TransactWith(ta => id.GetObject(ta).Name);
    }
}
