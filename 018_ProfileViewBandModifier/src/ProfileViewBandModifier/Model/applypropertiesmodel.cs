/*
 * Holds the state behind the dialog that writes a new property onto sample lines, and pushes each
 * edited value to the drawing. Setting properties cascades: assigning MainAlignment loads the
 * alignment's sample line group ids and names, assigning SampleLineGroupId builds a
 * SampleLineGroupData for that group, and assigning GroupData copies its SampleLineData list into
 * SampleLines. Every setter raises PropertyChanged for itself before starting the next step, so
 * bound views see the outer value change first. ApplyProperties is the only step that writes, and
 * it is meant to run after the user has edited NewProperty on the listed lines.
 */
namespace ProfileViewBandModifier.Model
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using AutoCAD.Extensions.DatabaseServices;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using ProfileViewBandModifier.Helper;
    using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

    public partial class ApplyPropertiesModel : INotifyPropertyChanged
    {
        private SampleLineGroupData? _groupData;
        private List<SampleLineData>? _sampleLineData;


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
                // A null group yields an empty list rather than null, so the bound list clears
                // instead of keeping the previous group's lines.
                SampleLines = GroupData is null ? new List<SampleLineData>() : GroupData.SampleLineData;
            }
        }

        public List<SampleLineData>? SampleLines
        {
            get 
            { 
                return _sampleLineData;
            }
            set 
            { 
                _sampleLineData = value;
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

                // Each assignment builds fresh group data, even for the same id, which replaces
                // SampleLines with the new object's list.
                GroupData = new SampleLineGroupData(_sampleLineGroupId);
            }
        }

        public Dictionary<ObjectId, string>? SampleLineGroupIds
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

        public AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment> MainAlignment
        {
            get
            {
                return _MainAlignment;
            }
            set
            {
                _MainAlignment = value;
                NotifyPropertyChanged();
                SampleLineGroupIds = CivilHelper.GetSampleLineGroupNamesIDs(MainAlignment);
            }
        }

        public ApplyPropertiesModel()
        {
            // Starts with an empty list so ApplyProperties can run before any group is chosen and
            // then simply does nothing.
            SampleLines = new List<SampleLineData>();
        }

        public void ApplyProperties()
        {
            foreach ( SampleLineData data in SampleLines )
            {
                // Only lines whose NewProperty differs from AttachedProperty are written;
                // unchanged ones are skipped, so confirming without edits writes nothing.
                if ( data.AttachedProperty != data.NewProperty)
                {
                    ExtendedPropertyHelper helper = new ExtendedPropertyHelper();
                    helper.AddPropertyToSampleLine(data.SampleLineId, data.NewProperty);
                }
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyPropertyChanged(
           [System.Runtime.CompilerServices.CallerMemberName]
            string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
