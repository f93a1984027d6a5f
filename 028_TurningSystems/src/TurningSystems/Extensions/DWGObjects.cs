/*
 * Exposes name-keyed lookups of Civil 3D objects and styles in the active document, each mapping a
 * display name to its typed ObjectId. Most lookups build a cache in a static field the first time
 * they are read and reuse it until a matching Clear method, or Dispose, sets that field back to
 * null. The alignment-style and surface lookups are instead rebuilt on every read. GetNewName uses
 * the profile lookup to turn a name into one that no profile in it uses yet.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using TurningSystems;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace TurningSystems.Extensions
{
    public static partial class DWGObjects
    {
        /// <summary>
        /// Dispose nulls this list along with every other static non-public field.
        /// </summary>
        private static List<string> _layers;

        public static Dictionary<string, ObjectId<Alignment>> Alignments
        {
            get
            {
                if (_alignmetnts == null)
                {
                    _alignmetnts = new Dictionary<string, ObjectId<Alignment>>();
                    // Dictionary.Add throws if two alignments share a name, so names must be
                    // unique for the cache to build.
                    foreach (ObjectId<Alignment> entId in CivilApplication.ActiveDocument.GetAlignmentIds())
                        _alignmetnts.Add(GetEntityName(entId), entId);

                    // Re-adds the entries in ascending key order, so later enumeration usually
                    // returns names alphabetically.
                    _alignmetnts = _alignmetnts.OrderBy(a => a.Key).ToDictionary(x => x.Key, x => x.Value);
                }

                return _alignmetnts;
            }
        }

        public static Dictionary<string, ObjectId<AlignmentStyle>> AlignmentStyles
        {
            get
            {
                // No null check: the style list is rebuilt on every read, so new styles show up
                // without a Clear call.
                _alignmentStyles = new Dictionary<string, ObjectId<AlignmentStyle>>();
                foreach (ObjectId<AlignmentStyle> style in CivilApplication.ActiveDocument.Styles.AlignmentStyles)
                    _alignmentStyles.Add(GetDBObjectName(style), style);

                _alignmentStyles = _alignmentStyles.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

                return _alignmentStyles;
            }
        }

        internal static void ClearCorridors()
        {
            // The next read of Corridors reloads the collection from the active document.
            _corridors = null;
        }

        public static void ClearAssemblies()
        {
            _assemblies = null;
        }

        public static Dictionary<string, ObjectId<Profile>> AllProfiles
        {
            get
            {
                // Each value of Profiles is itself a name-to-id dictionary. Flattening them into
                // one throws if the same profile name appears under two keys.
                return Profiles.SelectMany(a => a.Value).ToDictionary(a => a.Key, a => a.Value);
            }
        }

        internal static void ClearProfiles()
        {
            _profiles = null;
        }

        internal static void ClearAlignments()
        {
            _alignmetnts = null;
        }

        public static Dictionary<string, ObjectId<AlignmentLabelSetStyle>> AlignmentLabelStyles
        {
            get
            {
                if (_alignmentLabelStyles == null)
                {
                    _alignmentLabelStyles = new Dictionary<string, ObjectId<AlignmentLabelSetStyle>>();
                    foreach (ObjectId<AlignmentLabelSetStyle> label in CivilApplication.ActiveDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles)
                        _alignmentLabelStyles.Add(GetDBObjectName(label), label);

                    // Only this lookup and the alignment and surface lookups are reordered by key.
                    // Profile label styles and corridors keep the document's order.
                    _alignmentLabelStyles = _alignmentLabelStyles.OrderBy(a => a.Key).ToDictionary(x => x.Key, x => x.Value);
                }

                return _alignmentLabelStyles;
            }
        }

        public static Dictionary<string, ObjectId<ProfileStyle>> ProfileStyle
        {
            get
            {
                if (_profileStyles == null)
                {
                    _profileStyles = new Dictionary<string, ObjectId<ProfileStyle>>();
                    foreach (ObjectId<ProfileStyle> style in CivilApplication.ActiveDocument.Styles.ProfileStyles)
                        _profileStyles.Add(GetDBObjectName(style), style);

                    _profileStyles = _profileStyles.OrderBy(a => a.Key).ToDictionary(x => x.Key, x => x.Value);
                }

                return _profileStyles;
            }
        }

        public static Dictionary<string, ObjectId<ProfileLabelSetStyle>> ProfileLabelStyles
        {
            get
            {
                if (_profileLabelStyles == null)
                {
                    _profileLabelStyles = new Dictionary<string, ObjectId<ProfileLabelSetStyle>>();
                    foreach (ObjectId<ProfileLabelSetStyle> label in CivilApplication.ActiveDocument.Styles.LabelSetStyles.ProfileLabelSetStyles)
                        _profileLabelStyles.Add(GetDBObjectName(label), label);
                }

                return _profileLabelStyles;
            }
        }

        public static Dictionary<string, ObjectId<Corridor>> Corridors
        {
            get
            {
                if (_corridors == null)
                {
                    _corridors = new Dictionary<string, ObjectId<Corridor>>();
                    foreach (ObjectId<Corridor> corId in CivilApplication.ActiveDocument.CorridorCollection)
                        _corridors.Add(GetEntityName(corId), corId);
                }

                return _corridors;
            }
        }

        public static Dictionary<string, ObjectId<Surface>> Surfaces
        {
            get
            {
                _surfaces = new Dictionary<string, ObjectId<Surface>>();
                // Added before the real surfaces and sorted along with them. Its null id stands
                // for "no surface" in the result.
                _surfaces.Add("<No Surface>", (ObjectId<Surface>)ObjectId.Null);

                foreach (ObjectId<Surface> surfaceId in CivilApplication.ActiveDocument.GetSurfaceIds())
                    _surfaces.Add(GetEntityName(surfaceId), surfaceId);

                _surfaces = _surfaces.OrderBy(a => a.Key).ToDictionary(x => x.Key, x => x.Value);

                return _surfaces;
            }
        }

        public static void ClearPolylines()
        {
            _polylines = null;
        }

        /// <summary>
        /// The type parameter is never used in the body. The name passed in counts as taken and is
        /// always changed.
        /// </summary>
        public static string GetNewName<Profile>(this string name)
        {
            // With no underscore, Split returns the whole name, so "12" parses as a number and
            // "Road" does not.
            string lastWord = name.Split('_').LastOrDefault();
            int profileNumber;
            string bob = name;

            if (int.TryParse(lastWord, out profileNumber))
                bob = name.Remove(name.LastIndexOf('_') + 1) + (profileNumber + 1).ToString();
            else
                bob = name + 1.ToString();

            // Checks the new name against every profile name under every key of Profiles. If it is
            // taken, recursion keeps incrementing until a free name is found.
            if (Profiles.Values.SelectMany(v => v.Keys).Contains(bob))
                return GetNewName<Profile>(bob);

            return bob;
        }

        /// <summary>
        /// Resets all caches at once, so the lazily built lookups reload from the active document
        /// on their next read.
        /// </summary>
        public static void Dispose()
        {
            //Go through every variable of the class and set to null
            foreach (var field in typeof(DWGObjects).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
                field.SetValue(null, null);
        }
    }

}
