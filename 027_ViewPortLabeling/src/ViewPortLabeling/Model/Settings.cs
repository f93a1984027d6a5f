/*
 * Holds the grid-labeling options for one viewport, built either from saved application defaults
 * for a new grid or from values read back from an extension dictionary when editing. Most property
 * setters raise PropertyChanged so subscribers see each change. The Layer, TextStyle and
 * ViewPortID setters also refresh their derived name or handle. Layer and text style are picked
 * from lookups of current layers and styles, falling back to the first entry when the stored name
 * is absent. SaveSettings writes the choices back as defaults, and CalculateStartPoint derives the
 * start point from the viewport geometry and the X/Y distances.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ViewPortLabeling.Helpers;
using ViewPortLabeling.Properties;

namespace ViewPortLabeling.Model
{
    public partial class Settings : INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// Creates settings for a new grid. The order of steps matters: each lookup is filled
        /// before its id property is set, and vpgeometry and the distances are set before
        /// CalculateStartPoint runs.
        /// </summary>
        public Settings(ObjectId viewPortID)
        {
            // Each new grid gets a fresh GUID, while the edit constructor reads the existing one
            // back.
            GridID = Guid.NewGuid().ToString();
            // Enum.Parse throws an ArgumentException if the saved string is not a GridType name.
            GridSymbol = (GridType)Enum.Parse(typeof(GridType), AppSettings.Default.GridSymbol);
            // AllLayers must be loaded before Layer is assigned, because the Layer setter indexes
            // AllLayers to fill LayerName.
            AllLayers = CivilHelper.GetLayerIDS();
            // Falls back to the first layer when the saved name is not in the drawing. First()
            // throws if no layers are returned.
            Layer = (ObjectId<LayerTableRecord>)(AllLayers.ContainsValue(AppSettings.Default.LayerName) ? AllLayers.FirstOrDefault(l => l.Value == AppSettings.Default.LayerName).Key : AllLayers.First().Key);
            TextStyles = CivilHelper.GetTextStyles();
            // Same fallback as for layers; TextStyles must be filled first because the TextStyle
            // setter looks up TextStyleName in it.
            TextStyle = TextStyles.ContainsValue(AppSettings.Default.TextStyle) ? TextStyles.First(t => t.Value == AppSettings.Default.TextStyle).Key : TextStyles.First().Key;
            ViewPortID = viewPortID;
            // Must exist before CalculateStartPoint, which reads vpgeometry.viewport.
            vpgeometry = new ViewPortGeometry(viewPortID);
            GridLength = AppSettings.Default.GridLength;
            DistanceInX = AppSettings.Default.DistanceX;
            DistanceInY = AppSettings.Default.DistanceY;
            ScaleLength = AppSettings.Default.ScaleLength;
            TextHeight = AppSettings.Default.TextHeight;
            scaleLocationTop = (ScaleLocation)Enum.Parse(typeof(ScaleLocation), AppSettings.Default.ScaleLocationTop);
            scaleLocationButtom = (ScaleLocation)Enum.Parse(typeof(ScaleLocation), AppSettings.Default.ScaleLocationButtom);
            scaleLocationLeft = (ScaleLocation)Enum.Parse(typeof(ScaleLocation), AppSettings.Default.ScaleLocationLeft);
            scaleLocationRight = (ScaleLocation)Enum.Parse(typeof(ScaleLocation), AppSettings.Default.ScaleLocationRight);
            YesNoTopLeft = (YesNo)Enum.Parse(typeof(YesNo), AppSettings.Default.YesNoTopLeft);
            YesNoTopRight = (YesNo)Enum.Parse(typeof(YesNo), AppSettings.Default.YesNoTopRight);
            YesNoButtomLeft = (YesNo)Enum.Parse(typeof(YesNo), AppSettings.Default.YesNoButtomLeft);
            YesNoButtomRight = (YesNo)Enum.Parse(typeof(YesNo), AppSettings.Default.YesNoButtomRight);
            // Runs after DistanceInX and DistanceInY are set, since both feed the start-point
            // calculation.
            CalculateStartPoint();

            // The button text tells apart creating a new grid from editing an existing one.
            OkButtonText = Resources.Create;
        }
        /// <summary>
        /// Rebuilds settings for editing from stored entries. Enums come back as ints and are cast,
        /// so a stored value outside the enum still casts without error. Only names are restored
        /// for layer and style, because the lookups are still null here and the id setters would
        /// fail.
        /// </summary>
        public Settings(ExtensionDictionary extData)
        {
            OkButtonText = Resources.Edit;
            YesNoTopLeft = (YesNo)extData.Get<int>("YesNoTopLeft");
            YesNoTopRight = (YesNo)extData.Get<int>("YesNoTopRight");
            YesNoButtomLeft = (YesNo)extData.Get<int>("YesNoButtomLeft");
            YesNoButtomRight = (YesNo)extData.Get<int>("YesNoButtomRight");
            scaleLocationTop = (ScaleLocation)extData.Get<int>("scaleLocationTop");
            scaleLocationButtom = (ScaleLocation)extData.Get<int>("scaleLocationButtom");
            scaleLocationLeft = (ScaleLocation)extData.Get<int>("scaleLocationLeft");
            scaleLocationRight = (ScaleLocation)extData.Get<int>("scaleLocationRight");
            DistanceInX = extData.Get<double>("DistanceInX");
            DistanceInY = extData.Get<double>("DistanceInY");
            StartX = extData.Get<double>("StartX");
            StartY = extData.Get<double>("StartY");
            GridLength = extData.Get<double>("GridLength");
            TextStyleName = extData.Get<string>("TextStyleName");
            TextHeight = extData.Get<double>("TextHeight");
            GridSymbol = (GridType)extData.Get<int>("GridSymbol");
            ScaleLength = extData.Get<double>("ScaleLength");
            LayerName = extData.Get<string>("LayerName");
            // The ViewPortID setter also fills ViewPortHandleID, which UpdateSettings uses to
            // re-resolve the id.
            ViewPortID = extData.Get<ObjectId>("ViewPortID");
            GridID = extData.Get<string>("GridID");

            // Turns the stored names and handle into live ids and reloads the lookups.
            UpdateSettings();
        }
        #endregion Constructors
        #region Properties
        public YesNo YesNoTopLeft { get { return _YesNoTopLeft; } set { _YesNoTopLeft = value; NotifyPropertyChanged(nameof(YesNoTopLeft)); } }
        YesNo _YesNoTopLeft;
        public YesNo YesNoTopRight { get { return _YesNoTopRight; } set { _YesNoTopRight = value; NotifyPropertyChanged(nameof(YesNoTopRight)); } }
        YesNo _YesNoTopRight;
        public YesNo YesNoButtomLeft { get { return _YesNoButtomLeft; } set { _YesNoButtomLeft = value; NotifyPropertyChanged(nameof(YesNoButtomLeft)); } }
        YesNo _YesNoButtomLeft;
        public YesNo YesNoButtomRight { get { return _YesNoButtomRight; } set { _YesNoButtomRight = value; NotifyPropertyChanged(nameof(YesNoButtomRight)); } }
        YesNo _YesNoButtomRight;
        public ScaleLocation scaleLocationTop { get { return _scaleLocationTop; } set { _scaleLocationTop = value; NotifyPropertyChanged(nameof(scaleLocationTop)); } }
        ScaleLocation _scaleLocationTop;
        public ScaleLocation scaleLocationButtom { get { return _scaleLocationButtom; } set { _scaleLocationButtom = value; NotifyPropertyChanged(nameof(scaleLocationButtom)); } }
        ScaleLocation _scaleLocationButtom;
        public ScaleLocation scaleLocationLeft { get { return _scaleLocationLeft; } set { _scaleLocationLeft = value; NotifyPropertyChanged(nameof(scaleLocationLeft)); } }
        ScaleLocation _scaleLocationLeft;
        public ScaleLocation scaleLocationRight { get { return _scaleLocationRight; } set { _scaleLocationRight = value; NotifyPropertyChanged(nameof(scaleLocationRight)); } }
        ScaleLocation _scaleLocationRight;
        public double DistanceInX { get { return _distanceInX; } set { _distanceInX = value; NotifyPropertyChanged(nameof(DistanceInX)); } }
        double _distanceInX;
        public double DistanceInY { get { return _distanceInY; } set { _distanceInY = value; NotifyPropertyChanged(nameof(DistanceInY)); } }
        double _distanceInY;
        public double StartX { get { return _StartX; } set { _StartX = value; NotifyPropertyChanged(nameof(StartX)); } }
        double _StartX;
        public double StartY { get { return _StartY; } set { _StartY = value; NotifyPropertyChanged(nameof(StartY)); } }
        double _StartY;
        public double GridLength { get { return _gridLength; } set { _gridLength = value; NotifyPropertyChanged(nameof(GridLength)); } }
        double _gridLength;
        /// <summary>
        /// Throws KeyNotFoundException if TextStyles is null or does not contain the id.
        /// TextStyleName is derived from it.
        /// </summary>
        public ObjectId TextStyle { get { return _textStyle; } set { _textStyle = value; NotifyPropertyChanged(nameof(TextStyle)); TextStyleName = TextStyles[_textStyle]; NotifyPropertyChanged(nameof(TextStyleName)); } }
        /// <summary>
        /// Plain auto-property with no notification; the edit constructor sets it directly before
        /// any lookup exists.
        /// </summary>
        public string TextStyleName { get; set; }
        public double TextHeight { get { return _textHeight; } set { _textHeight = value; NotifyPropertyChanged(nameof(TextHeight)); } }
        double _textHeight;
        public GridType GridSymbol { get { return _GridSymbol; } set { _GridSymbol = value; NotifyPropertyChanged(nameof(GridSymbol)); } }
        /// <summary>
        /// Starts at the enum's zero value until a constructor assigns it.
        /// </summary>
        GridType _GridSymbol = new GridType();
        public double ScaleLength { get { return _scaleLength; } set { _scaleLength = value; NotifyPropertyChanged(nameof(ScaleLength)); } }
        double _scaleLength;
        /// <summary>
        /// Same pattern as TextStyle: AllLayers must hold the id, and LayerName is kept in step.
        /// </summary>
        public ObjectId<LayerTableRecord> Layer { get { return _Layer; } set { _Layer = value; NotifyPropertyChanged(nameof(Layer)); LayerName = AllLayers[_Layer];NotifyPropertyChanged(nameof(LayerName)); } }
        public string LayerName { get; set; }
        /// <summary>
        /// Keeps ViewPortHandleID matching the id's handle, so the viewport can be found again from
        /// the handle string.
        /// </summary>
        public ObjectId ViewPortID { get { return _ViewPortID; } set { _ViewPortID = value; NotifyPropertyChanged(nameof(ViewPortID)); ViewPortHandleID = _ViewPortID.Handle.ToString(); NotifyPropertyChanged(nameof(ViewPortHandleID)); } }
        public string ViewPortHandleID { get { return _ViewPortHandleID; } set { _ViewPortHandleID = value; NotifyPropertyChanged(nameof(ViewPortHandleID)); } }
        string _ViewPortHandleID;
        public string GridID { get; set; }
        public Dictionary<ObjectId, string> TextStyles { get { return _textStyles; } set { _textStyles = value; NotifyPropertyChanged(nameof(TextStyles)); } }
        public Dictionary<ObjectId, string> AllLayers { get; set; }
        /// <summary>
        /// Private geometry of the viewport, used by CalculateStartPoint. It is only created in the
        /// first constructor and in UpdateSettings when a handle is present.
        /// </summary>
        ViewPortGeometry vpgeometry { get; set; }
        public string OkButtonText { get { return _OkButtonText; } set { _OkButtonText = value; NotifyPropertyChanged(nameof(OkButtonText)); } }
        string _OkButtonText;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Stores the current choices as defaults for the next new grid. Enums are saved by name so
        /// the first constructor's Enum.Parse can read them back, and layer and style are saved by
        /// name through the lookups. StartX, StartY, GridID and the viewport are per-grid and are
        /// not saved.
        /// </summary>
        public void SaveSettings()
        {
            AppSettings.Default.GridSymbol = GridSymbol.ToString();
            AppSettings.Default.GridLength = GridLength;
            AppSettings.Default.LayerName = AllLayers[Layer];
            AppSettings.Default.TextStyle = TextStyles[TextStyle];
            AppSettings.Default.DistanceX = DistanceInX;
            AppSettings.Default.DistanceY = DistanceInY;
            AppSettings.Default.ScaleLength = ScaleLength;
            AppSettings.Default.TextHeight = TextHeight;
            AppSettings.Default.ScaleLocationTop = scaleLocationTop.ToString();
            AppSettings.Default.ScaleLocationButtom = scaleLocationButtom.ToString();
            AppSettings.Default.ScaleLocationLeft = scaleLocationLeft.ToString();
            AppSettings.Default.ScaleLocationRight = scaleLocationRight.ToString();
            AppSettings.Default.YesNoTopLeft = YesNoTopLeft.ToString();
            AppSettings.Default.YesNoTopRight = YesNoTopRight.ToString();
            AppSettings.Default.YesNoButtomLeft = YesNoButtomLeft.ToString();
            AppSettings.Default.YesNoButtomRight = YesNoButtomRight.ToString();
            AppSettings.Default.Save();
        }
        public void CalculateStartPoint()
        {
            // Matrix taken from the viewport, which maps paper-space points to model space.
            var MatrixFromPaperTOModelSPace = Transformation.GetMatrixFromPaperSpaceToModelSpace(vpgeometry.viewport);
            // The X and Y distances are converted into paper-space lengths for this viewport
            // before the start point is located.
            var LengthX = Transformation.GetLengthInPaperSpaceFromModelSpace(vpgeometry.viewport, DistanceInX);
            var LengthY = Transformation.GetLengthInPaperSpaceFromModelSpace(vpgeometry.viewport, DistanceInY);
            // LabelingHelper locates the start from the lengths and geometry, and the result is
            // then mapped through the paper-to-model matrix despite the variable name.
            var StartInPaperSpace = LabelingHelper.GetStartInfo(LengthX, LengthY, vpgeometry).TransformBy(MatrixFromPaperTOModelSPace);
            // Math.Round uses banker's rounding, so 12.5 becomes 12 and 13.5 becomes 14.
            StartX = Math.Round(StartInPaperSpace.X);
            StartY = Math.Round(StartInPaperSpace.Y);
        }
        /// <summary>
        /// Refreshes live references after the settings are loaded from storage.
        /// </summary>
        public void UpdateSettings()
        {
            // ObjectIds are valid only for a session, so the viewport is looked up again from its
            // persistent handle. With an empty handle, the existing ViewPortID and vpgeometry are
            // kept, and vpgeometry stays null after the edit constructor.
            if (!string.IsNullOrEmpty(ViewPortHandleID))
            {
                ViewPortID = CivilHelper.GetObjectIdFromHandle(ViewPortHandleID);
                vpgeometry = new ViewPortGeometry(ViewPortID);
            }
            // The lookups are reloaded so they reflect the layers and styles now in the drawing.
            AllLayers = CivilHelper.GetLayerIDS();
            // Resolves the stored name to an id, falling back to the first layer when the name no
            // longer exists.
            Layer = (ObjectId<LayerTableRecord>)(AllLayers.ContainsValue(LayerName) ? AllLayers.FirstOrDefault(l => l.Value == LayerName).Key : AllLayers.First().Key);
            TextStyles = CivilHelper.GetTextStyles();
            // Same name-to-id resolution as for layers; a missing style name falls back to the
            // first style.
            TextStyle = TextStyles.ContainsValue(TextStyleName) ? TextStyles.First(t => t.Value == TextStyleName).Key : TextStyles.First().Key;
        }
        #endregion Methods

        #region Eventhandler
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name when it is omitted, although every setter here passes
        /// nameof explicitly.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // A null event means there are no subscribers, so nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion Eventhandler
    }
}
