/*
 * Shows GAEB data on Civil 3D note labels placed at drawing objects and keeps a label per object
 * in step with that data. The public CreateLabel reads the object's location, looks for a label
 * whose second text component holds the object's handle, and merges the given position number with
 * those already stored on the object. It then updates that label, creates one through the private
 * overload, or erases it. The handle that UpdateLabel writes into the second component is what
 * lets IsLabelExist find the label again. Every step runs inside the caller's transaction.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaebImport.Model.Common;
using NoteLabel = Autodesk.Civil.DatabaseServices.NoteLabel;

namespace GaebImport.Model.Helpers
{
    /// <summary>
    /// Class helper that provides methods for handling labels.
    /// </summary>
    public static partial class GaebLabels
    {
        /// <summary>
        /// The name of the label
        /// </summary>
        public static string LabelName = "DE_Label_Gaeb [2021]";
        public static void CreateLabel(Transaction ta, DBObject Object, string Position)
        {
            //then we check for its location on the AutoCAD Plane. if they are 0,0,0 we skip labeling, because it
            //indicates that object is not on Modelspace.
            Point3d ObjectLocation = ObjectInformation.GetObjectInformation(Object).GetLocation();

            // Objects reported at the origin are left without a label, and any existing label for
            // them is left untouched.
            if (ObjectLocation == Point3d.Origin)
                return; //if its location is at centrum, we skip it.

            Tuple<bool, NoteLabel> LabelData = IsLabelExist(ta, Object.ObjectId.Handle);

            // Example: stored positions ["01.02"] and Position "01.03" give "01.02\P01.03". With
            // no stored positions and an empty or null Position the result stays empty, so an
            // existing label is erased and a missing one is not created.
            string _Position = GetPositionString(GaebExtendedDataProperties.IsAnyGaebPropertyAlreadyAttachToObject(ta, Object.ObjectId), Position);

            if (LabelData.Item1 == true && string.IsNullOrEmpty(_Position) == false)
            {
                UpdateLabel(ta, LabelData.Item2.ObjectId, Object, _Position);
            }
            else if (LabelData.Item1 == false && string.IsNullOrEmpty(_Position) == false)
            {
                CreateLabel(ta, ObjectLocation, _Position, Object); //create the first label
            }
            else if (LabelData.Item1 == true && string.IsNullOrEmpty(_Position) == true)
            {
                // Erase works here because IsLabelExist returned the label opened for write.
                LabelData.Item2.Erase();//erase that label if no PositionNumber is given
            }
        }
        /// <summary>
        /// This will create a new Label for that given <see cref="DBObject"/>.
        /// </summary>
        /// <param name="Position">the PositionNumber separated by \\P</param>
        private static ObjectId CreateLabel(Transaction ta, Point3d Location, string Position, DBObject Object)
        {                          
            ObjectId LabelId = ObjectId.Null;

            try
            {
                // The style list comes from the active document, not from the database of the
                // transaction passed in.
                CivilDocument Civ3Ddoc = CivilDocument.GetCivilDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);

                ObjectId LabelStyleId = ObjectId.Null;

                // The first general note label style named LabelName is used. If none matches,
                // LabelStyleId stays Null and is passed to Create as it is.
                foreach (ObjectId lsid in Civ3Ddoc.Styles.LabelStyles.GeneralNoteLabelStyles)
                {
                    LabelStyle LS = ta.GetObject(lsid, OpenMode.ForRead) as LabelStyle;

                    if (LS.Name == LabelName)
                    {
                        LabelStyleId = lsid;
                        break;
                    }
                }

                LabelId = NoteLabel.Create(Location, LabelStyleId, ObjectId.Null);

                //Set the Position Information
                UpdateLabel(ta, LabelId, Object, Position);

            }
            catch
            {
                //ignore if some type of label cant be set, but it will not brake the code.
            }

            // Stays ObjectId.Null when the lookup or Create threw. If only UpdateLabel failed, the
            // new label's id is returned with its style's default text.
            return LabelId;
        }

        /// <summary>
        /// Needs a label style with at least three text components: the first gets the visible
        /// text, the second the handle used for lookup, and the third the .NET type name.
        /// </summary>
        private static void UpdateLabel(Transaction ta, ObjectId LabelId, Autodesk.AutoCAD.DatabaseServices.DBObject Object, string Position)
        {
            Autodesk.Civil.DatabaseServices.Label Label = ta.GetObject(LabelId, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Label;

            ObjectIdCollection SubEntId = Label.GetTextComponentIds();

            // The handle is written as its decimal value, matching the comparison in IsLabelExist.
            string Handle = Object.ObjectId.Handle.Value.ToString();
            string GaebType = ObjectInformation.GetObjectInformation(Object).GetGaebType();
            string Measurement = ObjectInformation.GetObjectInformation(Object).GetMeasurements();
            string ObjectTypeName = Object.GetType().Name;
            string GaebName = ObjectInformation.GetObjectInformation(Object).GetName();

            string TextToSet = "";

            //if name is empty do not write any name
            if (string.IsNullOrEmpty(GaebName))
            {
                // Example: type "Pipe", handle 1234, measurement "12.5 m", position "01.02" gives
                // "Pipe: 1234\P12.5 m\P01.02", where \P is an MText paragraph break.
                TextToSet = "Type: HandleID\\PMeasurement\\PPositio1".Replace("Type", GaebType).Replace("HandleID", Handle).Replace("Positio1", Position).Replace("Measurement", Measurement);
            }
            else
            {
                TextToSet = "Type: HandleID\\PName\\PMeasurement\\PPositio1".Replace("Type", GaebType).Replace("Name", GaebName).Replace("HandleID", Handle).Replace("Positio1", Position).Replace("Measurement", Measurement);
            }      

            Label.SetTextComponentOverride(SubEntId[0], TextToSet, Autodesk.Civil.TextJustificationType.BottomLeft);
            Label.SetTextComponentOverride(SubEntId[1], Handle, Autodesk.Civil.TextJustificationType.BottomLeft);
            Label.SetTextComponentOverride(SubEntId[2], ObjectTypeName, Autodesk.Civil.TextJustificationType.BottomLeft);
        }

        public static Tuple<bool,NoteLabel> IsLabelExist(Transaction ta, Handle handle)
        {
            
            // Scans every note label in the active drawing, so the cost grows with the number of
            // labels.
            var Allnotes = AutoCAD.Extensions.DatabaseServices.DatabaseExtensions.GetAllObjectIdsOfType<Autodesk.Civil.DatabaseServices.NoteLabel>
                (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);

            foreach (var note in Allnotes)
            {
                ObjectId id = note;
                // Opened for write so that the caller can erase or override the returned label.
                Autodesk.Civil.DatabaseServices.NoteLabel myNote = ta.GetObject(id, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.NoteLabel;

                ObjectIdCollection SubEntId = myNote.GetTextComponentIds();

                // Labels with fewer than two text components cannot carry a handle and are
                // skipped.
                if (SubEntId.Count > 1)
                {
                    var res = myNote.GetTextComponentOverride(SubEntId[1]);

                    // The first label whose second component text equals the decimal handle is
                    // returned.
                    if (res == handle.Value.ToString())
                    {
                        return new Tuple<bool, NoteLabel>(true, myNote);
                    }
                }


            }

            return new Tuple<bool, NoteLabel>(false, null);
        }

        private static string GetPositionString(List<string> AlreadyExistedPositions, string NewPosition)
        {
            if (AlreadyExistedPositions.Count == 0)
            {
                return NewPosition;
            }
            else
            {
                string sNewPosition = "";

                foreach (string item in AlreadyExistedPositions)
                {
                    sNewPosition = sNewPosition + item +"\\P";
                }

                // This is a substring test, so a new position contained in an existing one, such
                // as "01.1" inside "01.10", is not appended.
                if (sNewPosition.Contains(NewPosition) == false)
                {
                    sNewPosition = sNewPosition + NewPosition;
                }

                // An empty NewPosition is never appended, because Contains("") is true. The
                // trailing \P is removed instead, so ["01.02","01.03"] becomes "01.02\P01.03".
                if (NewPosition == "")
                {
                    sNewPosition = sNewPosition.Remove(sNewPosition.Length - 2);
                }

                return sNewPosition;
            }
            
            
        }
    }
}
