/*
 * Reads names, station ranges and layers from the working drawing, each in its own short
 * transaction opened by Read. It also turns names back into ids, falling back to a default (layer
 * 0, or the first style) when the name is not found. DeleteAllBusBays erases every alignment whose
 * extension dictionary holds BusBayKey. A null id gives an empty answer without opening a
 * transaction.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BusBay.Model.Common
{
    /// <summary>
    /// Look-ups in the working drawing for the dialogs and the bay builder.
    /// </summary>
    public static class CivilHelper
    {
        /// <summary>The extension dictionary entry that marks an alignment as a bus bay.</summary>
        public const string BusBayKey = "BusBay";

        /// <summary>
        /// Opens a transaction on the working database, runs the callback and commits. Objects
        /// opened through the transaction belong to it, so the callback should return plain values
        /// such as names, numbers or ids.
        /// </summary>
        private static T Read<T>(Func<Transaction, T> read)
        {
            using (var ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                var result = read(ta);
                ta.Commit();
                return result;
            }
        }

        public static string GetAlignmentName(ObjectId<Alignment> id)
            => id.IsNull ? string.Empty : Read(ta => ((Alignment)ta.GetObject(id, OpenMode.ForRead)).Name);

        /// <summary>
        /// A null id gives (0, 0), so a range tied to no alignment collapses instead of failing.
        /// Otherwise the result is the alignment's starting and ending station.
        /// </summary>
        public static Tuple<double, double> GetMinAndMaxValues(ObjectId<Alignment> id)
            => id.IsNull ? Tuple.Create(0.0, 0.0) : Read(ta =>
            {
                var alignment = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                return Tuple.Create(alignment.StartingStation, alignment.EndingStation);
            });

        /// <summary>
        /// Opens each id of the civil document's alignment style collection and returns the style
        /// names in collection order.
        /// </summary>
        public static List<string> GetAlignmentStyleNames(CivilDocument civilDocument)
            => Read(ta => civilDocument.Styles.AlignmentStyles.Cast<ObjectId>().Select(id => ((DBObject)ta.GetObject(id, OpenMode.ForRead)) as Autodesk.Civil.DatabaseServices.Styles.StyleBase).Select(s => s.Name).ToList());

        public static List<string> GetAlignmentlabelSetNames(CivilDocument civilDocument)
            => Read(ta => civilDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles.Cast<ObjectId>().Select(id => ((DBObject)ta.GetObject(id, OpenMode.ForRead)) as Autodesk.Civil.DatabaseServices.Styles.StyleBase).Select(s => s.Name).ToList());

        /// <summary>
        /// Every layer table record name, in table order, layer 0 included.
        /// </summary>
        public static List<string> GetLayerName()
            => Read(ta => ((LayerTable)ta.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead)).Cast<ObjectId>()
                .Select(id => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name).ToList());

        public static string GetLayerName(ObjectId<LayerTableRecord> id)
            => id.IsNull ? string.Empty : Read(ta => ((LayerTableRecord)ta.GetObject(id, OpenMode.ForRead)).Name);

        /// <summary>The layer of that name; layer 0 when the name is none of the drawing's layers.</summary>
        public static ObjectId<LayerTableRecord> GetLayerIdByName(string name)
            => (ObjectId<LayerTableRecord>)Read(ta =>
            {
                var layers = (LayerTable)ta.GetObject(HostApplicationServices.WorkingDatabase.LayerTableId, OpenMode.ForRead);
                // A null name is treated like an unknown one: asking for "Roads" in a drawing
                // without that layer gives LayerZero. Read returns a plain ObjectId, which the
                // caller casts to the typed wrapper.
                return name != null && layers.Has(name) ? layers[name] : HostApplicationServices.WorkingDatabase.LayerZero;
            });

        /// <summary>The alignment style of that name; the first style when there is none of that name.</summary>
        public static ObjectId GetAlignmentStyleId(Transaction ta, string name)
        {
            var styles = CivilApplication.ActiveDocument.Styles.AlignmentStyles;
            // Testing Contains first means a name from another drawing still yields a usable style
            // id, the collection's first.
            return styles.Contains(name) ? styles[name] : styles[0];
        }

        /// <summary>The alignment label set of that name; the first set when there is none of that name.</summary>
        public static ObjectId GetAlignmentlabelSetId(Transaction ta, string name)
        {
            var sets = CivilApplication.ActiveDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles;
            // As with the styles, an unknown name falls back to the collection's first label set.
            return sets.Contains(name) ? sets[name] : sets[0];
        }

        /// <summary>Erases every alignment that carries bus bay data.</summary>
        public static void DeleteAllBusBays()
        {
            var db = HostApplicationServices.WorkingDatabase;
            using (var ta = db.TransactionManager.StartTransaction())
            {
                // Walks every alignment of the working database's civil document. Only those
                // marked with BusBayKey are erased; the main alignments are left.
                foreach (ObjectId id in CivilDocument.GetCivilDocument(db).GetAlignmentIds())
                {
                    var alignment = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                    // An alignment without an extension dictionary cannot carry the key, so its
                    // null dictionary id is never opened.
                    if (alignment.ExtensionDictionary.IsNull)
                        continue;
                    var dictionary = (DBDictionary)ta.GetObject(alignment.ExtensionDictionary, OpenMode.ForRead);
                    if (dictionary.Contains(BusBayKey))
                    {
                        // Each alignment is opened for read for the test, so it must be upgraded
                        // before Erase. Only the marked ones are upgraded.
                        alignment.UpgradeOpen();
                        alignment.Erase();
                    }
                }
                // Without the commit, disposing the transaction would abort it and undo every
                // erasure.
                ta.Commit();
            }
        }
    }
}
