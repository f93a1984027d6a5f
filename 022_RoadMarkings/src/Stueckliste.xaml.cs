/*
 * A parts-list dialog for the RoadMarkings add-in, bound to one PartsList_Data instance that the
 * code and the XAML bindings both read and change. The user can pick HTML and TXT template files
 * through a save dialog. OK generates the list, and both OK and cancel write the three definition
 * lists back to the application settings and save them.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace RoadMarkings
{
    /// <summary>
    /// Interaktionslogik für Stueckliste.xaml
    /// </summary>
    public partial class Stueckliste : AddinBaseDialog
    {
        public PartsList_Data PartsList_Data;

        Window window;
        /// <summary>
        /// DataContext is set before InitializeComponent so that XAML bindings find their data when
        /// they are first created.
        /// </summary>
        public Stueckliste(PartsList_Data dataContext1) : base(RoadMarkings.Instance)
        {
            DataContext = dataContext1;
            PartsList_Data = dataContext1;

            InitializeComponent();

            // The host window is only reachable once the control has loaded. Its minimum size is
            // then bound to this control's MinHeight and MinWidth values as they are at load time.
            Loaded += (a, b) =>
            {
                window = Window.GetWindow(this);
                window.SetBinding(Window.MinHeightProperty, new Binding() { Source = MinHeight });
                window.SetBinding(Window.MinWidthProperty, new Binding() { Source = MinWidth });
            };
            CommandBindings.Add(CancelBinding);
        }

        /// <summary>
        /// This is one static binding shared by all instances. The cast assumes the sender is a
        /// Stueckliste, and the Stop command closes the dialog with a false result.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => { ((Stueckliste)sender).DialogResult = false; });

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            // The cancel path still stores the edited definition lists, so those edits are kept
            // even when nothing is generated.
            STLDefinition_Laengsmarkierung.SetSettings(PartsList_Data.STLDefinition_LaengsmarkierungList);
            STLDefinition_Pictogram.SetSettings(PartsList_Data.STLDefinition_PictogramList);
            STLDefinition_Quermarkierung.SetSettings(PartsList_Data.STLDefinition_QuermarkierungList);
            Properties.Settings.Default.Save();
            
            base.OnOk(sender, e);
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // The list is generated before the settings are stored.
            PartsList_Data.Generate();
            
            STLDefinition_Laengsmarkierung.SetSettings(PartsList_Data.STLDefinition_LaengsmarkierungList);
            STLDefinition_Pictogram.SetSettings(PartsList_Data.STLDefinition_PictogramList);
            STLDefinition_Quermarkierung.SetSettings(PartsList_Data.STLDefinition_QuermarkierungList);
            Properties.Settings.Default.Save();
        }

        public void btnchange_HTMLStruktur(object sender, RoutedEventArgs e)
        {
            PartsList_Data.HTMLStrukturStueckliste_Datei = GetFile(PartsList_Data.HTMLStrukturStueckliste_Datei, ".HTML", "HTML files (.html)|*.html");
        }

        public void btnchange_TXTStruktur(object sender, RoutedEventArgs e)
        {
            PartsList_Data.TXTStrukturStueckliste_Datei = GetFile(PartsList_Data.TXTStrukturStueckliste_Datei, ".txt", "Text files (.txt)|*.txt");
        }

        /// <summary>
        /// The dialog is prefilled with the file name and folder of the current path. If the user
        /// cancels, the unchanged path is returned, so the bound property keeps its value.
        /// </summary>
        public string GetFile(string datei, string typ, string filter)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = System.IO.Path.GetFileName(datei);
            saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(datei);
            saveFileDialog1.DefaultExt = typ;
            saveFileDialog1.Filter = filter;

            if (saveFileDialog1.ShowDialog() == true)
            {
                return saveFileDialog1.FileName;
            }
            return datei;
        }

        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK is always enabled, whatever state the data is in.
            e.CanExecute = true;
        }
    }


}
