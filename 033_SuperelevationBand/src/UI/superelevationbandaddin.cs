/*
 * Holds the dialog's choices as bindable properties and runs the command that turns them into a
 * CSV. RoCBuilder builds a Settings object and shows the modal dialog bound to it. On OK it passes
 * the chosen alignments, profiles, interval flag and sample line stations to
 * SuperElevation.CreateCSV inside one transaction. Choosing the main alignment refills the list of
 * sample line group names, and the stations are read from the drawing only when SampleLines is
 * read.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using SuperelevationBand.Model;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;
using Profile = Autodesk.Civil.DatabaseServices.Profile;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SuperelevationBand.UI
{
    public partial class Settings : INotifyPropertyChanged
    {
        private string _mainAlignmentName;
        private string _alignmentRightName;
        private string _alignmentLeftName;
        public Visibility _visibility;
        private string _selectedGroup;
        private IEnumerable<string> _SampleLineGroupNames;

        /// <summary>
        /// Each assignment queries the active drawing for the alignment's sample line group names
        /// and raises change notifications for both properties, so a bound group list refreshes
        /// whenever the main alignment changes.
        /// </summary>
        public ObjectId<Alignment> MainAlignment
        {
            get => _MainAlignment;
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged();
                SampleLineGroupNames = CivilExplorer.GetSampleLineNames(_MainAlignment);
                NotifyPropertyChanged(nameof(SampleLineGroupNames));
            }
        }

        public string MainAlignmentName
        {
            get => _mainAlignmentName;
            set
            {
                _mainAlignmentName = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId<Alignment> AlignmentRight
        {
            get => _AlignmentRight;
            set
            {
                _AlignmentRight = value;
                NotifyPropertyChanged();
            }
        }

        public string AlignmentRightName
        {
            get => _alignmentRightName;
            set
            {
                _alignmentRightName = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId<Alignment> AlignmentLeft
        {
            get => _AlignmentLeft;
            set
            {
                _AlignmentLeft = value;
                NotifyPropertyChanged();
            }
        }

        public string AlignmentLeftName
        {
            get => _alignmentLeftName;
            set
            {
                _alignmentLeftName = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId<Profile> ProfileIDMain
        {
            get => _ProfileIDMain;
            set
            {
                _ProfileIDMain = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId<Profile> ProfileIDLeft
        {
            get => _ProfileIDLeft;
            set
            {
                _ProfileIDLeft = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId<Profile> ProfileIDRight
        {
            get => _ProfileIDRight;
            set
            {
                _ProfileIDRight = value;
                NotifyPropertyChanged();
            }
        }

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isWithInterval { get; set; }

        /// <summary>
        /// Turning the flag on makes anything bound to Visibility visible, and turning it off hides
        /// it, so those controls follow the flag.
        /// </summary>
        public bool IsWithInterval
        {
            get => _isWithInterval;
            set
            {
                _isWithInterval = value;
                NotifyPropertyChanged();

                if (IsWithInterval == true)
                {
                    Visibility = Visibility.Visible;
                }
                else
                {
                    Visibility = Visibility.Hidden;
                }
                NotifyPropertyChanged(nameof(Visibility));
            }
        }

        public string SelectedGroup
        {
            get => _selectedGroup;
            set
            {
                _selectedGroup = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Computed on every read rather than stored. It opens a transaction and returns the sorted
        /// stations of the selected group, or an empty list while no main alignment or group is
        /// set.
        /// </summary>
        public List<double> SampleLines
        {
            get
            {
                if (!MainAlignment.IsNull && !string.IsNullOrEmpty(SelectedGroup))
                {
                    return CivilExplorer.GetSortedSampleLinesStations(MainAlignment, SelectedGroup);
                }
                return new List<double>();
            }
        }

        public IEnumerable<string> SampleLineGroupNames
        {
            get => _SampleLineGroupNames;
            set
            {
                _SampleLineGroupNames = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Starts hidden to match IsWithInterval, which defaults to false.
        /// </summary>
        public Settings()
        {
            Visibility = Visibility.Hidden;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// arguments; other names are passed explicitly.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class SuperelevationBandAddin : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor. The dialog's base constructor receives it, so the add-in must be
        /// constructed before any dialog is created.
        /// </summary>
        public static SuperelevationBandAddin Instance { get; private set; }

        public SuperelevationBandAddin()
            : base(typeof(SuperelevationBandAddin))
        {
            Instance = this;
        }

        [CommandMethod("RoCBuilder")]
        public void RoCBuilder()
        {
            // Visibility is set to Hidden again here, matching the constructor and the default
            // false IsWithInterval.
            Settings settings = new Settings()
            {
                Visibility = Visibility.Hidden

            };

            SuperelevationBandDialog dialog = new SuperelevationBandDialog(settings);
            dialog.ShowDialog();

            /// Der Nutzer hat im Dialog auf Ok geklickt.
            if (dialog.DialogResult == true)
            {
                // Everything CreateCSV does to the database runs in this single transaction, so
                // database changes from a failed run are rolled back together.
                using (Transaction ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // settings.SampleLines is evaluated at this point. It reads the stations
                        // from the drawing now, through a separate transaction started while this
                        // one is open.
                        SuperElevation.CreateCSV(ta, settings.MainAlignment, settings.AlignmentLeft, settings.AlignmentRight, settings.ProfileIDMain, settings.ProfileIDLeft, settings.ProfileIDRight, settings.IsWithInterval, settings.SampleLines);

                    }
                    catch (System.Exception ex)
                    {
                        // Aborting rolls back the database changes, and the early return skips the
                        // commit. The exception message is shown to the user instead of
                        // propagating.
                        ta.Abort();
                        Application.ShowAlertDialog(ex.Message);
                        return;
                    }

                    ta.Commit();
                }
            }

        }
    }
}
