/*
 * Fills the dialog's two lists: on load, every intersection name in the drawing, and on each
 * intersection change, the names of that intersection's curb return alignments, one per region.
 * Picking in the drawing hides the dialog while the editor prompts, then selects the picked name
 * in the matching list. A picked alignment that is not in the current curb list is rejected with a
 * message.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Settings;

namespace Intersections.UI
{
    /// <summary>
    /// The Selection page: the intersections of the drawing and the curb returns of the chosen one, picked from the
    /// lists or in the drawing.
    /// </summary>
    public partial class IntersectionDialog
    {
        private void Select_Intersection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses the intersection id already resolved in _settings; when it is Null the curb
            // list becomes empty.
            Select_CurbAlignment.ItemsSource = AcadHelper.Database.Wrap(ta => _settings.IntersectionID.IsNull ? new string[0]
                : ((Intersection)ta.GetObject(_settings.IntersectionID, OpenMode.ForRead)).IntersectionRegions
                    .Select(r => ((Alignment)ta.GetObject(r.CurbReturnAlignmentId, OpenMode.ForRead)).Name).ToArray());
        }

        private void CurbAlignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            Select_Intersection.ItemsSource = AcadHelper.Database.Wrap(ta => AcadHelper.Database.GetAllObjectIdsOfType<Intersection>()
                .Select(id => ((Intersection)ta.GetObject(id, OpenMode.ForRead)).Name).ToArray());
        }

        private void ClickPickIntersection(object sender, RoutedEventArgs e)
        {
            var name = Pick<Intersection>(Properties.Resources.SelectIntersection, Properties.Resources.SelectIntersectionFail);
            // A cancelled or rejected pick leaves the current choice unchanged.
            if (name != null) Select_Intersection.SelectedItem = name;
        }

        private void ClickPickCurbAlignment(object sender, RoutedEventArgs e)
        {
            var name = Pick<Alignment>(Properties.Resources.SelectCurb, Properties.Resources.SelectCurbFail);
            // Only names already in the curb list are accepted; any other alignment brings up the
            // SelectCurbFail message, and a cancel does nothing.
            if (name != null && Select_CurbAlignment.Items.Contains(name)) Select_CurbAlignment.SelectedItem = name;
            else if (name != null) MessageBox.Show(Properties.Resources.SelectCurbFail, Properties.Resources.CurbAlignment, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>The name of the object of type T the user picks, with the dialog hidden meanwhile; null on cancel.</summary>
        private string Pick<T>(string message, string reject) where T : Autodesk.Civil.DatabaseServices.Entity
        {
            // Hidden so the user can reach the drawing; the finally shows the dialog again on
            // every path, including a cancelled prompt or an exception.
            Hide();
            try
            {
                var options = new PromptEntityOptions("\n" + message + ": ");
                options.SetRejectMessage("\n" + reject);
                // With false, classes derived from T are accepted as well as T itself.
                options.AddAllowedClass(typeof(T), false);
                var result = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetEntity(options);
                return result.Status != PromptStatus.OK ? null : AcadHelper.Database.Wrap(ta => ((T)ta.GetObject(result.ObjectId, OpenMode.ForRead)).Name);
            }
            finally
            {
                Show();
            }
        }
    }
}
