/*
 * Hosts the parts-list dialog on the add-in's base dialog, bound to a PartsList_Data object that
 * is both its data context and what its handlers act on. The browse handlers send one output file
 * path each through GetFile and store the result back on that object. Confirming runs Generate,
 * then writes the four definition lists into their settings and saves them. Cancelling does the
 * same write-back and save without Generate, then passes on to the base OK handler.
 */
using AutoCAD.Extensions.UI.Dialogs;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace RoadSign
{
    /// <summary>
    /// Interaktionslogik für Stueckliste.xaml
    /// </summary>
    public partial class Stueckliste : AddinBaseDialog
    {
        public PartsList_Data PartsList_Data = null;
        private Window window;

        public Stueckliste(PartsList_Data dataContext1) : base(RoadSign.Instance)
        {
            // The data context is set before InitializeComponent so bindings created while the
            // XAML loads resolve against the data object at once.
            DataContext = dataContext1;
            PartsList_Data = dataContext1;
            InitializeComponent();
            Loaded += (a, b) =>
            {
                // The host window is only reachable once the control is loaded. Each binding takes
                // MinHeight or MinWidth as it stands at load time, so the window can't be sized
                // below the control's minimum.
                window = Window.GetWindow(this);
                window.SetBinding(MinHeightProperty, new Binding { Source = MinHeight });
                window.SetBinding(MinWidthProperty, new Binding { Source = MinWidth });
            };
            CommandBindings.Add(CancelBinding);
        }

        /// <summary>
        /// One static binding is shared by every instance. The cast holds because each dialog adds
        /// it to its own CommandBindings, so the sender is that dialog; setting DialogResult to
        /// false closes it as cancelled.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop, (sender, _) => ((Stueckliste)sender).DialogResult = false);

        public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            PartsList_Data.STLDefinition_VKZ.SetSettings(PartsList_Data.STLDefinition_VKZList);
            PartsList_Data.STLDefinition_Position.SetSettings(PartsList_Data.STLDefinition_PositionList);
            PartsList_Data.STLDefinition_Befestigung.SetSettings(PartsList_Data.STLDefinition_BefestigungList);
            PartsList_Data.STLDefinition_Zubehoer.SetSettings(PartsList_Data.STLDefinition_ZubehoerList);

            global::RoadSign.Properties.Settings.Default.Save();
            base.OnOk(sender, e);
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Generate runs before the lists are stored back. Unlike OnCancel, this handler calls
            // no base handler.
            PartsList_Data.Generate();

            PartsList_Data.STLDefinition_VKZ.SetSettings(PartsList_Data.STLDefinition_VKZList);
            PartsList_Data.STLDefinition_Position.SetSettings(PartsList_Data.STLDefinition_PositionList);
            PartsList_Data.STLDefinition_Befestigung.SetSettings(PartsList_Data.STLDefinition_BefestigungList);
            PartsList_Data.STLDefinition_Zubehoer.SetSettings(PartsList_Data.STLDefinition_ZubehoerList);

            global::RoadSign.Properties.Settings.Default.Save();
        }

        public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        public void btnchange_HTMLStruktur(object sender, RoutedEventArgs e)
        {
            PartsList_Data.HTMLStrukturStueckliste_Datei = GetFile(PartsList_Data.HTMLStrukturStueckliste_Datei, ".HTML", "HTML files (.html)|*.html");
        }

        public void btnchange_TXTStruktur(object sender, RoutedEventArgs e)
        {
            PartsList_Data.TXTStrukturStueckliste_Datei = GetFile(PartsList_Data.TXTStrukturStueckliste_Datei, ".txt", "Text files (.txt)|*.txt");
        }

        public void btnchange_HTMLEinzel(object sender, RoutedEventArgs e)
        {
            PartsList_Data.HTMLEinzelStueckliste_Datei = GetFile(PartsList_Data.HTMLEinzelStueckliste_Datei, ".HTML", "HTML files (.html)|*.html");
        }

        public void btnchange_TXTEinzel(object sender, RoutedEventArgs e)
        {
            PartsList_Data.TXTEinzelStueckliste_Datei = GetFile(PartsList_Data.TXTEinzelStueckliste_Datei, ".txt", "Text files (.txt)|*.txt");
        }

        /// <summary>
        /// Opens a save dialog preset with the folder and file name of the current path; typ
        /// becomes the default extension. Returns the chosen path, or datei unchanged when the
        /// dialog is cancelled, so callers can assign the result without a check.
        /// </summary>
        public string GetFile(string datei, string typ, string filter)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog
            {
                FileName = System.IO.Path.GetFileName(datei),
                InitialDirectory = System.IO.Path.GetDirectoryName(datei),
                DefaultExt = typ,
                Filter = filter
            };

            if (dlg.ShowDialog() == true)
            {
                return dlg.FileName;
            }
            else
                return datei;
        }
    }
}
