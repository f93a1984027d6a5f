using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using System.Collections.ObjectModel;

namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Object for importing into AutoCAD.
    /// </summary>
    public partial class ImportObject : INotifyPropertyChanged
    {
        /// <summary>
        /// gets the parent object
        /// </summary>
        public ImportObject _parentObject;
        /// <summary>
        /// occurs if a property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///List of Lineobjects linked with this
        /// </summary>
        public List<allgemeines_Linienobjekt> LinkedLineObjects { get; set; }
        /// <summary>
        ///List of Pointobjects linked with this
        /// </summary>
        public List<allgemeines_Punktobjekt> LinkedPointObjects { get; set; }
        /// <summary>
        ///List of Treeobjects linked with this
        /// </summary>
        public List<Baum> LinkedTreeObjects { get; set; }
        /// <summary>
        ///List of Hatchobjects linked with this
        /// </summary>
        public List<allgemeines_Flaechenobjekt> LinkedHacthObjects { get; set; }
        /// <summary>
        ///List of Embankmentobjects linked with this
        /// </summary>
        public List<Boeschung> LinkedEmbankmentObjects { get; set; }
        /// <summary>
        ///List of Textobjects linked with this
        /// </summary>
        public List<Beschriftung> LinkedTextObjects { get; set; }
        
        /// <summary>
        /// gets the item margin
        /// </summary>
        public System.Windows.Thickness ItemMargin
        {
            get
            {
                // A top-level item gets a fixed margin; each level of nesting adds another (-19,
                // 1, 0, 1), so a grandchild sits at left -57 with top and bottom 3, assuming
                // Utilities.Add sums componentwise.
                if (_parentObject == null)
                {
                    return new System.Windows.Thickness(-19, 1, 0, 1);
                }
                return Utilities.Utilities.Add(_parentObject.ItemMargin, new System.Windows.Thickness(-19, 1, 0, 1));
            }
        }
        /// <summary>
        /// gets the label margin
        /// </summary>
        public System.Windows.Thickness LabelMargin
        {
            get
            {
                // Mirror of ItemMargin with a positive left offset: depth 1 gives left 19, depth 2
                // gives 38, and so on, shifting the label back right by the same amount the item
                // moved left.
                if (_parentObject == null)
                {
                    return new System.Windows.Thickness(19, 1, 0, 1);
                }
                return Utilities.Utilities.Add(_parentObject.LabelMargin, new System.Windows.Thickness(19, 1, 0, 1));
            }
        }

        private string _okstraType;
        /// <summary>
        /// gets or sets the OKSTRA type/description of this object
        /// </summary>
        public string OkstraType
        {
            get
            {
                return this._okstraType;
            }
            set
            {
                this._okstraType = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the raw meaning taken from the source item, while OkstraType holds the display
        /// text from the saved settings; the two can differ.
        /// </summary>
        private string _ActualOKSTRAType;
        /// <summary>
        /// gets or sets the OKSTRA type of this object
        /// </summary>
        public string ActualOKSTRAType
        {
            get
            {
                return this._ActualOKSTRAType;
            }
            set
            {
                this._ActualOKSTRAType = value;
                NotifyPropertyChanged();
            }
        }

        private string _okstraType1;
        /// <summary>
        /// gets or sets the Civil3D Description or Blockname or PointlabelStyle of this object
        /// </summary>
        public string OkstraType1
        {
            get
            {
                return this._okstraType1;
            }
            set
            {
                this._okstraType1 = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// For points, a non-empty value here replaces the generated "OKSTRA_" group name and
        /// becomes the raw description that the point group filters on.
        /// </summary>
        private string _okstraType2;
        /// <summary>
        /// gets or sets the Comparer Value of this object
        /// </summary>
        public string OkstraType2
        {
            get
            {
                return this._okstraType2;
            }
            set
            {
                this._okstraType2 = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// gets or sets the Civil3D Style or Blockname of this object
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId Style1
        {
            get
            {
                return this._style1;
            }
            set
            {
                this._style1 = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// gets or sets the Civil3D Styles or Blocknames of this object
        /// </summary>
        public Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> Styles1
        {
            get
            {
                return this._Styles1;
            }
            set
            {
                this._Styles1 = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// gets or sets the Civil3D PointlabelStyle
        /// </summary>
        public Autodesk.AutoCAD.DatabaseServices.ObjectId Style2
        {
            get
            {
                return this._style2;
            }
            set
            {
                this._style2 = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// gets or sets the Civil3D PointlabelStyle
        /// </summary>
        public Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> Styles2
        {
            get
            {
                return this._Styles2;
            }
            set
            {
                this._Styles2 = value;
                NotifyPropertyChanged();
            }
        }
        private string _style;
        /// <summary>
        /// gets or sets thr Hatchpattern
        /// </summary>
        public string Style
        {
            get
            {
                return this._style;
            }
            set
            {
                this._style = value;
                NotifyPropertyChanged();
            }
        }
        private List<string> _Styles;
        /// <summary>
        /// gets or sets the Hatchpatterns
        /// </summary>
        public List<string> Styles
        {
            get
            {
                return this._Styles;
            }
            set
            {
                this._Styles = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// gets or sets the LayerId
        /// </summary>
        public AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord> layerID
        {
            get
            {
                return this._layerID;
            }
            set
            {
                this._layerID = value;
                NotifyPropertyChanged();
            }
        }

        private ImageSource _Icon;
        /// <summary>
        /// gets or sets the Icon
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                return this._Icon;
            }
            set
            {
                this._Icon = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// indicates if this tree was expendet
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                this._isExpanded = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isTree;
        /// <summary>
        /// indicates thats point is in fact a tree
        /// </summary>
        public bool IsTree
        {
            get
            {
                return this._isTree;
            }
            set
            {
                this._isTree = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isChecked;
        /// <summary>
        /// indicates if this is checked
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                // Checking or unchecking cascades to every child, and each child cascades further,
                // so a whole subtree follows its root; a child changed on its own does not update
                // its parent.
                foreach (var child in ChildObjects)
                {
                    child.IsChecked = this._isChecked;
                }
                NotifyPropertyChanged();
            }
        }


        private System.Windows.Visibility _visibility1;
        /// <summary>
        /// indicates if the first column ist visible
        /// </summary>
        public System.Windows.Visibility Visibility1
        {
            get
            {
                return this._visibility1;
            }
            set
            {
                this._visibility1 = value;
                NotifyPropertyChanged();
            }
        }

        private System.Windows.Visibility _visibility2;
        /// <summary>
        /// indicates if the second column ist visible
        /// </summary>
        public System.Windows.Visibility Visibility2
        {
            get
            {
                return this._visibility2;
            }
            set
            {
                this._visibility2 = value;
                NotifyPropertyChanged();
            }
        }
        private System.Windows.Visibility _visibility3;
        /// <summary>
        /// indicates if the Third column ist visible
        /// </summary>
        public System.Windows.Visibility Visibility3
        {
            get
            {
                return this._visibility3;
            }
            set
            {
                this._visibility3 = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// Set only by the point, line, hatch and text constructors; tree and child objects leave
        /// it null, so GetFachName returns an empty string for them.
        /// </summary>
        private SettingsDataBase.SettingData _settingData;
        /// <summary>
        /// gets the Objects childs
        /// </summary>
        public ObservableCollection<ImportObject> ChildObjects { get; set; }

        /// <summary>
        /// cosntructor for emty object
        /// </summary>
        public ImportObject()
        {
            this.ChildObjects = new ObservableCollection<ImportObject>();
        }

        /// <summary>
        /// contructor for a point object
        /// </summary>
        /// <param name="punkObject"></param>
        /// <param name="importModel"></param>
        /// <param name="icon"></param>
        public ImportObject(allgemeines_Punktobjekt punkObject, ImportModel importModel, System.Windows.Media.ImageSource icon)
        {
            // The point constructor reads style columns Value1 and Value2 and takes the layer from
            // Value3, while the line, hatch and text constructors take the layer from Comparer.
            this.ChildObjects = new ObservableCollection<ImportObject>();

            var data = importModel.GetFachData(OklabiHelper.FachDataType.Point, punkObject.fachliche_Bedeutung);
            _settingData = data;
            this.ActualOKSTRAType = punkObject.fachliche_Bedeutung;
            this.OkstraType = data.Fachbedeutung;
            this.OkstraType1 = data.Description;
            this.OkstraType2 = data.Comparer;

            this.Styles1 = importModel.PointStyles;
            // Picks the style whose name equals the saved Value1; when nothing matches, the first
            // style in the dictionary is used, so a stale setting falls back without an error.
            this.Style1 = GetStyleKey(this.Styles1, data.Value1);

            this.Styles2 = importModel.PointLabelsStyles;
            this.Style2 = GetStyleKey(this.Styles2, data.Value2);

            this.Icon = icon;
            // The cast requires GetLayerID to return a value that converts to a layer-table-record
            // id; a failing conversion throws here and stops construction.
            this.layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>)CivilHelper.DrawingHelper.GetLayerID(data.Value3);

            // Every point in the model that has the same meaning is gathered under this one entry,
            // so a single row imports all points of that kind.
            this.LinkedPointObjects = importModel.AllPointObjects.Where(p => p.fachliche_Bedeutung == punkObject.fachliche_Bedeutung).ToList();
        }

        /// <summary>
        /// contructor for a linen object
        /// </summary>
        /// <param name="linenObject"></param>
        /// <param name="importModel"></param>
        /// <param name="icon"></param>
        public ImportObject(allgemeines_Linienobjekt linenObject, ImportModel importModel, System.Windows.Media.ImageSource icon)
        {
            this.ChildObjects = new ObservableCollection<ImportObject>();

            var data = importModel.GetFachData(OklabiHelper.FachDataType.Line, linenObject.fachliche_Bedeutung);
            _settingData = data;
            this.ActualOKSTRAType = linenObject.fachliche_Bedeutung;
            this.OkstraType = data.Fachbedeutung;
            this.OkstraType1 = data.Description;

            this.Icon = icon;
            // Lines keep their layer name in Comparer, not Value3, and have no style choices here.
            this.layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>)CivilHelper.DrawingHelper.GetLayerID(data.Comparer);

            this.LinkedLineObjects = importModel.AllLineObjects.Where(l => l.fachliche_Bedeutung == linenObject.fachliche_Bedeutung).ToList();
        }

        /// <summary>
        /// contructor for a tree object
        /// </summary>
        /// <param name="tree"></param>
        /// <param name="importModel"></param>
        /// <param name="baumGattungs"></param>
        /// <param name="icon"></param>
        public ImportObject(Baum tree, ImportModel importModel, List<BaumGattung> baumGattungs, System.Windows.Media.ImageSource icon)
        {
            this.ChildObjects = new ObservableCollection<ImportObject>();
            this.Icon = icon;
            this.IsTree = true;

            this.ActualOKSTRAType = tree.Baumgattung;
            this.OkstraType = tree.Baumgattung;
            var baumgattung = baumGattungs.FirstOrDefault(b => b.Key == tree.Baumgattung);
            // A genus missing from baumGattungs, or one with no German name, falls back to the
            // fixed description "Baum".
            this.OkstraType1 = baumgattung?.GermanName ?? "Baum";

            // The lookup key "OKSTRA_baum_" + genus matches the group name that ImportPoints
            // builds for trees, so the saved styles and the point group use the same name.
            var data = importModel.GetFachDataForTree(OklabiHelper.FachDataType.Point, "OKSTRA_baum_" + tree.Baumgattung);
            this.Styles1 = importModel.PointStyles;
            this.Style1 = GetStyleKey(this.Styles1, data.Value1);
            this.Styles2 = importModel.PointLabelsStyles;
            this.Style2 = GetStyleKey(this.Styles2, data.Value2);

            this.layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>)CivilHelper.DrawingHelper.GetLayerID(data.Value3);

            this.LinkedTreeObjects = importModel.AllTreeObjects.Where(l => l.Baumgattung == tree.Baumgattung).ToList();
        }

        /// <summary>
        /// contructor for a hatch object
        /// </summary>
        /// <param name="hatch"></param>
        /// <param name="icon"></param>
        /// <param name="_importModel"></param>
        public ImportObject(allgemeines_Flaechenobjekt hatch, ImportModel _importModel, System.Windows.Media.ImageSource icon)
        {
            this.ChildObjects = new ObservableCollection<ImportObject>();
            var data = _importModel.GetFachData(OklabiHelper.FachDataType.Hatch, hatch.fachliche_Bedeutung);
            _settingData = data;
            this.ActualOKSTRAType = hatch.fachliche_Bedeutung;
            this.OkstraType = data.Fachbedeutung;
            this.OkstraType1 = data.Description;
            this.Icon = icon;
            this.Styles = _importModel.HatchPatterns;

            // An empty saved pattern falls back to the first available pattern, which is null when
            // HatchPatterns is empty.
            this.Style = string.IsNullOrEmpty(data.Value1) ? this.Styles.FirstOrDefault() : data.Value1;
            this.layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>)CivilHelper.DrawingHelper.GetLayerID(data.Comparer);

            this.LinkedHacthObjects = _importModel.AllHatcheObjects.Where(h => h.fachliche_Bedeutung == hatch.fachliche_Bedeutung).ToList();
        }
        /// <summary>
        /// contructor for a text object
        /// </summary>
        /// <param name="text"></param>
        /// <param name="_importModel"></param>
        /// <param name="icon"></param>
        public ImportObject(Beschriftung text, ImportModel _importModel, System.Windows.Media.ImageSource icon)
        {
            this.ChildObjects = new ObservableCollection<ImportObject>();

            var data = _importModel.GetFachData(OklabiHelper.FachDataType.Text, text.Textbedeutung);
            _settingData = data;
            this.ActualOKSTRAType = text.Textbedeutung;
            this.OkstraType = data.Fachbedeutung;
            this.OkstraType1 = data.Description;
            this.Icon = icon;
            this.Styles1 = _importModel.TextStyles;

            this.Style1 = GetStyleKey(this.Styles1, data.Value1);

            this.layerID = (AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>)CivilHelper.DrawingHelper.GetLayerID(data.Comparer);

            this.LinkedTextObjects = _importModel.AllTextObjects.Where(t => t.Textbedeutung == text.Textbedeutung).ToList();
        }
        /// <summary>
        ///  contructor for a child object
        /// </summary>
        /// <param name="parent"></param>
        public ImportObject(ImportObject parent)
        {
            // Child rows carry no data or linked items; they exist only so margins can be computed
            // from the parent chain.
            this.ChildObjects = new ObservableCollection<ImportObject>();
            this._parentObject = parent;
        }

        
        /// <summary>
        /// gets the fachname
        /// </summary>
        /// <returns></returns>
        public string GetFachName()
        {
            if (_settingData == null)
                return string.Empty;
            return _settingData.Name;
        }


        private static TKey GetStyleKey<TKey, TValue>(IDictionary<TKey, TValue> styles, TValue value)
        {
            // At least one entry is required because the fallback returns the first key; an empty
            // or null dictionary throws instead.
            if (styles == null || styles.Count == 0)
                throw new InvalidOperationException("Styles dictionary is empty.");

            var pair = styles.FirstOrDefault(x => EqualityComparer<TValue>.Default.Equals(x.Value, value));

            // falls nichts gefunden wurde, ersten Eintrag zurückgeben
            return EqualityComparer<TKey>.Default.Equals(pair.Key, default!) ? styles.First().Key : pair.Key;
        }

    }
}
