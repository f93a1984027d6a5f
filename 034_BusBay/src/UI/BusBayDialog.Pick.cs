/*
 * Prompts in the active AutoCAD document for a single entity, accepting alignments only, and
 * stores the pick as the dialog settings' main alignment.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using System.Windows;
using AutoCADApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BusBay.UI
{
    public partial class BusBayDialog
    {
        /// <summary>Lets the user pick the main alignment in the drawing.</summary>
        private void ClickPickAlignment(object sender, RoutedEventArgs e)
        {
            var options = new PromptEntityOptions("\n" + Properties.Resources.PIckMessage);
            options.SetRejectMessage("\n" + Properties.Resources.Alignmnet);
            // false also admits classes derived from Alignment.
            options.AddAllowedClass(typeof(Alignment), false);
            var result = AutoCADApplication.DocumentManager.MdiActiveDocument.Editor.GetEntity(options);
            // A cancelled or failed pick leaves the setting unchanged.
            if (result.Status == PromptStatus.OK)
                _settings.MainAlignment = (ObjectId<Alignment>)result.ObjectId;
        }
    }
}
