/*
 * Holds the selections and caption texts of the superelevation dialog and raises PropertyChanged
 * so bound controls follow each change. Setting MainAlignment cascades: it reloads
 * OffsetAlignments and the profile view ids that BandEditor later walks. Choosing Lane0Left or
 * Lane0Right loads the offset alignments of that lane into OffsetAlignmentsOut or
 * OffsetAlignmentsIn. Setting RType switches the captions and the visibility value between the
 * single and double road layouts. The constructor starts in single road mode and keeps only band
 * styles found in the drawing. ValidateData tells whether every alignment needed for the chosen
 * road type has been picked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;

using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

using SuperelevationBand.Helpers;
using SuperelevationBand.Properties;

namespace SuperelevationBand.Model
{
    /// <summary>
    /// <para>Model which holds UI data</para> 
    /// </summary>
    public partial class SBModel : INotifyPropertyChanged
    {
        #region members

        /// <summary>
        /// Backing fields for the road type and the caption texts; they are written only through
        /// their properties so the bound dialog is notified of each change.
        /// </summary>
        private RoadTypeUI _rType;
        private Visibility _isVisible;
        private string _l0Left;
        private string _l0Right;
        private string _l1Left;
        private string _l1Right;
        private string _l2Left;
        private string _l2Right;
        private string _l2Title;
        private string _l1Title;


        #endregion //members

        #region properties

        /// <summary>
        /// Currently selected alignment
        /// </summary>
        public ObjectId<Alignment> MainAlignment
        {
            set
            {
                // The field must be stored before ReadOffsetAlignments runs, because that method
                // reads MainAlignment back through the getter.
                _MainAlignment = value;
                NotifyPropertyChanged("MainAlignment");
                ReadOffsetAlignments();
                NotifyPropertyChanged("OffsetAlignments");
                // PVIds raises no change notification; it is read later, when BandEditor loops
                // over the profile views of this alignment.
                PVIds = CivilHelper.GetProfileViewIds(value);
            }
            get { return _MainAlignment; }
        }

        public ObjectId Lane0Left
        {
            set
            {
                _lane0Left = value;
                NotifyPropertyChanged("Lane0Left");
                // The offsets of the alignment picked as the left middle lane become the choices
                // for the outer lanes (OffsetAlignmentsOut).
                OffsetAlignmentsOut = CivilHelper.GetOffsetAlignments(value);
                NotifyPropertyChanged("OffsetAlignmentsOut");
            }
            get { return _lane0Left; }
        }

        public ObjectId Lane0Right
        {
            set
            {
                _lane0Right = value;
                NotifyPropertyChanged("Lane0Right");
                // Likewise the offsets of the right middle lane become the choices for the inner
                // lanes (OffsetAlignmentsIn).
                OffsetAlignmentsIn = CivilHelper.GetOffsetAlignments(value);
                NotifyPropertyChanged("OffsetAlignmentsIn");
            }
            get { return _lane0Right; }
        }

        public ObjectId LeftInsideLane
        {
            // The four inner and outer lane selections only store and notify; within this class
            // they are read only by ValidateData for a double road.
            set
            {
                _leftInsideLane = value;
                NotifyPropertyChanged("LeftInsideLane");
            }
            get { return _leftInsideLane; }
        }

        public ObjectId LeftOutsideLane
        {
            set
            {
                _leftOutsideLane = value;
                NotifyPropertyChanged("LeftOutsideLane");
            }
            get { return _leftOutsideLane; }
        }

        public ObjectId RightInsideLane
        {
            set
            {
                _rightInsideLane = value;
                NotifyPropertyChanged("RightInsideLane");
            }
            get { return _rightInsideLane; }
        }

        public ObjectId RightOutsideLane
        {
            set
            {
                _rightOutsideLane = value;
                NotifyPropertyChanged("RightOutsideLane");
            }
            get { return _rightOutsideLane; }
        }
        /// <summary>
        /// List of offset alignments of the current mainalignment
        /// </summary>
        public Dictionary<ObjectId, string> OffsetAlignments
        {
            set
            {
                _offsetAlignments = value;
                NotifyPropertyChanged("OffsetAlignments");
            }
            get { return _offsetAlignments; }
        }

        public Dictionary<ObjectId, string> OffsetAlignmentsIn
        {
            set
            {
                _offsetAlignmentsIn = value;
                NotifyPropertyChanged("OffsetAlignmentsIn");
            }
            get { return _offsetAlignmentsIn; }
        }

        public Dictionary<ObjectId, string> OffsetAlignmentsOut
        {
            set
            {
                _offsetAlignmentsOut = value;
                NotifyPropertyChanged("OffsetAlignmentsOut");
            }
            get { return _offsetAlignmentsOut; }
        }

        public RoadTypeUI RType
        {
            // For a single road the double road controls are collapsed, the middle captions become
            // the outside lane texts and L1Title becomes the plain lane title. Any other value
            // shows those controls and sets all six captions and both titles. Switching from
            // double back to single does not reset L1Left, L1Right, L2Left, L2Right or L2Title, so
            // they keep their last texts.
            set
            {
                _rType = value;
                NotifyPropertyChanged("RType");
                if (RType == RoadTypeUI.SingleRoad)
                {
                    IsVisible = Visibility.Collapsed;
                    NotifyPropertyChanged("IsVisible");
                    L0Left = Resources.LeftOutsideLane;
                    NotifyPropertyChanged("L1Left");
                    L0Right = Resources.RightOutsideLane;
                    NotifyPropertyChanged("L1Right");
                    L1Title = Resources.Lane;
                    NotifyPropertyChanged("L1Title");
                }
                else 
                {
                    IsVisible = Visibility.Visible;
                    NotifyPropertyChanged("IsVisible");
                    L0Left = Resources.MiddleLaneLeft;
                    NotifyPropertyChanged("L1Left");
                    L0Right = Resources.MiddleLaneRight;
                    NotifyPropertyChanged("L1Right");

                    L1Left = Resources.LeftInsideLane;
                    NotifyPropertyChanged("L1Left");
                    L1Right = Resources.LeftOutsideLane;
                    NotifyPropertyChanged("L1Right");

                    L2Left = Resources.RightInsideLane;
                    NotifyPropertyChanged("L2Left");
                    L2Right = Resources.RightOutsideLane;
                    NotifyPropertyChanged("L2Right");

                    L1Title = Resources.LaneLeft;
                    NotifyPropertyChanged("L1Title");
                    L2Title = Resources.LaneRight;
                    NotifyPropertyChanged("L2Title");
                }
            }
            get { return _rType; }
        }

        /// <summary>
        /// Visibility value the dialog can bind to; the RType setter sets it to Collapsed for a
        /// single road and to Visible otherwise.
        /// </summary>
        public Visibility IsVisible
        {
            set
            {
                _isVisible = value;
                NotifyPropertyChanged("IsVisible");
            }
            get { return _isVisible; }
        }

        public string L0Left
        {
            set
            {
                _l0Left = value;
                NotifyPropertyChanged("L0Left");
            }
            get { return _l0Left; }
        }

        public string L0Right
        {
            set
            {
                _l0Right = value;
                NotifyPropertyChanged("L0Right");
            }
            get { return _l0Right; }
        }

        public string L1Left
        {
            set
            {
                _l1Left = value;
                NotifyPropertyChanged("L1Left");
            }
            get { return _l1Left; }
        }

        public string L1Right
        {
            set
            {
                _l1Right = value;
                NotifyPropertyChanged("L1Right");
            }
            get { return _l1Right; }
        }

        public string L2Left
        {
            set
            {
                _l2Left = value;
                NotifyPropertyChanged("L2Left");
            }
            get { return _l2Left; }
        }

        public string L2Right
        {
            set
            {
                _l2Right = value;
                NotifyPropertyChanged("L2Right");
            }
            get { return _l2Right; }
        }

        public string L2Title
        {
            set
            {
                _l2Title = value;
                NotifyPropertyChanged("L2Title");
            }
            get { return _l2Title; }
        }

        public string L1Title
        {
            set
            {
                _l1Title = value;
                NotifyPropertyChanged("L1Title");
            }
            get { return _l1Title; }
        }

        /// <summary>
        /// Ids of the profile views of the current mainalignment
        /// </summary>
        public List<ObjectId> PVIds
        { set; get; }
        /// <summary>
        /// Band styles to work on, limited in the constructor to those whose style was found in the
        /// working database.
        /// </summary>
        public List<BandType> BandsToRead { get; set; }
        
        #endregion // properties

        #region ctor
        
        /// <summary>
        /// Default ctor of the model.
        /// </summary>
        public SBModel()
        {
            // Assigning through the property runs the RType setter, so the captions and visibility
            // are set before the dialog binds to the model.
            RType = RoadTypeUI.SingleRoad;
            // Each BandType looks its style up in the working database and marks itself
            // IsInDrawing only when found. For example, a drawing holding only the three FE-1000
            // styles yields a list of three entries.
            BandsToRead = BandType.GetAllBandTypesToRead().Where(b => b.IsInDrawing).ToList();
        }
        #endregion // ctor

        #region methods

        /// <summary>
        /// Reads the offset alignemnts of the currently selected mainalignment
        /// </summary>
        private void ReadOffsetAlignments()
        {
            // The offsets are queried before the null check below, so this call also runs when no
            // alignment is selected.
            Dictionary<ObjectId,string> collectOffsets = CivilHelper.GetOffsetAlignments(MainAlignment);

            // Indicate the user, if the mainalignment has no offset alignments
            if (MainAlignment.IsNull)
            {
                // With no alignment selected the list is emptied without a message, which clears
                // entries left from an earlier selection.
                OffsetAlignments = new Dictionary<ObjectId, string>();
                return;
            }
            else if (collectOffsets.Count == 0)
            {
                // The message only informs the user; the empty result is still assigned below, so
                // the previous offsets are cleared as well.
                MessageBox.Show(Resources.OffsetMessage);
            }
            OffsetAlignments = collectOffsets;

        }

        /// <summary>
        /// checks if the user has selected all alignments required for the current road type
        /// </summary>
        /// <returns></returns>
        public bool ValidateData()
        {
            // A single road needs three selections (main alignment and both middle lanes); any
            // other road type needs all seven. For example, a double road with the right outside
            // lane still unpicked returns false.
            if (RType == RoadTypeUI.SingleRoad)
            {
                if (MainAlignment.IsNull || Lane0Left.IsNull || Lane0Right.IsNull)
                    return false;
            }
            else
            {
                if (MainAlignment.IsNull || Lane0Left.IsNull || Lane0Right.IsNull || LeftInsideLane.IsNull || LeftOutsideLane.IsNull || RightInsideLane.IsNull || RightOutsideLane.IsNull)
                    return false;
            }

            return true;
        }

        #endregion // methods

        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller in this class passes the property name explicitly, so the CallerMemberName
        /// default is not relied on here.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // No handler is attached until a view subscribes, for example while the constructor
            // sets RType, so the null check avoids raising with no subscribers.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
