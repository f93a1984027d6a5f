/*
 * Runs the band update for every profile view the model has collected by creating one
 * ProfileViewExtractar per id in PVIds. Each one gets the same model, so all profile views are
 * handled with one set of dialog selections.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using SuperelevationBand.Model;
using SuperelevationBand.Helpers;
using SuperelevationBand.Properties;
using SuperelevationBand.UI;

using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;

using System.Windows.Controls;
using Autodesk.Windows;

namespace SuperelevationBand
{
    /// <summary>
    /// <para>Editor for the Superelevation Bandstyles.</para> 
    /// </summary>

    public class BandEditor
    {

        #region members

        private SBModel model;

       
        #endregion // members

        public BandEditor(SBModel model)
        {
            // PVIds is filled only when MainAlignment is set on the model, so the dialog must have
            // picked an alignment first; the caller checks this through ValidateData before
            // constructing the editor.
            foreach (ObjectId pvId in model.PVIds)
            {
                ProfileViewExtractar pve = new ProfileViewExtractar(pvId, model);
            }
        }

    }
}
