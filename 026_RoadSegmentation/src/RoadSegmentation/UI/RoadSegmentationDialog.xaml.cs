/*
 * WPF dialog bound to a Setting. It shows the regions in a multi-select combo and writes the
 * checked ones back to the setting. It also lets the user pick a .VOL file, which is stored in the
 * setting only when reading it gives at least one element.
 */
using JalveTo.WPF.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Linq;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Microsoft.Win32;
using RoadSegmentation.Model;
using System;
using AutoCAD.Extensions.UI.Dialogs;

namespace RoadSegmentation.UI
{
    public partial class RoadSegmentationDialog : AddinBaseDialog
    {
        private Setting _setting;

        public RoadSegmentationDialog(Setting settings) : base(RoadSegmentationAddin.Instance)
        {
            InitializeComponent();
            DataContext = settings;
            _setting = settings;
            // The checked regions are the settings' selected regions; the saved ones start checked.
            foreach (var region in settings.RegionNames ?? Enumerable.Empty<RegionName>())
                if (settings.SelectedRegionsNamesList != null && settings.SelectedRegionsNamesList.Contains(region.Name))
                    _combo.SelectedItems.Add(region);
            // The handler is attached after the saved regions are checked, so that first fill does
            // not write back. Each later change replaces the whole SelectedRegionsNames list.
            _combo.SelectedItems.CollectionChanged += (s, e) => _setting.SelectedRegionsNames = _combo.SelectedItems.ToList();
        }

        private void BrowseVolumeFile(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog
            {
                Filter = "*.VOL|*.VOL",
                Title = "Select .VOL File",
            };

            // ShowDialog returns a nullable bool, and it is false when the user cancels.
            if (openFile.ShowDialog().Value)
            {
                var volumeData = VolumeFileElement.ReadFromFile(openFile.FileName);

                // An empty result counts as a read error. The earlier file path and data stay in
                // the setting.
                if (volumeData.Count() > 0)
                {
                    _setting.VolumeFilePath = openFile.FileName;
                    _setting.VolumeFileData = volumeData;
                }
                else
                {
                    MessageBox.Show(string.Format(Properties.Resources.ErrorReadingVolumeFile, openFile.FileName), Properties.Resources.SegmentationofRoadSolids, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
