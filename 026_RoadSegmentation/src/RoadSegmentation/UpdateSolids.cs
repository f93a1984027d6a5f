/*
 * Removes or rebuilds segmented solids for every corridor in the working database. For each
 * corridor, PerformUpdate first calls DeleteSegmentedSolids. It then replays every segmentation
 * setting saved for that corridor through a new Slicer and regenerates the drawing. The
 * parameterless DeleteSegmentedSolids goes over all corridors and then deletes both property set
 * definitions.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using RoadSegmentation.Model;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AutoCAD.Extensions.Civil.DatabaseServices;
using NLog;
using Autodesk.Civil.DatabaseServices;
using System.Linq;

namespace RoadSegmentation
{
    public partial class UpdateSolids
    {
        private ILogger _logger;
        private Setting _setting;

        public UpdateSolids(ILogger logger, Setting setting)
        {
            _logger = logger;
            _setting = setting;
        }

        public void DeleteSegmentedSolids()
        {
            var corridorIds = DatabaseExtensions.GetAllObjectIdsOfType<Corridor>(HostApplicationServices.WorkingDatabase).ToList();

            corridorIds.ForEach(id => DeleteSegmentedSolids(id));

            // The definitions are deleted only after the loop has finished with every corridor.
            PSetDefinitionHelper.DeletePropertiesSetFromDB("CorridorSegmentedSolidProperties");
            PSetDefinitionHelper.DeletePropertiesSetFromDB("CutAndFillSolidProperties");
        }

        public void PerformUpdate()
        {
            var corridorIds = DatabaseExtensions.GetAllObjectIdsOfType<Corridor>(HostApplicationServices.WorkingDatabase).ToList();

            corridorIds.ForEach(id => PerformUpdate(id));
        }

        public void PerformUpdate(ObjectId<Corridor> corridorId)
        {
            DeleteSegmentedSolids(corridorId);

            var settings = LinkCorridorSegmentation.GetSegmentationSettings(corridorId, _setting);

            foreach (var setting in settings)
            {
                // The fields are filled from the saved strings before the Slicer is built, because
                // its constructor validates the setting and throws when the setting is invalid.
                setting.PopulateFieldsFromSavedStrings();
                new Slicer(_logger, setting).PerformSlicing();
            }

            // The screen is regenerated once per corridor, after all of that corridor's settings
            // have been sliced.
            Application.DocumentManager.MdiActiveDocument.Editor.Regen();
        }
    }
}
