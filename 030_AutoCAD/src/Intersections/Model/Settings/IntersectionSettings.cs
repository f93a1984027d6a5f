/*
 * Holds the selection and the numeric values an intersection dialog binds to, and reports each
 * change through PropertyChanged via the shared Set helper, which raises the event only when a
 * value really differs. The constructor seeds every value from the values stored in
 * Settings1.Default. The reset methods instead read each property's declared DefaultValue string,
 * so a reset ignores what the user saved. Choosing an intersection by name resolves its id and
 * reads its roads, then clears the curb choice; the curb name is then resolved against that
 * intersection. For trial builds, Clone gives a detached copy, CloneAlignments on that copy swaps
 * its road ids for new alignment copies, and DeleteClonedAlignments erases those copies again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Common;
using Intersections.Model.Properties;
using Intersections.Settings;

namespace Intersections.Model.Settings
{
    /// <summary>
    /// What the dialog edits and the widening, drops and triangle are built from. A new object starts with the values
    /// last stored by the dialog (Settings1); the reset methods go back to the values Settings1 ships with.
    /// </summary>
    public class IntersectionSettings : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Ids of the alignment copies made by CloneAlignments, kept so DeleteClonedAlignments can
        /// erase them; Clone gives each copy a list of its own.
        /// </summary>
        private List<ObjectId> _clonedAlignments = new List<ObjectId>();

        public IntersectionSettings()
        {
            var s = Settings1.Default;
            _laneWidth = s.LaneWidth;
            _isAddWidening = s.IsAddWidening;
            _isAddSmallDrop = s.IsAddSmallDrop;
            _isAddBigDrop = s.IsAddBigDrop;
            _isAddTriangle = s.IsAddTriangle;
            _isDynamicLink = s.IsDynamicLink;
            _ia = s.IA; _iv = s.IV; _iz = s.IZ;
            _stopingDistanceLeft = s.IL; _stopingDistanceRight = s.IR;
            _transitionRadius = s.TransitionRadius;
            _r1Small = s.R1small; _r2Small = s.R2small; _dropWidth = s.DropWidthSmall;
            _r1Big = s.R1Big; _r2Big = s.R2Big; _rightOffset = s.RightOffset; _isRightOffset = s.IsRightOffset;
            _triangleLength = s.TriangleEdgeLength; _isWithoutEdge = s.IsWithoutEdge;
            // Starts with the Create label; nothing in this class changes it, so a caller that
            // edits existing islands must set it.
            OkButton = Resources.Create;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with object.Equals, so assigning a double or bool its current value raises
        /// nothing, and an equal image object is ignored too. CallerMemberName fills in the calling
        /// property's name, which is the name the bindings listen for.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Reads the DefaultValue declared for the key rather than the saved value, a string parsed
        /// with the invariant culture so a value like "3.5" parses the same under a comma-decimal
        /// locale. A key Settings1 does not declare, or a non-numeric default, makes this throw.
        /// </summary>
        private static double Default(string key) => double.Parse((string)Settings1.Default.Properties[key].DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
        /// <summary>
        /// Boolean counterpart of Default; bool.Parse accepts only "True" or "False", in any letter
        /// case.
        /// </summary>
        private static bool DefaultFlag(string key) => bool.Parse((string)Settings1.Default.Properties[key].DefaultValue);

        #region Selection
        private string _selectedIntersection;
        private string _selectedCurbAlignment;

        /// <summary>
        /// Null when the selected name matches no intersection; the curb lookup and the dialog's
        /// curb list both check this before opening it.
        /// </summary>
        public ObjectId<Intersection> IntersectionID { get; set; }
        public ObjectId CurbAlignmentID { get; set; }
        /// <summary>
        /// These four road ids are filled by CivilHelper.ReadRoads for the selected intersection,
        /// and on a trial copy CloneAlignments replaces them with ids of copies.
        /// </summary>
        public ObjectId MainAlignment { get; set; }
        public ObjectId SecondaryAlignment { get; set; }
        public ObjectId LeftOffsetAlignment { get; set; }
        public ObjectId RightOffsetAlignment { get; set; }
        /// <summary>The drop (and the triangle of a big drop) being edited; null for new ones.</summary>
        public ObjectId OldDropID { get; set; }
        public ObjectId OldTriangleID { get; set; }
        public ObjectId layerID { get; set; }
        public ObjectId SurfaceID { get; set; }
        /// <summary>Text of the dialog's OK button: Create for new islands, Update when editing.</summary>
        public string OkButton { get; set; }

        /// <summary>
        /// The intersection by name: its id and its roads (main and secondary alignment, the main road's offsets).
        /// The curb alignment chosen before belongs to the old intersection and is cleared.
        /// </summary>
        public string SelectedIntersection
        {
            get => _selectedIntersection;
            set
            {
                Set(ref _selectedIntersection, value);
                AcadHelper.Database.Wrap(ta =>
                {
                    IntersectionID = CivilHelper.GetIntersectionIdByName(ta, value);
                    // Roads are read only when the name matched an intersection.
                    if (!IntersectionID.IsNull)
                        CivilHelper.ReadRoads(ta, this);
                });
                // Written to the field, not the property, so no change is announced for the curb
                // and Set is bypassed; the previous curb belonged to the previous intersection.
                _selectedCurbAlignment = null;
                CurbAlignmentID = ObjectId.Null;
            }
        }

        public string SelectedCurbAlignment
        {
            get => _selectedCurbAlignment;
            set
            {
                Set(ref _selectedCurbAlignment, value);
                // Resolved against the intersection chosen at this moment, so SelectedIntersection
                // has to be set first; with no intersection the id becomes Null without opening
                // the database.
                CurbAlignmentID = IntersectionID.IsNull ? ObjectId.Null : AcadHelper.Database.Wrap(ta => CivilHelper.GetCurbAlignmentByName(ta, IntersectionID, value));
            }
        }
        #endregion

        #region Values
        /// <summary>
        /// Backing fields for the values; every property below assigns through Set, so each real
        /// change reaches the dialog.
        /// </summary>
        private double _laneWidth, _ia, _iv, _iz, _stopingDistanceLeft, _stopingDistanceRight, _transitionRadius;
        private double _r1Small, _r2Small, _dropWidth, _r1Big, _r2Big, _rightOffset, _triangleLength;
        private bool _isAddWidening, _isAddSmallDrop, _isAddBigDrop, _isAddTriangle, _isDynamicLink, _isRightOffset, _isWithoutEdge;

        public double LaneWidth { get => _laneWidth; set => Set(ref _laneWidth, value); }
        public double IA { get => _ia; set => Set(ref _ia, value); }
        public double IV { get => _iv; set => Set(ref _iv, value); }
        public double IZ { get => _iz; set => Set(ref _iz, value); }
        public double StopingDistanceLeft { get => _stopingDistanceLeft; set => Set(ref _stopingDistanceLeft, value); }
        public double StopingDistanceRight { get => _stopingDistanceRight; set => Set(ref _stopingDistanceRight, value); }
        public double TransitionRadius { get => _transitionRadius; set => Set(ref _transitionRadius, value); }
        public double R1Small { get => _r1Small; set => Set(ref _r1Small, value); }
        public double R2Small { get => _r2Small; set => Set(ref _r2Small, value); }
        public double DropWidth { get => _dropWidth; set => Set(ref _dropWidth, value); }
        public double R1Big { get => _r1Big; set => Set(ref _r1Big, value); }
        public double R2Big { get => _r2Big; set => Set(ref _r2Big, value); }
        public double RightOffset { get => _rightOffset; set => Set(ref _rightOffset, value); }
        public bool IsRightOffset { get => _isRightOffset; set => Set(ref _isRightOffset, value); }
        public double TriangleLength { get => _triangleLength; set => Set(ref _triangleLength, value); }
        public bool IsWithoutEdge { get => _isWithoutEdge; set => Set(ref _isWithoutEdge, value); }
        public bool IsAddWidening { get => _isAddWidening; set => Set(ref _isAddWidening, value); }
        public bool IsAddSmallDrop { get => _isAddSmallDrop; set => Set(ref _isAddSmallDrop, value); }
        public bool IsAddBigDrop { get => _isAddBigDrop; set => Set(ref _isAddBigDrop, value); }
        public bool IsAddTriangle { get => _isAddTriangle; set => Set(ref _isAddTriangle, value); }
        public bool IsDynamicLink { get => _isDynamicLink; set => Set(ref _isDynamicLink, value); }
        #endregion

        #region Pictures
        // The pictures explaining the focused field; typed object (the dialog puts WPF image sources in) so the
        // settings also load where WPF does not.
        private object _imageSourceSelection, _imageSourceWidening, _imageSourceSmallDrop, _imageSourceBigDrop, _imageSourceTriangle;

        public object ImageSourceSelection { get => _imageSourceSelection; set => Set(ref _imageSourceSelection, value); }
        public object ImageSourceWidening { get => _imageSourceWidening; set => Set(ref _imageSourceWidening, value); }
        public object ImageSourceSmallDrop { get => _imageSourceSmallDrop; set => Set(ref _imageSourceSmallDrop, value); }
        public object ImageSourceBigDrop { get => _imageSourceBigDrop; set => Set(ref _imageSourceBigDrop, value); }
        public object ImageSourceTriangle { get => _imageSourceTriangle; set => Set(ref _imageSourceTriangle, value); }
        #endregion

        #region Reset
        /// <summary>
        /// Each value goes through its property, so the dialog hears about every one that changes.
        /// The stopping distances come from the IL and IR keys; LaneWidth and the IsAdd flags keep
        /// their values.
        /// </summary>
        public void ResetWideningValues()
        {
            IA = Default("IA"); IV = Default("IV"); IZ = Default("IZ");
            StopingDistanceLeft = Default("IL"); StopingDistanceRight = Default("IR");
            TransitionRadius = Default("TransitionRadius");
        }

        /// <summary>
        /// Resets only the small drop's two radii and its width, which comes from the
        /// DropWidthSmall key.
        /// </summary>
        public void ResetSmallDropValues()
        {
            R1Small = Default("R1small"); R2Small = Default("R2small"); DropWidth = Default("DropWidthSmall");
        }

        /// <summary>
        /// Resets the big drop's radii and right offset, together with the IsRightOffset flag.
        /// </summary>
        public void ResetBigDropValues()
        {
            R1Big = Default("R1Big"); R2Big = Default("R2Big"); RightOffset = Default("RightOffset"); IsRightOffset = DefaultFlag("IsRightOffset");
        }

        /// <summary>
        /// Resets the triangle's edge length from the TriangleEdgeLength key and the IsWithoutEdge
        /// flag.
        /// </summary>
        public void RestTriangleValues()
        {
            TriangleLength = Default("TriangleEdgeLength"); IsWithoutEdge = DefaultFlag("IsWithoutEdge");
        }
        #endregion

        #region Trial copies
        /// <summary>A copy with the same ids and values, not listened to by the dialog.</summary>
        public object Clone()
        {
            // MemberwiseClone copies the ids, values, names and image references as they are.
            var copy = (IntersectionSettings)MemberwiseClone();
            // Dropping the handlers keeps changes made to the copy from reaching whatever listens
            // to the original.
            copy.PropertyChanged = null;
            // Without a new list the copy would share the original's list, and
            // DeleteClonedAlignments on one would erase and clear the other's copies.
            copy._clonedAlignments = new List<ObjectId>();
            return copy;
        }

        /// <summary>
        /// Replaces the main and secondary alignment and the main road's offsets by copies in model space, so a trial
        /// build changes the copies only. Only call on a clone.
        /// </summary>
        public void CloneAlignments()
        {
            AcadHelper.Database.Wrap(ta =>
            {
                // The copies go into the drawing's current space, opened for write once for all
                // four.
                var space = (BlockTableRecord)ta.GetObject(AcadHelper.Database.CurrentSpaceId, OpenMode.ForWrite);
                ObjectId Copy(ObjectId id)
                {
                    // A road the intersection lacks stays Null, and nothing is copied or tracked
                    // for it.
                    if (id.IsNull) return id;
                    var original = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                    var clone = (Alignment)original.Clone();
                    // The copy gets a name not yet used in the drawing, built from the original's
                    // name plus _test, so the two never clash.
                    clone.Name = Alignment.GetNextUniqueName(original.Name + "_test");
                    var cloneId = space.AppendEntity(clone);
                    ta.AddNewlyCreatedDBObject(clone, true);
                    // Recorded so DeleteClonedAlignments can find and erase this copy later.
                    _clonedAlignments.Add(cloneId);
                    return cloneId;
                }
                // From here on this object's road ids point at the copies, while the object it was
                // cloned from still holds the real roads.
                MainAlignment = Copy(MainAlignment);
                SecondaryAlignment = Copy(SecondaryAlignment);
                LeftOffsetAlignment = Copy(LeftOffsetAlignment);
                RightOffsetAlignment = Copy(RightOffsetAlignment);
            });
        }

        public void DeleteClonedAlignments()
        {
            // Erases from a copy of the list and then empties it, so a second call erases nothing.
            CivilHelper.EraseEntites(new List<ObjectId>(_clonedAlignments));
            _clonedAlignments.Clear();
        }
        #endregion
    }
}
