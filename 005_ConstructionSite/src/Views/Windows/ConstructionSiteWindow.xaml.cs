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
