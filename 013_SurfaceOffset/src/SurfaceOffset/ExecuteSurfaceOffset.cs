/*
 * Runs the offset command. It checks for a Civil 3D API method, then asks for a TIN surface and an
 * offset value, and hands both to GeometryModification.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceOffset.Helpers;
using System.Windows.Input;

namespace SurfaceOffset
{
    public class ExecuteSurfaceOffset
    {
        public ExecuteSurfaceOffset()
        {
            // Reflection looks for CreateSolidsAtDepth on TinSurface; if the method is absent, the
            // command stops after a message.
            if (typeof(TinSurface).GetMethod("CreateSolidsAtDepth") == null)
            {
                System.Windows.MessageBox.Show("The app only works on Civil3D version 2020.1 or higher! Please update your CIVIL3D");
                return;
            }
            ObjectId SurfaceID = CivilHelper.GetSurfaceBySelection();
            double Value = CivilHelper.GetOffsetValueFromUser();
            // A cancelled offset prompt returns NaN and ends the command.
            if (double.IsNaN(Value))
                return;
            // The wait cursor covers only the geometry step.
            Mouse.OverrideCursor = Cursors.Wait;
            GeometryModification.ExecuteAlgorithm(SurfaceID, Value);
            Mouse.OverrideCursor = Cursors.Arrow;
        }
    }
}
