/*
 * Holds the data behind three modal picker dialogs, and the dialogs themselves: one picks a
 * drawing style or layer by object id, one picks a text from a collection view, and one picks
 * among setting-database entries. Each dialog puts its settings object in DataContext, and its OK
 * button only sets DialogResult to true. The caller then reads the choice from that settings
 * object.
 */
using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.SettingsDataBase;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace TELNERIO.OKSTRA.UI.UI
{
    /// <summary>A choice among drawing styles (or layers): id → name, the chosen id.</summary>
    public class StyleSettings
    {
        public StyleSettings(Dictionary<ObjectId, string> items, ObjectId item, string header, string toolTip)
        {
            Items = items;
            Item = item;
            Header = header;
            ToolTip = toolTip;
        }

        public Dictionary<ObjectId, string> Items { get; }
        /// <summary>
        /// Of this type's members, only Item has a setter, so the chosen id can be written back
        /// into this object.
        /// </summary>
        public ObjectId Item { get; set; }
        public string Header { get; }
        public string ToolTip { get; }
    }

    /// <summary>A choice among texts (key-table entries, hatch patterns, alignment types).</summary>
    public class TableSettings
    {
        public CollectionView Items { get; set; }
        public string Item { get; set; }
        public string Header { get; set; }
        public string ToolTip { get; set; }
    }

    public partial class Styles
    {
        private readonly StyleSettings _settings;

        public Styles(StyleSettings settings)
        {
            _settings = settings;
            InitializeComponent();
            DataContext = settings;
        }

        /// <summary>
        /// In WPF, setting DialogResult closes a window shown with ShowDialog, and ShowDialog
        /// returns true.
        /// </summary>
        private void Ok_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = true;
    }

    public partial class TableDialog
    {
        public TableDialog(TableSettings settings)
        {
            InitializeComponent();
            DataContext = settings;
        }

        private void Ok_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = true;
    }

    public partial class TypeDialog
    {
        /// <summary>A choice among a state's technical meanings.</summary>
        public class ChangeTypSettings
        {
            public ChangeTypSettings(List<SettingData> types, SettingData? selected, string header, string toolTip)
            {
                Types = types;
                // With no selection given, the first type is preselected. With an empty list,
                // SelectedTyp gets FirstOrDefault's default value instead.
                SelectedTyp = selected ?? types.FirstOrDefault();
                Header = header;
                ToolTip = toolTip;
            }

            public List<SettingData> Types { get; }
            public SettingData SelectedTyp { get; set; }
            public string Header { get; }
            public string ToolTip { get; }
        }

        public TypeDialog(ChangeTypSettings settings)
        {
            InitializeComponent();
            DataContext = settings;
        }

        private void Ok_Click(object sender, System.Windows.RoutedEventArgs e) => DialogResult = true;
    }
}
