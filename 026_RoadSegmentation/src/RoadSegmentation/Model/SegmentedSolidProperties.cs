/*
 * Gathers the values written onto segmented corridor solids from three sources: the region fields
 * declared here, the fields of a CorridorSolid and the fields of a VolumeFileElement. GetFields
 * and FieldsFromT1OfTypeT2 list the property names by reflection. They prefix volume-file fields
 * with REB and add a cpi-prefixed copy where the attribute asks for it. GetValue reverses that
 * naming: it strips cpi, then searches this object, the corridor solid and, for REB names, the
 * volume element, and returns the first non-null value.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RoadSegmentation.Model
{
    public class SegmentedSolidProperties
    {
        #region Constants
        public const string CPI = "cpi";
        public const string REB = "REB";
        public const int RInt = 3;

        /// <summary>
        /// Placed between corridor name and region name in the CorridorName value, e.g. "C1
        /// -Segmented- R2".
        /// </summary>
        public const string SegmentSolidStr = " -Segmented- ";

        #region Corridor Segment Properties Declaration
        public const string CorridorSegmentPropertyName = "CorridorSegmentedSolidProperties";
        public const string CorridorSegmentPropertyDesc = "Property Set For Corridor Segmented Solids";
        #endregion

        #region CutandFill Properties Declaration
        public const string CutAndFillSegmentPropertyName = "CutAndFillSolidProperties";
        public const string CutAndFillSegmentPropertyDesc = "Property Set For Corridor Cut And Fill Solid";
        #endregion
        #endregion

        #region Fields
        #region Region Fields

        [IsPropertyOfSegmentedSolid(false, true)] public string AlignmentName;
        [IsPropertyOfSegmentedSolid(false, true)] public string StartStation;
        [IsPropertyOfSegmentedSolid(false, true)] public string EndStation;
        [IsPropertyOfSegmentedSolid(false, true)] public double StartCoordinateX;
        [IsPropertyOfSegmentedSolid(false, true)] public double StartCoordinateY;
        [IsPropertyOfSegmentedSolid(false, true)] public double StartCoordinateZ;
        [IsPropertyOfSegmentedSolid(false, true)] public double EndCoordinateX;
        [IsPropertyOfSegmentedSolid(false, true)] public double EndCoordinateY;
        [IsPropertyOfSegmentedSolid(false, true)] public double EndCoordinateZ;

        [IsPropertyOfSegmentedSolid(false, true)] public double Length;

        [IsPropertyOfSegmentedSolid(false, true)] public double Thickness;

        [IsPropertyOfSegmentedSolid(false, true)] public double Area;

        [IsPropertyOfSegmentedSolid(false, true)] public double Volume;
        #endregion

        #region Field Declaration
        private readonly CorridorSolid _corridorSolid;
        private readonly VolumeFileElement _volumeFileElement;
        #endregion
        #endregion

        public SegmentedSolidProperties(VolumeFileElement volumeFileElement, CorridorSolid corridorSolid = null)
        {
            _volumeFileElement = volumeFileElement;
            _corridorSolid = corridorSolid;
        }

        #region Methods
        #region Utilities
        /// <summary>
        /// Collects the property names of field type T across all three source types; the set
        /// removes duplicates when two types yield the same prefixed name.
        /// </summary>
        public static HashSet<string> GetFields(Type T)
        {
            var segmentationFields = FieldsFromT1OfTypeT2(typeof(SegmentedSolidProperties), T);
            var corridorFaceFields = FieldsFromT1OfTypeT2(typeof(CorridorSolid), T);
            var volumeFileFields = FieldsFromT1OfTypeT2(typeof(VolumeFileElement), T);
            
            return segmentationFields.Concat(corridorFaceFields).Concat(volumeFileFields).ToHashSet();
        }

        /// <summary>
        /// Only public fields whose type is exactly t2 and that carry IsPropertyOfSegmentedSolid
        /// count. Each yields its plain name when IsProperty is set and a cpi-prefixed name when
        /// IsCPIProperty is set, both after the REB prefix for VolumeFileElement; e.g. Station
        /// there yields cpiREBStation when IsCPIProperty is set.
        /// </summary>
        public static IEnumerable<string> FieldsFromT1OfTypeT2(Type t1, Type t2)
        {
            var fields = t1.GetFields()
                            .Where(f => f.FieldType == t2)
                            .Where(f => f.GetCustomAttribute<IsPropertyOfSegmentedSolid>() != null);

            var prefix = string.Empty;
            if (t1 == typeof(VolumeFileElement))
            {
                prefix = REB;
            }

            return fields
                    .Where(f => f.GetCustomAttribute<IsPropertyOfSegmentedSolid>().IsProperty)
                    .Select(f => $"{prefix}{f.Name}")
                    .Concat(fields
                            .Where(f => f.GetCustomAttribute<IsPropertyOfSegmentedSolid>().IsCPIProperty)
                            .Select(f => $"{CPI}{prefix}{f.Name}"));
        }

        /// <summary>
        /// Reads a public field by name from the static type T and returns null when the object is
        /// null or T has no such field, so callers can try sources in order.
        /// </summary>
        private static object TryGetValue<T>(T obj, string fieldName)
        {
            if (obj == null)
            {
                return null;
            }

            var field = typeof(T).GetField(fieldName);
            if (field != null)
            {
                return field.GetValue(obj);
            }

            return null;
        }

        public object GetValue(string field)
        {
            string sField = TrimCPI(field);
            if (sField == "CorridorName")
            {
                return $"{_corridorSolid.CorridorName}{SegmentSolidStr}{_corridorSolid.RegionName}";
            }

            // Value-type fields come back boxed, so a zero double is still non-null and ends the
            // search here; only null strings and missing fields fall through.
            var value = TryGetValue(this, sField);
            if (value != null)
            {
                return value;
            }

            value = TryGetValue(_corridorSolid, sField);
            if (value != null)
            {
                return value;
            }

            // Volume-file names carry the REB prefix, so it is cut off before the lookup; e.g.
            // cpiREBMasse becomes REBMasse, then Masse on the volume element.
            if (sField.StartsWith(REB))
            {
                value = TryGetValue(_volumeFileElement, sField.Substring(REB.Length));

                if (value != null)
                {
                    return value;
                }
            }

            return null;
        }
        /// <summary>
        /// Only an exact lowercase cpi prefix is removed; any other name is returned unchanged.
        /// </summary>
        public static string TrimCPI(string str)
        {
            if (str.StartsWith(CPI))
            {
                return str.Substring(CPI.Length);
            }

            return str;
        }
        #endregion
        #endregion
    }
}
