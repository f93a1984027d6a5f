/*
 * Code-behind for the window that adds or edits one bay definition. The window binds to a
 * ChangeTypSettings object that carries the bay, the heading and the OK button text. This lets
 * BusBayDialog use one window for both Add and Edit and read the bay back from the same object
 * after the window closes.
 */
using AutoCAD.Extensions.UI.Dialogs;
using BusBay.Model.Common;
using BusBay.Utils;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace BusBay.UI
{
    /// <summary>
    /// Interaction logic for AddEditDialog.xaml
    /// </summary>
    public partial class AddEditDialog : AddinBaseDialog
    {
        public ChangeTypSettings _settings;
        public AddEditDialog(ChangeTypSettings settings) : base(BusBayAddin.Instance)
        {
            InitializeComponent();
            // The bay is shared with the caller, not copied; BusBayDialog relies on this when it
            // writes the old values back after a cancelled edit.
            this.DataContext = settings;
            _settings = settings;
        }
        public class ChangeTypSettings : INotifyPropertyChanged
        {

            public BayDefination Bay { get; set; }
            
            public string DialogHeading { get; set; }
            public string OKContent { get; set; }

            /// <summary>
            /// This constructor leaves DialogHeading and OKContent null.
            /// </summary>
            public ChangeTypSettings(BayDefination bay)
            {
                this.Bay = bay;
            }

            public ChangeTypSettings(string Heading, string OkContent, BayDefination bay)
            {
                this.DialogHeading = Heading;
                this.OKContent = OkContent;
                this.Bay = bay;
            }
            
            public event PropertyChangedEventHandler PropertyChanged;
            private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
