/*
 * Gathers, for one picked sectional data band label group, the profile view, alignment, sample
 * line groups, band styles and sample line styles that the modify dialog shows. Construction
 * drives everything: it prompts for the label group, and assigning SectionLabelGroupId triggers
 * the data extraction, which fills profile view, alignment and group list in that order, because
 * each step reads the id set by the one before. Choosing a sample line group later rebuilds
 * GroupData. IsChangeStyle controls StyleVisibility so the style pickers appear only when style
 * changes are switched on. Each setter raises PropertyChanged for its own name before any
 * follow-up work.
 */
namespace ProfileViewBandModifier.Model
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using AutoCAD.Extensions.ApplicationServices;
    using AutoCAD.Extensions.DatabaseServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.Civil.DatabaseServices;
    using global::ProfileViewBandModifier.Helper;
    using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
    using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

    public partial class BandModifierModel : INotifyPropertyChanged
    {
        private BandStyleFinder? _bandStyleInfo;
        private string? _profileViewName;
        private string? _MainAlignmentName;
        private SampleLineGroupData? _groupData;
        private bool _isChangeStyle;
        private System.Windows.Visibility _styleVisibility;

        public BandStyleFinder? BandStyleInfo
        {
            get
            {
                return _bandStyleInfo;
            }
            set
            {
                _bandStyleInfo = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId ProfileViewId
        {
            get
            {
                return _profileViewId;
            }
            set
            {
                _profileViewId = value;
                NotifyPropertyChanged();
            }
        }

        public string ProfileViewName
        {
            get
            {
                return _profileViewName;
            }
            set
            {
                _profileViewName = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId SectionLabelGroupId
        {
            get
            {
                return _sectionLabelGroupId;
            }
            set
            {
                _sectionLabelGroupId = value;
                NotifyPropertyChanged();
                // Setting the label group runs the extraction immediately, so every dependent
                // property is reloaded whenever a new group is assigned.
                DataExtractor();
            }
        }

        public ObjectId MainAlignment
        {
            get
            {
                return _MainAlignment;
            }
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged();
            }
        }

        public string MainAlignmentName
        {
            get
            {
                return _MainAlignmentName;
            }
            set
            {
                _MainAlignmentName = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId SampleLineGroupId
        {
            get
            {
                return _sampleLineGroupId;
            }
            set
            {
                _sampleLineGroupId = value;
                NotifyPropertyChanged();

                // A new SampleLineGroupData is built on each assignment, replacing GroupData even
                // when the same id is chosen again.
                GroupData = new SampleLineGroupData(_sampleLineGroupId);
            }
        }

        public Dictionary<ObjectId,string>? SampleLineGroupIds
        {
            get
            {
                return _sampleLineGroupIds;
            }
            set
            {
                _sampleLineGroupIds = value;
                NotifyPropertyChanged();
            }
        }

        public SampleLineGroupData? GroupData
        { 
            get
            {
                return _groupData;
            }
            set
            {
                _groupData = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsChangeStyle
        {
            get
            {
                return _isChangeStyle;
            }
            set
            {
                _isChangeStyle = value;
                NotifyPropertyChanged();

                // Keeps StyleVisibility tied to the flag: false collapses the style controls, true
                // shows them; both notifications are raised, IsChangeStyle first.
                if (IsChangeStyle == false)
                {
                    StyleVisibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    StyleVisibility = System.Windows.Visibility.Visible;
                }
            }
        }

        public System.Windows.Visibility StyleVisibility
        {
            get 
            { 
                return _styleVisibility;
            }
            set
            {
                _styleVisibility = value;
                NotifyPropertyChanged();
            }
        }

        public ObjectId SelectedSampleLineStyle
        {
            get
            {
                return _selectedSampleLineStyle;
            }
            set
            {
                _selectedSampleLineStyle = value;
                NotifyPropertyChanged();
            }
        }

        public Dictionary<ObjectId, string> SampleLineStyles
        {
            get
            {
                return _sampleLineStyles;
            }
            set
            {
                _sampleLineStyles = value;
                NotifyPropertyChanged();
            }
        }
        
		public ObjectId SelectedSampleLineLabelStyle
        {
            get
            {
                return _selectedSampleLineLabelStyle;
            }
            set
            {
                _selectedSampleLineLabelStyle = value;
                NotifyPropertyChanged();
            }
        }

        public Dictionary<ObjectId, string> SampleLineLabelStyles
        {
            get
            {
                return _sampleLineLabelStyles;
            }
            set
            {
                _sampleLineLabelStyles = value;
                NotifyPropertyChanged();
            }
        }

        public BandModifierModel()
        {
            // Setting the flag first also sets StyleVisibility to Collapsed, so the style controls
            // start hidden even if the constructor returns early below.
            IsChangeStyle = false;
            // Style name that is preselected in both style lists when a style with exactly that
            // name exists.
            string styleName = "_keine Darstellung";

            // Prompts the user to pick a band label group before the dialog opens; a null id means
            // nothing was picked.
            ObjectId sectionLabelGroupId = CivilHelper.SelectBandLabelGroup();
            if (sectionLabelGroupId.IsNull)
            {
                // Returning here leaves the styles, profile view and alignment data unset, and the
                // dialog still opens with those fields empty.
                return;
            }

            // Assigning through the property, not the field, is what triggers the data extraction.
            SectionLabelGroupId = sectionLabelGroupId;

            SampleLineStyles = CivilHelper.GetSampleLineStyles();
            SampleLineLabelStyles = CivilHelper.GetSampleLineLabelStyles();

            // Matches on the display name: with styles {A: "Standard", B: the name above} key B is
            // chosen; if no entry has that name, the first entry in enumeration order is used.
            SelectedSampleLineStyle = SampleLineStyles.Any(s => s.Value == styleName)
                ? SampleLineStyles.First(s => s.Value == styleName).Key
                : SampleLineStyles.First().Key;

            // Same rule for label styles, chosen independently, so one list can fall back to its
            // first entry while the other finds the named style.
            SelectedSampleLineLabelStyle = SampleLineLabelStyles.Any(s => s.Value == styleName)
                ? SampleLineLabelStyles.First(s => s.Value == styleName).Key
                : SampleLineLabelStyles.First().Key;
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged(
           [System.Runtime.CompilerServices.CallerMemberName] 
            string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Follows the chain from label group to profile view to alignment inside the caller's
        /// transaction, opening every object read-only so nothing in the drawing is changed.
        /// </summary>
        private void ExtractData(Transaction tx)
        {
            SectionalDataBandLabelGroup sectionLabelGroup =
                (SectionalDataBandLabelGroup)tx.GetObject(SectionLabelGroupId, OpenMode.ForRead);

            // ProfileViewId must be set here because the next GetObject call and BandStyleFinder
            // below both read it back through the property.
            ProfileViewId = sectionLabelGroup.ViewId;
            ProfileView profileView = (ProfileView)tx.GetObject(ProfileViewId, OpenMode.ForRead);

            ProfileViewName = profileView.Name;

            // MainAlignment must be assigned before the sample line group lookup, which reads it
            // as the alignment whose groups are listed.
            MainAlignment = profileView.AlignmentId;
            Alignment alignment = (Alignment)tx.GetObject(MainAlignment, OpenMode.ForRead);

            MainAlignmentName = alignment.Name;

            SampleLineGroupIds = CivilHelper.GetSampleLineGroupNamesIDs(MainAlignment);

            // Built last, once both the label group id and the profile view id are known.
            BandStyleInfo = new BandStyleFinder(SectionLabelGroupId, ProfileViewId);
        }
    }
}
