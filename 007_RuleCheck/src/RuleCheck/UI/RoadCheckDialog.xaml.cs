/*
 * Drives a three-page wizard dialog whose pages are tabs and whose data comes from one Settings
 * object, which the code-behind also uses as the bindings' DataContext. The Back and Next commands
 * step the selected tab index. Landing on the results tab, under either its German or English
 * header, runs the test on the shared settings. A button handler lets the user load a different
 * CSV rule file into those settings.
 */
using AutoCAD.Extensions.UI.Dialogs;
using GuideLineCheck;
using GuideLineCheck.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RuleCheck.UI
{
    /// <summary>
    /// Interaction logic for RoadCheckDialog.xaml
    /// </summary>
    public partial class RoadCheckDialog : MultiPageAddinBaseDialog
    {
        private Settings _Settings;

        public RoadCheckDialog(Settings settings) : base(RuleCheckAddin.Instance)
        {
            DataContext = settings;
            InitializeComponent();
            _Settings = settings;
        }

        public override void CanBack(object sender, CanExecuteRoutedEventArgs e)
        {
            // Pages are indexed 0 to 2, so Back is disabled on the first page.
            e.CanExecute = ((RoadCheckDialog) sender).tabControl.SelectedIndex > 0;
        }

        public override void CanNext(object sender, CanExecuteRoutedEventArgs e)
        {
            // At index 2, the last page, Next is disabled.
            e.CanExecute = ((RoadCheckDialog)sender).tabControl.SelectedIndex < 2;
        }

        public override void OnBack(object sender, ExecutedRoutedEventArgs e)
        {
            ((RoadCheckDialog) sender).tabControl.SelectedIndex--;
        }

        public override void OnNext(object sender, ExecutedRoutedEventArgs e)
        {
            ((RoadCheckDialog)sender).tabControl.SelectedIndex++;
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, so only events raised by
            // the tab control itself are handled.
            if ((sender as TabControl).SelectedItem == null || e.Source.GetType() != typeof(TabControl))
                return;
            switch (((sender as TabControl).SelectedItem as TabItem).Header as string)
            {
                case "Objekte, Kategorie":
                    break;
                case "Grenzwerte":
                    break;
                case "Ergebnisse":
                    this._Settings.PerformTest();
                    break;
                case "Results":
                    this._Settings.PerformTest();
                    break;
            }
        }

        private void ChangeResourceFile(object sender, RoutedEventArgs e)
        {
            var prop = new OpenFileDialog();
            prop.Filter = "*.csv|*.csv";
            prop.Title = "Select .csv File";
            prop.Title = "Rule Check CSV File ...";
            // The picker opens in the current CSV's folder, or in the stored fallback folder if
            // that folder no longer exists.
            var fp = Path.GetDirectoryName(_Settings.ResourcePath);
            if(Directory.Exists(fp))
                prop.InitialDirectory = fp;
            else
                prop.InitialDirectory = Path.GetDirectoryName(Settings1.Default.InitailDirectory);
            if (prop.ShowDialog().GetValueOrDefault())
            {
                try
                {
                    _Settings.InitializeSettings(prop.FileName);
                    // The path is saved only after the file has loaded without an exception.
                    Settings1.Default.ResourceDirectory = prop.FileName;
                    Settings1.Default.Save();
                }
                catch (Exception ex)
                {
                    // On a failed load the collection is emptied and the error is shown rather
                    // than rethrown.
                    _Settings.ResetCollection();
                    MessageBox.Show(ex.Message);
                }
               
            }
        }
    }
}
