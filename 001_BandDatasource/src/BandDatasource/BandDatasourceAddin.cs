/*
 * Registers a ribbon button and a command that open the datasource dialog and then apply its
 * choices to the drawing. The command restores the last saved form state into a model and shows
 * the dialog modally on that model. When the user confirms with profile views and a pipe network
 * chosen, it hands the views' ids and the network id to DatasourceHandler.SetDataSources.
 */
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using Autodesk.Civil.DatabaseServices;

using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Runtime;

using BandDatasource.Extensions;
using BandDatasource.Model;
using BandDatasource.Properties;
using BandDatasource.UI;

namespace BandDatasource
{
    public class BandDatasourceAddin : AutoCADAddin
    {
        static BandDatasourceAddin()
        {
        }

        public BandDatasourceAddin() : base(typeof(BandDatasourceAddin))
        {
            // Kept for the dialog, which passes it to its base class.
            Instance = this;
        }

        public static BandDatasourceAddin Instance { get; private set; }

        #region COMMANDS

        [RibbonButtonFromResource(typeof(Resources), 
            Size = RibbonItemSize.Large, 
            Orientation = System.Windows.Controls.Orientation.Vertical,
            TextKey = nameof(Resources.AssigningDatasources),
            SmallImageKey = nameof(Resources.Icon_SetDatasources),
            LargeImageKey = nameof(Resources.Icon_SetDatasources_32))]
        [CommandMethod(nameof(Resources.AssigningDatasources))]
        public void AssigningDatasources()
        {
            // Falls back to a fresh model when no saved form data can be read, so the dialog
            // always starts from some state.
            AssigningDatasourcesModel model = UI.Extensions.DeserializeFormData<AssigningDatasourcesModel>();
            AssigningDatasourcesDialog dlg = new AssigningDatasourcesDialog(model);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument
                .HandleException(() =>
                {
                    bool? dlgResult = Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dlg);

                    // Null counts as not confirmed, so closing the window without OK changes
                    // nothing.
                    if (dlgResult != true)
                    {
                        return;
                    }

                    if (model.SelectedProfileViews == null || model.SelectedPipeNetworkId.IsNull)
                    {
                        return;
                    }

                    // The query is lazy and runs only when SetDataSources enumerates it.
                    var profileViewIds = model.SelectedProfileViews
                        .Cast<ProfileViewItem>()
                        .Select(p => p.Id);

                    DatasourceHandler.SetDataSources(profileViewIds, model.SelectedPipeNetworkId);
                });

        }

        #endregion
    }
}
