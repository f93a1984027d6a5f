/*
 * Holds the state of a bus-bay create or edit dialog as bindable properties, and each public
 * setter raises PropertyChanged so a WPF view can follow changes. The first constructor starts a
 * creation session from stored values: style names, a layer name, side, direction and link as
 * integers, and a CSV folder. The second starts an edit session from an existing bus-bay alignment
 * and its referenced alignment, and preselects the bay. Both constructors read style lists from
 * the working drawing's Civil document and load bay definitions from CSV files in a folder chosen
 * by GetCSVDirectory. CopyResourceFileToSpecialFolder seeds ResourceDir, which is that method's
 * fallback folder.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Utilities;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using BusBay.Model.Common;
using BusBay.Model.Properties;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace BusBay.Model.Model
{
    public class Settings : INotifyPropertyChanged
    {
        /// <summary>
        /// These backing members are private auto-properties rather than fields, and each one is
        /// read and written only through its matching public property.
        /// </summary>
        private string _alignmentStyle { get; set; }
        private string _alignmentLabelStyle { get; set; }
        private Common.Side _selectedSide { get; set; }
        private Common.Direction _selectedDirection { get; set; }
        private YesNO _dynamicLink { get; set; }
        private string _alignmentName { get; set; }
        private double _minValue { get; set; }
        private double _maxValue { get; set; }
        private bool _isEnable { get; set; }
        private string _okConten { get; set; }
        private string _title { get; set; }
        private string _folderDirectory { get; set; }
        private Visibility _isVisible { get; set; }
        private string _mainAlignmentName;
        private ObjectId<Alignment> _MainAlignment;
        private ObjectId<LayerTableRecord> _layerID;

        public event PropertyChangedEventHandler PropertyChanged;


        private ObservableCollection<BayDefination> _busBayTypes;
        private BayDefination _SelectedBusBay;
        private ImageSource _ImageSource;
        private double _pickedStation;

        /// <summary>
        /// Setting this also fills MainAlignmentName, MinValue and MaxValue from CivilHelper. Each
        /// of those setters already notifies, and the explicit calls here raise the same names a
        /// second time, so listeners must tolerate repeated notifications.
        /// </summary>
        public ObjectId<Alignment> MainAlignment
        {
            get { return _MainAlignment; }
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged(nameof(MainAlignment));
                MainAlignmentName = CivilHelper.GetAlignmentName(_MainAlignment);
                NotifyPropertyChanged(nameof(MainAlignmentName));
                // The tuple's Item1 becomes MinValue and Item2 becomes MaxValue.
                var t = CivilHelper.GetMinAndMaxValues(_MainAlignment);

                MinValue = t.Item1;
                NotifyPropertyChanged(nameof(MinValue));
                MaxValue = t.Item2;
                NotifyPropertyChanged(nameof(MaxValue));
            }
        }

        public string MainAlignmentName
        {
            get => _mainAlignmentName;
            set
            {
                _mainAlignmentName = value;
                NotifyPropertyChanged(nameof(MainAlignmentName));
            }
        }

        /// <summary>
        /// The lowercase name is the bound property name, so any binding path must match it
        /// exactly.
        /// </summary>
        public ObjectId<LayerTableRecord> layerID
        {
            get => _layerID;
            set
            {
                _layerID = value;
                NotifyPropertyChanged(nameof(layerID));
            }
        }


        /// <summary>
        /// Holds the list loaded from CSV. BusBayTypes is built as a new ObservableCollection over
        /// these elements, so adding or removing items in one collection does not change the other.
        /// </summary>
        public List<BayDefination> BusBayFromCSV { get; set; }

        public ObservableCollection<BayDefination> BusBayTypes
        {
            get => _busBayTypes;
            set
            {
                _busBayTypes = value;
                NotifyPropertyChanged(nameof(BusBayTypes));
            }
        }

        /// <summary>
        /// This has no setter and is filled only by the constructors. In the creation constructor,
        /// its first entry is the fallback style.
        /// </summary>
        public List<string> AlignmentStyles { get; }
        public string AlignmentStyle
        {
            get => _alignmentStyle;
            set
            {
                _alignmentStyle = value;
                NotifyPropertyChanged(nameof(AlignmentStyle));
            }
        }
        /// <summary>
        /// Only the creation constructor assigns this list and AlignmentLabelStyle, so both stay
        /// null in an edit session.
        /// </summary>
        public List<string> AlignmentLabelStyles { get; }
        public string AlignmentLabelStyle
        {
            get => _alignmentLabelStyle;
            set
            {
                _alignmentLabelStyle = value;
                NotifyPropertyChanged(nameof(AlignmentLabelStyle));
            }
        }
        public Common.Side SelectedSide
        {
            get => _selectedSide;
            set
            {
                _selectedSide = value;
                NotifyPropertyChanged(nameof(SelectedSide));
            }
        }
        /// <summary>
        /// A direction equal to Direction.In shows the _in image, and every other value shows the
        /// op image. The constructors set ImageSource to Main after this, so the direction image
        /// appears only on a later change.
        /// </summary>
        public Common.Direction SelectedDirection
        {
            get => _selectedDirection;
            set
            {
                _selectedDirection = value;
                NotifyPropertyChanged(nameof(SelectedDirection));
                if (_selectedDirection == Common.Direction.In)
                {
                    ImageSource = Resources._in.ToImageSource();
                }
                else
                {
                    ImageSource = Resources.op.ToImageSource();
                }
                NotifyPropertyChanged(nameof(ImageSource));
            }
        }

        public YesNO DynamicLink
        {
            get => _dynamicLink;
            set
            {
                _dynamicLink = value;
                NotifyPropertyChanged(nameof(DynamicLink));
            }
        }

        public string AlignmentName
        {
            get => _alignmentName;
            set
            {
                _alignmentName = value;
                NotifyPropertyChanged(nameof(AlignmentName));
            }
        }

        /// <summary>
        /// MinValue and MaxValue bound the station range. The edit constructor takes them from the
        /// referenced alignment's starting and ending stations.
        /// </summary>
        public double MinValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                NotifyPropertyChanged(nameof(MinValue));
            }
        }

        public double MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                NotifyPropertyChanged(nameof(MaxValue));
            }
        }

        public bool IsEnable
        {
            get => _isEnable;
            set
            {
                _isEnable = value;
                NotifyPropertyChanged(nameof(IsEnable));
            }
        }

        public string OkContent
        {
            get => _okConten;
            set
            {
                _okConten = value;
                NotifyPropertyChanged(nameof(OkContent));
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged(nameof(Title));
            }
        }

        public string FolderDirectory
        {
            get => _folderDirectory;
            set
            {
                _folderDirectory = value;
                NotifyPropertyChanged(nameof(FolderDirectory));
            }
        }

        public Visibility IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }

        public BayDefination SelectedBusBay
        {
            get => _SelectedBusBay;
            set
            {
                _SelectedBusBay = value;
                NotifyPropertyChanged(nameof(SelectedBusBay));
            }
        }

        public ImageSource ImageSource
        {
            get => _ImageSource;
            set
            {
                _ImageSource = value;
                NotifyPropertyChanged(nameof(ImageSource));
            }
        }

        public double PickedStation
        {
            get => _pickedStation;
            set
            {
                _pickedStation = value;
                NotifyPropertyChanged(nameof(PickedStation));
            }
        }

        /// <summary>
        /// The int arguments are cast to enums without any range check, so a number with no
        /// matching member is kept as it is. An empty or null style name falls back to the first
        /// entry of its list, and an empty list makes that index throw.
        /// </summary>
        public Settings(string InitailAlignmentStyle, string InitialAlignmentLabelStyle, string InitialLayer, int initialSide, int InitialDirection, string InitialDirectory, int dynamicLink)
        {
            var civilDocument = CivilDocument.GetCivilDocument(HostApplicationServices.WorkingDatabase);
            AlignmentName = Resources.BusBay;
            PickedStation = 0.0;
            AlignmentStyles = CivilHelper.GetAlignmentStyleNames(civilDocument);
            AlignmentLabelStyles = CivilHelper.GetAlignmentlabelSetNames(civilDocument);
            List<string> LayerNames = CivilHelper.GetLayerName();

            if (string.IsNullOrEmpty(InitailAlignmentStyle))
            {
                AlignmentStyle = AlignmentStyles[0];
            }
            else
            {
                AlignmentStyle = InitailAlignmentStyle;
            }

            if (string.IsNullOrEmpty(InitialAlignmentLabelStyle))
            {
                AlignmentLabelStyle = AlignmentLabelStyles[0];
            }
            else
            {
                AlignmentLabelStyle = InitialAlignmentLabelStyle;
            }

            // ss is InitialLayer when the drawing has a layer with that exact name, and null
            // otherwise.
            var ss = LayerNames.Where(l => l == InitialLayer).FirstOrDefault();
            layerID = CivilHelper.GetLayerIdByName(ss);
            MinValue = 0;
            // The range 0 to 1e10 accepts any station until MainAlignment is assigned, because
            // that setter replaces both bounds.
            MaxValue = 1e10;
            SelectedSide = (Common.Side)initialSide;
            SelectedDirection = (Common.Direction)InitialDirection;
            DynamicLink = (YesNO)dynamicLink;
            ImageSource = Resources.Main.ToImageSource();

            IsEnable = true;
            IsVisible = Visibility.Visible;

            OkContent = Resources.Create;
            Title = Resources.CreateBusBays;

            // FolderDirectory must be resolved before the CSV load, because both calls below read
            // from it.
            FolderDirectory = GetCSVDirectory(InitialDirectory);
            BusBayFromCSV = CSV.GetBusBays(FolderDirectory);
            BusBayTypes = new ObservableCollection<BayDefination>(BusBayFromCSV);
        }

        /// <summary>
        /// AlignmentName and PickedStation first get the creation defaults and are then overwritten
        /// from the existing bay. The MainAlignment setter computes MinValue and MaxValue, and the
        /// two lines after it replace them with the alignment's own stations.
        /// </summary>
        public Settings(BusBayMain busBay, Alignment BusBay, Alignment ReferencedAlignment, string InitialDirectory)
        {
            var civilDocument = CivilDocument.GetCivilDocument(HostApplicationServices.WorkingDatabase);
            AlignmentName = Resources.BusBay;
            PickedStation = 0.0;
            AlignmentStyles = CivilHelper.GetAlignmentStyleNames(civilDocument);
            AlignmentStyle = BusBay.StyleName;

            // The explicit conversions to ObjectId<T> come from the AutoCAD.Extensions library and
            // wrap the raw ObjectId of each entity.
            layerID = (ObjectId<LayerTableRecord>)BusBay.LayerId;

            MainAlignment = (ObjectId<Alignment>)ReferencedAlignment.ObjectId;
            MinValue = ReferencedAlignment.StartingStation;
            MaxValue = ReferencedAlignment.EndingStation;
            SelectedSide = busBay.Side;
            SelectedDirection = busBay.Direction;
            AlignmentName = BusBay.Name;
            PickedStation = busBay.PickedStation;
            DynamicLink = busBay.DynamicLink;
            ImageSource = Resources.Main.ToImageSource();

            // In edit mode IsEnable is set to false and IsVisible to Hidden, where creation sets
            // true and Visible.
            IsEnable = false;
            IsVisible = Visibility.Hidden;

            OkContent = Resources.Update;
            Title = Resources.EditBusBays;
            FolderDirectory = GetCSVDirectory(InitialDirectory);
            BusBayFromCSV = CSV.GetBusBays(busBay.Bay, FolderDirectory);
            BusBayTypes = new ObservableCollection<BayDefination>(BusBayFromCSV);
            // This picks the first loaded definition for which Equals returns true against
            // busBay.Bay. SelectedBusBay stays null if none matches.
            SelectedBusBay = BusBayTypes.Where(b => b.Equals(busBay.Bay)).FirstOrDefault();
        }
        /// <summary>
        /// For example, a whitespace string or a path that does not exist on disk returns
        /// ResourceDir (Roaming AppData\BusBay), while an existing folder is returned unchanged.
        /// </summary>
        private string GetCSVDirectory(string InitialDirectory)
        {
            // If empty or invalid, use default resource directory
            if (string.IsNullOrWhiteSpace(InitialDirectory) || !System.IO.Directory.Exists(InitialDirectory))
            {
                return ResourceDir;
            }
            return InitialDirectory;
        }

        /// <summary>
        /// This looks for a folder named Resources in the parent of the directory that holds the
        /// assembly containing CSV. Single throws if that folder is absent.
        /// </summary>
        public static void CopyResourceFileToSpecialFolder()
        {
            var buildDir = new DirectoryInfo(Path.GetDirectoryName(typeof(CSV).Assembly.Location));
            var sourceDir = buildDir.Parent.GetDirectories("Resources").Single();

            var resourceDir = ResourceDir;
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(resourceDir);

            var subDirs = sourceDir.GetDirectories();
            var files = sourceDir.GetFiles();

            // Only top-level files are copied. A file already present in ResourceDir is skipped,
            // so a copy the user has edited is kept.
            foreach (var file in files)
            {
                var temppath = Path.Combine(resourceDir, file.Name);
                if (!File.Exists(temppath))
                {
                    file.CopyTo(temppath, false);
                }
            }
        }
        public static string ResourceDir
        {
            // The path is rebuilt on every read from the roaming ApplicationData folder plus
            // BusBay. It is not cached, and the folder is not created here.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BusBay"); }
        }

        /// <summary>
        /// The null-conditional call makes this a no-op when nothing is subscribed. The caller's
        /// member name is used when no name is passed.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
