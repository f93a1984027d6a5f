/*
 * Holds the state of the colour-swap dialog and raises PropertyChanged for each property it sets,
 * so bindings stay current. IsFromOtherDrawing chooses between a source surface in the current
 * drawing and one read from another drawing, and its setter sets one of the two Visibility
 * properties to Visible and the other to Collapsed. The constructor loads that choice from the
 * user settings and SaveSettings writes it back, so the mode lasts between sessions.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceAnalysis.Helper;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SurfaceAnalysis.Model
{
    public partial class SwapSettings : INotifyPropertyChanged
    {
        private string _importPath;
        private bool _isFromOtherDrawing;
        public Visibility _externalVisibilty, _currentVisibilty;


        private List<SurfaceData> _externalSurfaces;
        private SurfaceData _selectdExternalSurface;

        public ObjectId<Surface> MainSurfaceID
        {
            get { return _mainsurfaceID; }
            set
            {
                _mainsurfaceID = value;
                NotifyPropertyChanged(nameof(MainSurfaceID));
            }
        }
        public ObjectId<Surface> SecondarySurfaceID
        {
            get { return _secondarysurfaceID; }
            set
            {
                _secondarysurfaceID = value;
                NotifyPropertyChanged(nameof(SecondarySurfaceID));
            }
        }
        public string ImportPath
        {
            get { return _importPath; }
            set
            {
                _importPath = value;
                NotifyPropertyChanged(nameof(ImportPath));
            }
        }
        public bool IsFromOtherDrawing
        {
            get { return _isFromOtherDrawing; }
            // Each assignment derives both Visibility values again from the flag, even when the
            // flag has not changed.
            set { _isFromOtherDrawing = value; NotifyPropertyChanged(nameof(IsFromOtherDrawing));

                if (IsFromOtherDrawing)
                {
                    ExternalVisibilty = Visibility.Visible;
                    CurrentVisibilty = Visibility.Collapsed;
                }
                else
                {
                    ExternalVisibilty = Visibility.Collapsed;
                    CurrentVisibilty = Visibility.Visible;
                }                
                NotifyPropertyChanged(nameof(ExternalVisibilty));
                NotifyPropertyChanged(nameof(CurrentVisibilty));
            }
        }
        public Visibility ExternalVisibilty
        {
            get { return _externalVisibilty; }
            set{  _externalVisibilty = value; NotifyPropertyChanged(nameof(ExternalVisibilty)); }
        }
        public Visibility CurrentVisibilty
        {
            get { return _currentVisibilty; }
            set { _currentVisibilty = value; NotifyPropertyChanged(nameof(CurrentVisibilty)); }
        }


        /// <summary>
        /// Assigning a new list raises a change, but adding to the existing list does not, which is
        /// why the dialog assigns a fresh list.
        /// </summary>
        public List<SurfaceData> ExternalSurfaces {  
            get { return _externalSurfaces; }
            set { _externalSurfaces = value;  NotifyPropertyChanged(nameof(ExternalSurfaces)); }
        }
        public SurfaceData SelectedExternalSurface
        {
            get { return _selectdExternalSurface; }
            set { _selectdExternalSurface = value;  NotifyPropertyChanged(nameof(SelectedExternalSurface)); }
        }

        public SwapSettings()
        {
            // The list starts empty rather than null.
            ExternalSurfaces = new();
            // This goes through the setter, so the Visibility values are set from the stored
            // choice, which defaults to true.
            IsFromOtherDrawing = Properties.Settings.Default.useExternal;
            
        }

        public void SaveSettings()
        {
            // Save stores the value for the current user; without it the change lasts only for
            // this session.
            Properties.Settings.Default.useExternal = IsFromOtherDrawing;
            Properties.Settings.Default.Save();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the name when it is omitted, although every caller here passes
        /// nameof explicitly.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new(propertyName));
    }
}
