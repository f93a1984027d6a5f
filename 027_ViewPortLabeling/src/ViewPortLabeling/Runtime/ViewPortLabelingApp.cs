/*
 * Registers the ViewPortGrid command; Initialize and Terminate are empty, so loading and unloading
 * do nothing else.
 */
using Autodesk.AutoCAD.Runtime;
using ViewPortLabeling.Helpers;
using ViewPortLabeling.Model;

namespace ViewPortLabeling.Runtime
{
    public class ViewPortLabelingApp : IExtensionApplication
    {
        public void Initialize() { }

        public void Terminate() { }

        /// <summary>Labels a picked layout viewport with the grid of the saved default settings.</summary>
        [CommandMethod("ViewPortGrid")]
        public void CreateViewPortGrid()
        {
            var viewPortId = CivilHelper.GetViewPortSelection();
            // A null id means no viewport was picked, and the command ends without changes.
            if (viewPortId.IsNull) return;
            var settings = new Settings(viewPortId);
            // The settings are saved as the new user defaults before Labeling draws the grid.
            settings.SaveSettings();
            new Labeling(settings);
        }
    }
}
