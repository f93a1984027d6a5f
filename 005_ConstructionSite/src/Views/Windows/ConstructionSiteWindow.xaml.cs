using System.Windows;
using System.Windows.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using ConstructionSite.Helpers;
using ConstructionSite.Model;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.Views.Windows
{
    /// <summary>
    /// The construction-site window: inserts a new set, or, given a placed set, rebuilds that set in place.
    /// </summary>
    public partial class ConstructionSiteWindow : Window
    {
        public ConstrunctionSiteModel Model { get; }

        /// <summary>
        /// The placed set being edited; null when inserting.
        /// </summary>
        public ObjectId ConstructionSiteId { get; }

        public ConstructionSiteWindow(ConstrunctionSiteModel model, ObjectId constructionSiteId = default)
        {
            Model = model;
            ConstructionSiteId = constructionSiteId;
            DataContext = model;
            InitializeComponent();
        }

        private void Pick_Click(object sender, RoutedEventArgs e)
        {
            using (AcadApp.DocumentManager.MdiActiveDocument.Editor.StartUserInteraction(new WindowInteropHelper(this).Handle))
                Model.PickEntity();
        }

        // The range picks of "complete length" off: each sets CurveH.StartPoint / EndPoint, then the preview follows.
        private void PickStart_Click(object sender, RoutedEventArgs e) => PickRange(true);

        private void PickEnd_Click(object sender, RoutedEventArgs e) => PickRange(false);

        private void PickRange(bool start)
        {
            if (Model.CurveH == null)
                return;
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            using (doc.Editor.StartUserInteraction(new WindowInteropHelper(this).Handle))
            using (var ta = doc.TransactionManager.StartTransaction())
            {
                if (start)
                    Model.CurveH.PickStartPoint(ta, doc.Editor);
                else
                    Model.CurveH.PickEndPoint(ta, doc.Editor);
                ta.Commit();
            }
            Model.AddTransiantGraphics();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // The preview is a placed block of its own: it goes before the set is placed.
            Model.RemoveGraphics();
            if (ConstructionSiteId.IsNull)
            {
                Model.InsterBlocks(Model.Title, ObjectId.Null);
                Model.SaveSettings();
            }
            else
            {
                // As a refresh rebuilds a set: the old set goes, the new one takes its name and layer.
                string name;
                ObjectId layerId;
                using (var ta = ConstructionSiteId.Database.TransactionManager.StartTransaction())
                {
                    var site = (BlockReference)ta.GetObject(ConstructionSiteId, OpenMode.ForRead);
                    name = site.Name;
                    layerId = site.LayerId;
                }
                CivilHelper.DeleteBlockReference(ConstructionSiteId, ObjectId.Null);
                Model.InsterBlocks(name, layerId, false);
            }
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => Model.RemoveGraphics();
    }
}
