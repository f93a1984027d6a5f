// Stand-in for the Civil 3D .NET API (Autodesk.Civil.Settings): the drawing settings, kept as one object of the
// drawing (made when first asked for): ambient number formats of stations, distances and grades, and the
// abbreviations of alignment geometry points.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil
{
    public enum LinearUnitType { Millimeter = 1, Centimeter = 2, Meter = 3, Kilometer = 4, Foot = 30, Inch = 31, Mile = 33 }
    public enum GradeFormatType { Percent = 1, Decimal = 2, Prom = 3 }
    public enum StyleConflictResolverType { Override = 0, Rename = 1, UseExistingStyle = 2 }
    public enum AngleUnitType { Radian = 1, Degree = 2, Grad = 3 }
    public enum AngleFormatType { DecimalDegrees = 1, DegreesMinutesSeconds = 2, DegreesMinutesSecondsSpaced = 3, DegreesDecimalMinutes = 4 }
}

namespace Autodesk.Civil.Settings
{
    public enum AbbreviationAlignmentEnhancedType
    {
        AlignmentBeginning, AlignmentEnd, TangentTangentIntersect, TangentCurveIntersect, CurveTangentIntersect,
        CurveCurveIntersect, CurveCenter, ReverseCurveIntersect
    }

    public class SettingsRoot
    {
        private readonly Database _db;
        internal SettingsRoot(Database db) { _db = db; }
        public SettingsDrawing DrawingSettings
            => CivilDb.All<SettingsDrawing>(_db).FirstOrDefault() ?? (SettingsDrawing)CivilDb.Add(_db, new SettingsDrawing()).GetObject(OpenMode.ForRead);
    }

    public partial class SettingsDrawing : DBObject
    {
        private SettingsAmbient _ambientSettings = new SettingsAmbient();
        private SettingsAbbreviation _abbreviationsSettings = new SettingsAbbreviation();
        public SettingsAmbient AmbientSettings => _ambientSettings;
        public SettingsAbbreviation AbbreviationsSettings => _abbreviationsSettings;
        private SettingsUnitZone _unitZoneSettings = new SettingsUnitZone();
        public SettingsUnitZone UnitZoneSettings => _unitZoneSettings;
    }

    public enum DrawingUnitType { Feet = 1, Meters = 2 }

    public class SettingsUnitZone
    {
        /// <summary>
        /// Every drawing starts in meters here, while Civil 3D takes this value from the drawing's
        /// own unit settings.
        /// </summary>
        public DrawingUnitType DrawingUnits { get; set; } = DrawingUnitType.Meters;
    }

    public class SettingsAmbient
    {
        private SettingsStation _station = new SettingsStation();
        private SettingsDistance _distance = new SettingsDistance();
        private SettingsGrade _grade = new SettingsGrade();
        public SettingsStation Station => _station;
        public SettingsDistance Distance => _distance;
        public SettingsGrade Grade => _grade;
        private SettingsAngle _angle = new SettingsAngle();
        public SettingsAngle Angle => _angle;

        public abstract class SettingsUnitFormatNumber<TUnit, TFormat> : SettingsFormatNumber
        {
            private Property<TUnit> _unit;
            private Property<TFormat> _format;
            protected SettingsUnitFormatNumber(TUnit unit, TFormat format) { _unit = new Property<TUnit>(unit); _format = new Property<TFormat>(format); }
            public Property<TUnit> Unit => _unit;
            public Property<TFormat> Format => _format;
        }

        public class SettingsAngle : SettingsUnitFormatNumber<AngleUnitType, AngleFormatType>
        {
            public SettingsAngle() : base(AngleUnitType.Degree, AngleFormatType.DecimalDegrees) { }
        }

        /// <summary>A number format: decimal places, decimal character and digit grouping character.</summary>
        public abstract class SettingsFormatNumber
        {
            private Property<int> _precision = new Property<int>(2);
            private Property<string> _decimalCharacter = new Property<string>(".");
            private Property<string> _digitGroupingCharacter = new Property<string>(string.Empty);
            public Property<int> Precision => _precision;
            public Property<string> DecimalCharacter => _decimalCharacter;
            public Property<string> DigitGroupingCharacter => _digitGroupingCharacter;
        }

        public class SettingsStation : SettingsFormatNumber { }

        public class SettingsDistance : SettingsFormatNumber
        {
            private Property<LinearUnitType> _unit = new Property<LinearUnitType>(LinearUnitType.Meter);
            public Property<LinearUnitType> Unit => _unit;
        }

        public class SettingsGrade : SettingsFormatNumber
        {
            private Property<GradeFormatType> _format = new Property<GradeFormatType>(GradeFormatType.Percent);
            public Property<GradeFormatType> Format => _format;
        }
    }

    public class SettingsAbbreviation
    {
        private SettingsAbbreviationAlignmentEnhanced _alignmentGeoPointEntityData = new SettingsAbbreviationAlignmentEnhanced();
        public SettingsAbbreviationAlignmentEnhanced AlignmentGeoPointEntityData => _alignmentGeoPointEntityData;
    }

    public class SettingsAbbreviationAlignmentEnhanced
    {
        private Dictionary<AbbreviationAlignmentEnhancedType, string> _abbreviations = new Dictionary<AbbreviationAlignmentEnhancedType, string>();
        /// <summary>
        /// An abbreviation that has never been set returns the empty string in this stub, whereas a
        /// Civil 3D drawing starts with default abbreviations for these geometry points.
        /// </summary>
        public string GetAlignmentEnhancedAbbreviation(AbbreviationAlignmentEnhancedType type) => _abbreviations.TryGetValue(type, out var s) ? s : string.Empty;
        public void SetAlignmentEnhancedAbbreviation(AbbreviationAlignmentEnhancedType type, string newValue) => _abbreviations[type] = newValue;
    }
}
