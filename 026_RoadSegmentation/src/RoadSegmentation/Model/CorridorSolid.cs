/*
 * Describes one corridor solid as a set of public string and number fields, and maps text property
 * names onto those fields through reflection. Each public field gets a set of names made of its
 * AlternateName values plus its own field name. GetMatchingField and IsCorridorName compare a
 * given name against those sets, ignoring case under the current culture. SetStationNames turns
 * the two assembly station strings into the numeric StartStation and EndStation. CorridorId is
 * looked up from CorridorName each time it is read, so it always follows the current name.
 */
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AutoCAD.Extensions.DatabaseServices;

namespace RoadSegmentation.Model
{
    /// <summary>
    /// Marks a field with two flags, IsProperty and IsCPIProperty; AllowMultiple is false, so a
    /// field carries it at most once.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class IsPropertyOfSegmentedSolid : Attribute
    {
        public readonly bool IsProperty;
        public readonly bool IsCPIProperty;

        public IsPropertyOfSegmentedSolid(bool isProperty, bool isCPI)
        {
            this.IsProperty = isProperty;
            this.IsCPIProperty = isCPI;
        }
    }

    public class CorridorSolid
    {
        public ObjectId<Solid3d> ObjectId { get; set; }
        public ObjectId<Autodesk.Civil.DatabaseServices.Corridor> CorridorId => CivilHelper.GetCorridorIdByName(CorridorName);
        public double StartStation { get; set; }
        public double EndStation { get; set; }

        [IsPropertyOfSegmentedSolid(false, true)]
        public double SlopeLeft = 0;

        [IsPropertyOfSegmentedSolid(false, true)]
        public double SlopeRight = 0;

        [AlternateName("QuerschnittAnfangsstation")]
        public string AssemblyStartStation;

        [AlternateName("QuerschnittEndstation")]
        public string AssemblyEndStation;

        // Corridor
        [AlternateName("3DProfilkörpername")]
        [IsPropertyOfSegmentedSolid(true, true)]
        public string CorridorName;

        [AlternateName("3DProfilkörperbeschr")]
        public string CorridorDesc;

        // Region
        [AlternateName("Bereichsname")]
        [IsPropertyOfSegmentedSolid(true, true)]
        public string RegionName;

        [AlternateName("Basislinienname")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string BaselineName;

        [AlternateName("HorizontaleBasislinie")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string HorizontalBaseLine;

        [AlternateName("VertikaleBasislinie")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string VerticalBaseline;

        [AlternateName("Querschnittname")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string AssemblyName;

        [AlternateName("Querschnittsbestandteil-Name")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string SubassemblyName;

        [AlternateName("Querschnittsbestandteil-Referenz")]
        [IsPropertyOfSegmentedSolid(false, true)]
        public string SubassemblyHandle;

        [IsPropertyOfSegmentedSolid(true, true)]
        public string CodeName;

        [AlternateName("StartStation")]
        public string SegmentStartStation;

        [AlternateName("EndStation")]
        public string SegmentEndStation;

        [AlternateName("Seite")]
        [IsPropertyOfSegmentedSolid(true, false)]
        public string Side;

        [IsPropertyOfSegmentedSolid(false, true)]
        public string Layer;

        /// <summary>
        /// A null or unparsable station string leaves the matching numeric station at its previous
        /// value, which is 0 on a new instance.
        /// </summary>
        public void SetStationNames()
        {
            if (AssemblyStartStation != null && CivilHelper.TryGetStation(AssemblyStartStation, out Station station))
            {
                StartStation = station.Value;
            }

            if (this.AssemblyEndStation != null && CivilHelper.TryGetStation(this.AssemblyEndStation, out Station station1))
            {
                this.EndStation = station1.Value;
            }
        }

        /// <summary>
        /// Rebuilt by reflection on every access. GetFields returns only public fields, so the
        /// ObjectId and station properties are not keys. For example, CorridorName maps to
        /// {"3DProfilkörpername", "CorridorName"}.
        /// </summary>
        public static Dictionary<FieldInfo, HashSet<string>> GetFieldDictionary
        {
            get
            {
                return typeof(CorridorSolid).GetFields().ToList().ToDictionary(f => f, f =>
                                     f.GetCustomAttributes<AlternateName>().Select(a => a.AlternativeName).Append(f.Name).ToHashSet());
            }
        }

        public static FieldInfo? GetMatchingField(string property)
        {
            var dict = GetFieldDictionary;

            // When nothing matches, FirstOrDefault returns a default pair whose Key is null, and
            // that null is what the method returns.
            var matchingItem = dict.FirstOrDefault(fi => fi.Value.Any(p => p.Equals(property, StringComparison.CurrentCultureIgnoreCase)));

            if (matchingItem.Key != null)
            {
                return matchingItem.Key;
            }

            return null;
        }

        /// <summary>
        /// True when the text equals any name of the CorridorName field, ignoring case; for example
        /// "corridorname" matches.
        /// </summary>
        public static bool IsCorridorName(string property)
        {
            var dictionary = GetFieldDictionary;
            var fieldInfo = typeof(CorridorSolid).GetField(nameof(CorridorName));
            HashSet<string> hashSet = dictionary[fieldInfo];

            return hashSet.Any(p => p.Equals(property, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
