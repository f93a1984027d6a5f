/*
 * Lets the user select a construction site block and loads its model from extension data, keeping
 * both the selected id and the model on the instance for later use.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Ribbon;
using ConstructionSite.FilterExtention;
using ConstructionSite.Helpers;
using ConstructionSite.Model;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ConstructionSite.BlocksHelpers
{
    public class EditEntity
    {
        public ObjectId ConstructionSiteId { get; set; }



        public ConstrunctionSiteModel _Model { get; set; }

        public EditEntity()
        {
        }

        public ConstrunctionSiteModel GetObject()
        {
            ConstructionSiteId = BlockReader.SelectConstructionSite();
            // If nothing is selected the method returns null and leaves _Model as it was.
            if (ConstructionSiteId.IsNull)
            {
                return null;
            }
            _Model = ExtendedData.ExtensionDataHelper.GetSiteData(ConstructionSiteId, false, true);
            return _Model;
        }
    }
}
