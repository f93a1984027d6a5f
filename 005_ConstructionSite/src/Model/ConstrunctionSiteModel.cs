/*
 * View model for a dialog that places sign blocks along a picked curve. Most placement setters
 * raise PropertyChanged and then call AddTransiantGraphics, which redraws a transient preview
 * through a BlocksOnEntity instance. That instance exists only after SelectedObjectid has been
 * assigned, and each assignment makes a fresh one. The parameterless constructor loads the
 * last-used values from application settings for a new insertion. The other two constructors
 * rebuild an existing placement for editing, either from an extension dictionary or from explicit
 * arguments. PickEntity chooses the curve, InsterBlocks commits the blocks and stores the
 * settings, and SaveSettings writes the defaults back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ConstructionSite.BlocksHelpers;
using ConstructionSite.Helpers;
using System.ComponentModel;
using System.Windows;
using static ConstructionSite.ExtendedData.ExtensionDataHelper;

namespace ConstructionSite.Model
{
    public partial class ConstrunctionSiteModel : INotifyPropertyChanged
    {
        private BlockEntity _selectedSign;
        private CurveHelper _Curve;
        private ReferencePointType _selectedReferencePoint;
        private bool _IsInvert;
        private bool _IsCurveAngle;
        private bool _isCompleteLength { get; set; }
        private Visibility _isHideStartEnd { get; set; }
        /// <summary>
        /// Null until a curve id is assigned; AddTransiantGraphics checks for that, so setters run
        /// during construction draw nothing until SelectedObjectid is set.
        /// </summary>
        private BlocksOnEntity blockOnEntity;
        public IEnumerable<BlockEntity> AllSigns { get; }
        public BlockEntity SelectedSign { get => _selectedSign; set { _selectedSign = value; NotifyPropertyChanged("SelectedSign"); AddTransiantGraphics(); } }

        /// <summary>
        /// A new BlocksOnEntity replaces the old one here, which is why PickEntity clears the
        /// preview before it reassigns the id.
        /// </summary>
        public ObjectId SelectedObjectid { get => _SelectedObjectid; set { _SelectedObjectid = value; NotifyPropertyChanged("SelectedObjectid"); blockOnEntity = new BlocksOnEntity(); } }
        public CurveHelper CurveH { get => _Curve; set { _Curve = value; NotifyPropertyChanged("CurveH"); AddTransiantGraphics(); } }
        /// <summary>
        /// Drives the start/end distance inputs: true hides them and tells the curve helper to use
        /// the whole length; false shows them again.
        /// </summary>
        public bool IsCompleteLength
        {
            get => _isCompleteLength;
            set
            {
                _isCompleteLength = value; NotifyPropertyChanged("IsCompleteLength");
                IsHideStartEnd = _isCompleteLength ? Visibility.Hidden : Visibility.Visible;
                // CurveH is null until a curve has been picked or restored, so the flag is only
                // passed on when a helper exists.
                if (CurveH != null)
                {
                    CurveH.SetStartEndDistance(value);
                }
                NotifyPropertyChanged("IsHideStartEnd");
                NotifyPropertyChanged("CurveH");
                // The preview is redrawn last, after the curve helper has its new distances.
                AddTransiantGraphics();
            }
        }
        public Visibility IsHideStartEnd { get => _isHideStartEnd; set { _isHideStartEnd = value; NotifyPropertyChanged("IsHideStartEnd"); } }
        public ReferencePointType SelectedReferencePoint { get => _selectedReferencePoint; set { _selectedReferencePoint = value; NotifyPropertyChanged("SelectedReferencePoint"); AddTransiantGraphics(); } }
        private double _interval { get; set; }
        public double Interval { get => _interval; set { _interval = value; NotifyPropertyChanged("Interval"); AddTransiantGraphics(); } }
        private double _xoffset { get; set; }
        public double Xoffset { get => _xoffset; set { _xoffset = value; NotifyPropertyChanged("Xoffset"); AddTransiantGraphics(); } }
        private double _yOffset { get; set; }
        public double YOffset { get => _yOffset; set { _yOffset = value; NotifyPropertyChanged("YOffset"); AddTransiantGraphics(); } }
        public bool IsInvert { get => _IsInvert; set { _IsInvert = value; NotifyPropertyChanged("IsInvert"); AddTransiantGraphics(); } }
        public bool IsCurveAngle { get => _IsCurveAngle; set { _IsCurveAngle = value; NotifyPropertyChanged("IsCurveAngle"); AddTransiantGraphics(); } }
        private double _rotationAngle { get; set; }
        public double RotationAngle { get => _rotationAngle; set { _rotationAngle = value; NotifyPropertyChanged("RotationAngle"); AddTransiantGraphics(); } }

        private int _addInterval { get; set; }

        public int AddInterval { get => _addInterval; set { _addInterval = value; NotifyPropertyChanged("AddInterval"); AddTransiantGraphics(); } }

        private int _skipInterval { get; set; }

        public int SkipInterval { get => _skipInterval; set { _skipInterval = value; NotifyPropertyChanged("SkipInterval"); AddTransiantGraphics(); } }
        private int _skipInStart { get; set; }

        public int SkipInStart { get => _skipInStart; set { _skipInStart = value; NotifyPropertyChanged("SkipInStart"); AddTransiantGraphics(); } }
        private int _skipInEnd { get; set; }

        public int SkipInEnd { get => _skipInEnd; set { _skipInEnd = value; NotifyPropertyChanged("SkipInEnd"); AddTransiantGraphics(); } }

        private int _removeBlockInStart { get; set; }

        public int RemoveBlockInStart { get => _removeBlockInStart; set { _removeBlockInStart = value; NotifyPropertyChanged("RemoveBlockInStart"); AddTransiantGraphics(); } }
        private int _removeBlockInEnd { get; set; }

        public int RemoveBlockInEnd { get => _removeBlockInEnd; set { _removeBlockInEnd = value; NotifyPropertyChanged("RemoveBlockInEnd"); AddTransiantGraphics(); } }

        /// <summary>
        /// Null for a new insertion; both edit constructors fill it with the id stored for the
        /// placement being edited.
        /// </summary>
        public int? uniqueID { get; set; }
        private string _okConten { get; set; }
        public string OkContent { get => _okConten; set { _okConten = value; NotifyPropertyChanged("OkContent"); } }
        private string _title { get; set; }
        public string Title { get => _title; set { _title = value; NotifyPropertyChanged("Title"); } }
        /// <summary>
        /// When true, AddTransiantGraphics does nothing, so a model built only to refresh an
        /// existing placement never draws a preview.
        /// </summary>
        private bool IsRefresh { get; set; }

        /// <summary>
        /// Builds a model for a new insertion from saved settings; no curve id is set here, so no
        /// preview appears until PickEntity runs.
        /// </summary>
        public ConstrunctionSiteModel()
        {
            IsRefresh = false;
            AllSigns = BlockReader.AddOrReadTemp();
            // An empty saved name falls back to the first sign. A name that matches no sign leaves
            // SelectedSign null.
            SelectedSign = Properties.Settings.Default.TrafficSign == "" ? AllSigns.FirstOrDefault() : AllSigns.FirstOrDefault(s => s.Name == Properties.Settings.Default.TrafficSign);
            // Enum.Parse throws if the saved string is not a ReferencePointType member name.
            SelectedReferencePoint = (ReferencePointType)Enum.Parse(typeof(ReferencePointType), Properties.Settings.Default.ReferencePoint);
            Interval = Properties.Settings.Default.Interval;
            Xoffset = Properties.Settings.Default.Xoffset;
            YOffset = Properties.Settings.Default.Yoffset;
            IsInvert = Properties.Settings.Default.Invert;
            IsCurveAngle = Properties.Settings.Default.DirectionAngle;
            RotationAngle = Properties.Settings.Default.Angle;
            SkipInterval = Properties.Settings.Default.SkipInterval;
            AddInterval = Properties.Settings.Default.AddInterval;
            SkipInStart = Properties.Settings.Default.SkipInStart;
            SkipInEnd = Properties.Settings.Default.SkipInEnd;
            Title = Properties.Resources.Heading;
            OkContent = Properties.Resources.Insert;
            uniqueID = null;
        }
        /// <summary>
        /// Restores a placement for editing from its stored extension data; isRefresh is applied
        /// first so every later setter already sees it.
        /// </summary>
        public ConstrunctionSiteModel(AutoCAD.Extensions.DatabaseServices.ExtensionDictionary extData, bool IsReadSigns, bool isRefresh)
        {
            IsRefresh = isRefresh;
            // A placeholder that only carries the stored name. If IsReadSigns is true it is
            // swapped for the matching library entry; otherwise AllSigns stays null.
            SelectedSign = new BlockEntity();

            SelectedSign.Name = extData.Get<string>("Name");
            SelectedReferencePoint = (ReferencePointType)extData.Get<int>("SelectedReferencePoint");
            Interval = extData.Get<double>("Interval");
            Xoffset = extData.Get<double>("Xoffset");
            IsInvert = extData.Get<bool>("IsInvert");
            IsCurveAngle = extData.Get<bool>("IsCurveAngle");
            RotationAngle = extData.Get<double>("RotationAngle");
            YOffset = extData.Get<double>("YOffset");
            SkipInterval = extData.Get<int>("SkipInterval");
            AddInterval = extData.Get<int>("AddInterval");
            SkipInStart = extData.Get<int>("SkipInStart");
            SkipInEnd = extData.Get<int>("SkipInEnd");
            // From this point blockOnEntity exists, so the following setters can draw a preview
            // unless IsRefresh is set.
            SelectedObjectid = extData.Get<ObjectId>("SelectedObjectid");

            double StartDist = extData.Get<double>("StartDistance");
            double EndDist = extData.Get<double>("EndDistance");

            // The helper is built with the IsCompleteLength field as it stands now, which is
            // false. The next line then applies the stored flag through the setter, which passes
            // it on to SetStartEndDistance.
            CurveH = new CurveHelper(SelectedObjectid, StartDist, EndDist, IsCompleteLength);
            IsCompleteLength = extData.Get<bool>("IsCompleteLength");

            if (IsReadSigns)
            {
                AllSigns = BlockReader.AddOrReadTemp();
                // The result is null if the stored name is no longer among the signs.
                SelectedSign = AllSigns.FirstOrDefault(s => s.Name == SelectedSign.Name);
            }
            Title = Properties.Resources.Edit;
            OkContent = Properties.Resources.Edit;
            uniqueID = extData.Get<int>("uniqueid");
        }
        /// <summary>
        /// Same edit-mode rebuild as the dictionary constructor, but from explicit values;
        /// IsCompleteLength is not taken as an argument and keeps its default.
        /// </summary>
        public ConstrunctionSiteModel(string selectedSign, ReferencePointType selectedReferencePoint, double interval, double xoffset, double yoffset, bool isInvert, bool isCurveAngle, double rotationAngle, ObjectId selectedobject, bool IsReadSigns, int UniqueID, int skipInterval, int addInterval, int skipInstart, int skipInEnd, double startdistance, double enddistance, bool isRefresh)
        {
            IsRefresh = isRefresh;
            SelectedSign = new BlockEntity(selectedSign);
            SelectedReferencePoint = selectedReferencePoint;
            Interval = interval;
            Xoffset = xoffset;
            IsInvert = isInvert;
            IsCurveAngle = isCurveAngle;
            RotationAngle = rotationAngle;
            YOffset = yoffset;
            SkipInterval = skipInterval;
            AddInterval = addInterval;
            SkipInStart = skipInstart;
            SkipInEnd = skipInEnd;
            SelectedObjectid = selectedobject;
            // The curve id is assigned first, so this helper and the preview use the fresh
            // BlocksOnEntity.
            CurveH = new CurveHelper(SelectedObjectid, startdistance, enddistance);
            if (IsReadSigns)
            {
                AllSigns = BlockReader.AddOrReadTemp();
                SelectedSign = AllSigns.FirstOrDefault(s => s.Name == selectedSign);
            }
            Title = Properties.Resources.Edit;
            OkContent = Properties.Resources.Edit;
            uniqueID = UniqueID;
        }
        /// <summary>
        /// Passes every current placement setting to BlocksOnEntity; it is called from most
        /// setters, so each edit redraws the preview at once.
        /// </summary>
        public void AddTransiantGraphics()
        {
            if (blockOnEntity != null && !IsRefresh)
            {
                blockOnEntity.AddTransientGraphics(CurveH, Interval, Xoffset, YOffset, IsInvert, IsCurveAngle, RotationAngle, SelectedReferencePoint, SelectedSign, SkipInterval, AddInterval, SkipInStart, SkipInEnd);
            }
        }
        public void RemoveGraphics()
        {
            try
            {
                // Called even when blockOnEntity may still be null; any exception is ignored.
                blockOnEntity.RemoveGraphics();
            }
            catch { }
        }
        /// <summary>
        /// Places the blocks, tags the source curve, then stores this model's settings with the
        /// placed set. A failure is written to the command line.
        /// </summary>
        public void InsterBlocks(string Name, ObjectId PreviousLayerId, bool IsZoom = true)
        {

            try
            {
                // The final false and the Name and PreviousLayerId arguments are forwarded
                // unchanged. The returned id identifies the placed set and is needed for the
                // AddData call below.
                var pid = blockOnEntity.AddBlocksOnEntity(CurveH, Interval, Xoffset, YOffset, IsInvert, IsCurveAngle, RotationAngle, SelectedSign.Name, SelectedReferencePoint, SkipInterval, AddInterval, SkipInStart, SkipInEnd, Name, PreviousLayerId, IsZoom, false);
                // The curve is tagged before the settings are stored because AddData links them
                // through the unique id this call returns.
                var uniqueid = AddDataToCurve(SelectedObjectid);
                AddData(pid, this, uniqueid);
            }
            catch (Exception ex)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nError: " + ex.Message + "\n");
            }


        }
        /// <summary>
        /// Asks the user for a curve and, on success, rebuilds the helper and preview for it;
        /// cancelling keeps the previous curve.
        /// </summary>
        public void PickEntity()
        {


            try
            {
                RemoveGraphics();
                var ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                PromptEntityResult per;
                var options = new PromptEntityOptions("Select Curve");

                options.SetRejectMessage("Selected object is not supported!");
                // The true argument means exact match, so only these listed classes are accepted
                // and subclasses of them are not.
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Circle), true);
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Arc), true);
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline2d), true);
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline3d), true);
                options.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Line), true);
              
                options.AddAllowedClass(typeof(Autodesk.Civil.DatabaseServices.Alignment), true);
                options.AddAllowedClass(typeof(Autodesk.Civil.DatabaseServices.FeatureLine), true);


                per = ed.GetEntity(options);
                // Any status but OK, such as a cancel, leaves the current selection unchanged.
                if (per.Status != PromptStatus.OK)
                    return;
                // The id must be set before CurveH. Its setter creates the BlocksOnEntity that the
                // CurveH setter then uses to draw the preview.
                SelectedObjectid = per.ObjectId;
                CurveH = new CurveHelper(SelectedObjectid);
            }
            catch { }

        }
        /// <summary>
        /// Writes the current values as defaults for the next new insertion. IsCompleteLength and
        /// the RemoveBlockInStart/End counts are not saved.
        /// </summary>
        public void SaveSettings()
        {
            // A missing sign is saved as an empty name, which the parameterless constructor reads
            // back as the first sign.
            Properties.Settings.Default.TrafficSign = SelectedSign != null ? SelectedSign.Name : "";
            Properties.Settings.Default.ReferencePoint = SelectedReferencePoint.ToString();
            Properties.Settings.Default.Interval = Interval;
            Properties.Settings.Default.Xoffset = Xoffset;
            Properties.Settings.Default.Yoffset = YOffset;
            Properties.Settings.Default.Invert = IsInvert;
            Properties.Settings.Default.DirectionAngle = IsCurveAngle;
            Properties.Settings.Default.Angle = RotationAngle;
            Properties.Settings.Default.SkipInterval = SkipInterval;
            Properties.Settings.Default.AddInterval = AddInterval;
            Properties.Settings.Default.SkipInEnd = SkipInEnd;
            Properties.Settings.Default.SkipInStart = SkipInStart;
            Properties.Settings.Default.Save();
        }
        #region Notify Formatic Property
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is given, but every call in
        /// this class passes the name explicitly.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion  

    }
}
