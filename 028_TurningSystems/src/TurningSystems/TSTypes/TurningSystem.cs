/*
 * Base type for the turning system variants: it keeps a static registry of one default instance
 * per variant, each loaded from a saved XML file or built from its defaults. It gives subclasses
 * lookup and write access to named parameter values. It also loads a XAML sketch for each variant,
 * localizes its text blocks and hands out copies of the sketch with parameter elements
 * highlighted, raising PropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml.Serialization;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using Newtonsoft.Json;

using TurningSystems.Model;
using TurningSystems.Properties;
using TurningSystems.UI;

using Exception = System.Exception;
using Path = System.IO.Path;
using TextBlock = System.Windows.Controls.TextBlock;
using Viewbox = System.Windows.Controls.Viewbox;

namespace TurningSystems.TSTypes
{
    [Serializable]
    public abstract partial class TurningSystem : INotifyPropertyChanged
    {
        /// <summary>
        /// Subclass constructors set this from resources; it is the key in AllTypes.
        /// </summary>
        public string Name;
        private Viewbox _baseview;
        [XmlIgnore]
        [JsonIgnore]
        public double LengthAlongAxis;

        /// <summary>
        /// Set by SetParameterValue; System8.UpdateParameter returns false while it is true.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public bool Lock;

        /// <summary>
        /// Shared by all variants; it starts empty, so the first read of AllTypes fills it.
        /// </summary>
        private static Dictionary<string, TurningSystem> _allTypes = new Dictionary<string, TurningSystem>();
        private List<ParameterValue> _parameters;

        protected TurningSystem()
        {
            AlignmentPoints = new Dictionary<TSAlignmentSide, Point2d[]>();
        }
        
        /// <summary>
        /// The getter fills the registry only while it is empty, because SetAllTypes uses
        /// Dictionary.Add and two entries with the same Name would throw.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public static Dictionary<string, TurningSystem> AllTypes
        {
            get
            {
                if (_allTypes == null || _allTypes.Count == 0)
                {
                    SetAllTypes();
                }

                return _allTypes;
            }
        }

        public void UpdateTurningSystemForParameters()
        {
            if(Parameters == null) return;
            foreach (var param in Parameters)
            {
                param.SetTurningSystem(this);
            }
        }

        public static void SetAllTypes()
        {
            foreach (var tsType in new TurningSystem[]
            {
                GetDefaultTurningSystem<System1>(),
                GetDefaultTurningSystem<System2>(),
                GetDefaultTurningSystem<System3>(), 
                GetDefaultTurningSystem<System4>(),
                GetDefaultTurningSystem<System5>(),
                GetDefaultTurningSystem<System6>(),
                GetDefaultTurningSystem<System7>(),
                GetDefaultTurningSystem<System8>(),
            })
            {
                _allTypes.Add(tsType.Name, tsType);
            }
        }

        /// <summary>
        /// The argument is ignored and the path depends only on T, e.g. TurningSystem.System8.xml
        /// in the resource directory. T is the compile-time type, so GetFileName(this) inside a
        /// variant uses that variant's name.
        /// </summary>
        public static FileInfo GetFileName<T>(T type) where T : TurningSystem
        {
            return new FileInfo(Path.Combine(TurningSystems.Extensions.Extensions.GetResourceDirectory().FullName,
                $"TurningSystem.{typeof(T).Name}.xml"));
        }

        public static FileInfo GetViewBoxFileName<T>(T type) where T : TurningSystem
        {
            return TurningSystems.Extensions.Extensions.GetResourceFileInfo($"Sketches.{nameof(TurningSystem)}.{typeof(T).Name}.xaml");
        }

        /// <summary>
        /// Any failure to read or deserialize the file, a missing file included, is swallowed and a
        /// fresh instance with default parameters is built instead; both paths then attach the
        /// parameters to the new instance.
        /// </summary>
        protected static T GetDefaultTurningSystem<T>() where T : TurningSystem
        {
            var file = GetFileName<T>(null);
            T result;
            try
            {
                using (var sr = File.OpenText(file.FullName))
                {
                    var formatter = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    var obj = (T)formatter.Deserialize(sr);
                    obj.UpdateTurningSystemForParameters();
                    result = obj;
                }
            }
            catch
            {
                var obj = (T)Activator.CreateInstance(typeof(T));
                obj.SetDefaultParameters();
                obj.UpdateTurningSystemForParameters();
                result = obj;
            }
            return result;
        }

        /// <summary>
        /// Returns false with value 0 when the list is null, empty or has no such name; if a name
        /// repeats, the first match is used.
        /// </summary>
        public bool GetParameterValue(string parameter, out double value)
        {
            value = 0;
            if (Parameters == null) return false;
            if (Parameters.Count == 0) return false;
            var par = Parameters.FirstOrDefault(p => p.Parameter == parameter);
            if (par == null) return false;
            value = par.Value;
            return true;
        }

        /// <summary>
        /// FileMode.Open throws if the sketch file is missing. UpdateLanguage runs after loading
        /// because it rewrites text in _baseview.
        /// </summary>
        public static void SetViewbox<T>(T obj) where T: TurningSystem
        {
            using (FileStream fs = new FileStream(GetViewBoxFileName(obj).FullName, System.IO.FileMode.Open))
            {
                obj._baseview = (Viewbox)XamlReader.Load(fs);
            }
            obj.UpdateLanguage();
        }

        public abstract void SerializeTs();
        public abstract Polyline GetPolyline(TSAlignmentSide side);

        /// <summary>
        ///     Выбранные параметры ТС и параметры по-умолчанию
        /// </summary>
        public abstract void SetDefaultParameters();

        /// <summary>
        ///     Точки сопряжения элементов ТС со стороной оси
        /// </summary>
        public abstract void SetAlignmentPoints();

        public abstract void SetImage();

        [XmlIgnore]
        [JsonIgnore]
        public Viewbox Viewbox { get; set; }

        /// <summary>
        /// Notification fires only when the whole list is replaced, not when an item's value
        /// changes.
        /// </summary>
        public List<ParameterValue> Parameters
        {
            get { return _parameters; }
            set
            {
                _parameters = value;
                NotifyPropertyChanged(nameof(Parameters));
            }
        }

        public abstract bool UpdateParameter(string parameter);
        public abstract bool ValidateParameters(out List<ParameterValue> mismatchedParameters);

        /// <summary>
        /// A missing name returns false and leaves Lock unchanged; otherwise Lock is set before the
        /// value is written.
        /// </summary>
        internal bool SetParameterValue(string parameter, double value)
        {
            var parameterValue = Parameters.FirstOrDefault(p => p.Parameter == parameter);
            if (parameterValue == null)
            {
                return false;
            }

            Lock = true;
            parameterValue.Value = value;
            return true;
        }

        /// <summary>
        /// The base sketch is loaded on first use; Viewbox is then replaced by a CloneWPFObject
        /// result, dropping any highlights on the previous Viewbox.
        /// </summary>
        internal void ResetView()
        {
            if (_baseview == null)
            {
                SetImage();
            }

            Viewbox = _baseview.CloneWPFObject();
            NotifyPropertyChanged(nameof(Viewbox));
        }

        /// <summary>
        /// Each call starts again from the base sketch, so highlights from earlier calls do not
        /// accumulate, and PropertyChanged fires once after all parameters are marked.
        /// </summary>
        public void Highlight(IList<ParameterValue> highlightParameters)
        {
            if (_baseview == null)
            {
                SetImage();
            }

            Viewbox = _baseview.CloneWPFObject();
            foreach (var parameter in highlightParameters)
            {
                Highlight(parameter);
            }
            NotifyPropertyChanged(nameof(Viewbox));
        }

        private void Highlight(ParameterValue parameter)
        {
            if (Viewbox == null)
            {
                return;
            }

            // Elements are looked up by the parameter name followed by an underscore, e.g. B3_ for
            // B3.
            var elements = Viewbox.FindXAMLElement<FrameworkElement>($"{parameter.Parameter}_");
            foreach (var element in elements)
            {
                element.Highlight();
            }
        }

        public abstract void Reset();

        /// <summary>
        /// Works on _baseview, so the sketch must already be loaded.
        /// </summary>
        public void UpdateLanguage()
        {
            var txtBlocksNames = new[] {
                    "TxtAlignment",
                    "TxtExisting",
                    "TxtRestrictedArea",
                    "TxtTurningSystem",
                    "TxtCentralIsland"
            };

            foreach (var txtBlockName in txtBlocksNames)
            {
                var txtBlocks = _baseview.FindXAMLElement<TextBlock>(txtBlockName);
                foreach (TextBlock txtBlock in txtBlocks)
                {
                    // Inlines are cleared first so that only the localized string for the current
                    // culture remains.
                    txtBlock.Inlines.Clear();
                    txtBlock.Text = Resources.ResourceManager.GetString(txtBlockName, CultureInfo.CurrentCulture);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling member's name when no name is passed.
        /// </summary>
        public virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
