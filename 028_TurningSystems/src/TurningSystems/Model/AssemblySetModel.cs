/*
 * Keeps the names of the assemblies used for the left edge, the right edge, the central island and
 * the carriageway, saves them as XML, and maps a side to an assembly id. Each setter raises
 * PropertyChanged only when the value really changes. GetAssemblySet loads a saved set; if reading
 * fails, it builds the default set and writes that to AssemblySet.xml in the resource directory.
 * GetAssembly matches the current name for a side against the keys of DWGObjects.Assemblies.
 * AssemblyPath pairs a name with a .dwg path in that same resource directory.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Linq;
using TurningSystems.TSTypes;
using Autodesk.Civil.DatabaseServices;
using System.ComponentModel;
using TurningSystems.Extensions;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace TurningSystems.Model {
	/// <summary>
	/// This Class models the assemblies that will be used for a alignment. All Assemblies / subassemblies will be resolved by string name.
	/// 
	/// Depending on the drawing we need the option to adjust the assemblies.
	/// </summary>
	public partial class AssemblySetModel : INotifyPropertyChanged {

        #region XML
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name of the calling property, so the setters below can
        /// call this without an argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            this.PropertyChanged?.Invoke((object)this, new PropertyChangedEventArgs(propertyName));
        }

        private const string AssemeblyFileName = "Assemblies.dwg";
        private string _fileName;
        public string FileName {
            get { return _fileName; }
            set {
                if (_fileName != value) {
                    _fileName = value;
                    NotifyPropertyChanged("FileName");
                }
            }
        }

        private string _assemblyLeftEdge = "Wendeanlagen linksseitig";
        public string AssemblyLeftEdge { get => _assemblyLeftEdge;
            set {
                if (value != _assemblyLeftEdge) {
                    _assemblyLeftEdge = value;
                    NotifyPropertyChanged();
                }
            }
        }
        private string _assemblyRightEdge = "Wendeanlagen rechtsseitig";
        public string AssemblyRightEdge { get => _assemblyRightEdge;
            set {
                if (value != _assemblyRightEdge) {
                    _assemblyRightEdge = value;
                    NotifyPropertyChanged();
                }
                    
            }
        }
        private string _assemblyCentralIsland = "Wendeanlagen rechtsseitig";
        public string AssemblyCentralIsland { get => _assemblyCentralIsland;
            set {
                if (value != _assemblyCentralIsland) {
                    _assemblyCentralIsland = value;
                    NotifyPropertyChanged();
                }
            }
        }
        private string _assemblyAlignment = "Wendeanlagen Fahrbahn";
        public string AssemblyAlignment { get => _assemblyAlignment;
            set {
                if (value != _assemblyAlignment) {
                    _assemblyAlignment = value;
                    NotifyPropertyChanged();
                }
            }
        }


        /// <summary>
        /// XmlSerializer writes public fields as well as public read/write properties, so this path
        /// is saved in the XML along with the assembly names.
        /// </summary>
        public string AssemblyPath = string.Empty;
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public AssemblySetModel() {
        }
        /// <summary>
        /// Sets the file name to DefaultFile and the path to the resources' Assemblies.dwg, then
        /// saves, which overwrites any existing default XML.
        /// </summary>
        public void SetDefaultAssemblySet() {
            FileName = DefaultFile;
            AssemblyPath = Extensions.Extensions.GetResourceFileInfo(AssemeblyFileName).FullName;
            Serialize(FileName);
        }
        /// <summary>
        /// Returns true with the deserialized set. On any exception, such as a missing or malformed
        /// file, it returns false and a freshly written default set instead.
        /// </summary>
        public static bool GetAssemblySet(string file, out AssemblySetModel model) {
            var ser = new XmlSerializer(typeof(AssemblySetModel));
            try {
                using (StreamReader reader = new StreamReader(file)) {
                    model = ser.Deserialize(reader) as AssemblySetModel;
                    return true;
                }
            } catch {
                model = new AssemblySetModel();
                model.SetDefaultAssemblySet();
                return false;
            }
        }
        /// <summary>
        /// After the default XML is deleted, a later GetAssemblySet on DefaultFile fails to read it
        /// and so writes a new default file.
        /// </summary>
        public static void Reset() {
            File.Delete(DefaultFile);
        }
        /// <summary>
        /// A non-empty argument replaces FileName. If the argument is empty, the current FileName
        /// is kept, and if that is empty too, DefaultFile is used.
        /// </summary>
        public void Serialize(string file) {
            if (!string.IsNullOrEmpty(file)) {
                FileName = file;
            }
            if (string.IsNullOrEmpty(FileName))
                FileName = DefaultFile; //default
            // File.OpenWrite does not truncate an existing file, so writing shorter XML over a
            // longer old file would leave stale bytes at the end; deleting first avoids that.
            if (File.Exists(FileName))
                File.Delete(FileName);
            var ser = new XmlSerializer(typeof(AssemblySetModel));
            using (FileStream writer = File.OpenWrite(FileName)) {
                ser.Serialize(writer, this);
            }
        }
        #endregion XML
        #region STATIC


        public static string AssemblyDirectory => Extensions.Extensions.GetResourceDirectory().FullName;
        public static string DefaultFile => Path.Combine(Extensions.Extensions.GetResourceDirectory().FullName, "AssemblySet.xml");

		public ObjectId<Assembly> GetAssembly(TSAlignmentSide side) {

            // FirstOrDefault returns a default pair when no key matches, so an unknown name gives
            // a default ObjectId rather than an exception. Any side other than Left, Right or
            // CentralIsland uses AssemblyAlignment.
            var assemblyDict = Extensions.DWGObjects.Assemblies;
			return side switch {
				TSAlignmentSide.Left => assemblyDict.FirstOrDefault(a => a.Key == AssemblyLeftEdge).Value,
				TSAlignmentSide.Right => assemblyDict.FirstOrDefault(a => a.Key == AssemblyRightEdge).Value,
				TSAlignmentSide.CentralIsland => assemblyDict.FirstOrDefault(a => a.Key == AssemblyCentralIsland).Value,
				_ => assemblyDict.FirstOrDefault(a => a.Key == AssemblyAlignment).Value,
			};
		}

		#endregion Assemblies
	}

	public class AssemblyPath : INotifyPropertyChanged {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            this.PropertyChanged?.Invoke((object)this, new PropertyChangedEventArgs(propertyName));
        }
		public string Name { get; set; }
		public string FilePath { get; set; }
		public AssemblyPath() {

		}
		/// <summary>
		/// Builds the path from the name. For example, the name "Road" gives "&lt;resource
		/// directory&gt;\Road.dwg".
		/// </summary>
		public AssemblyPath(string name) {
			Name = name;
			FilePath = Path.Combine(AssemblySetModel.AssemblyDirectory, Name + ".dwg");
		}
		public AssemblyPath(string name, string filePath) {
			Name = name;
			FilePath = filePath;
		}


	}
}
