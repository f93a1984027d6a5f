/*
 * Holds the state of a dialog that binds to it through INotifyPropertyChanged: the station list it
 * was built with, the chosen alignment, start and end stations, a user distance and a list of
 * codes. Setting the alignment stores the id first and then calls ReadAlignmentData. Changing the
 * delimiter raises PropertyChanged and also saves the delimiter's name to the application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using TELNERIO.Wedge.Properties;
using AUC = Autodesk.Civil.DatabaseServices;

namespace TELNERIO.Wedge
{
    public partial class DialogData : INotifyPropertyChanged
    {
        public Delimiter SelectedDelimiter
        {
            get { return _selectedDelimiter; }
            set
            {
                _selectedDelimiter = value;
                NotifyPropertyChanged();
                Settings.Default.Delimiter = _selectedDelimiter.ToString();
            }
        }

        private Delimiter _selectedDelimiter;
        private List<string> DimStyles;
        public double UserDistance { get; set; }
        public List<CodesData> CodesList { get; set; }

        public DialogData(StationList stationDataList)
        {
            StationDataList = stationDataList;
            // The list from CivilHelper.GetBemStyle is read once, when the dialog data is built.
            DimStyles = CivilHelper.GetBemStyle();
        }

        public StationList StationDataList { get; }

        public ObjectId<AUC.Alignment> Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                ReadAlignmentData();
            }
        }

        public Station StartStation { get; set; }
        public Station EndStation { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the SelectedDelimiter setter
        /// raises the event with "SelectedDelimiter".
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
