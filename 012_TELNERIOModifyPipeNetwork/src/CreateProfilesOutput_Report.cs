using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;

using TELNERIO.ModifyPipeNetwork.Helpers;
using TELNERIO.ModifyPipeNetwork.Properties;

namespace TELNERIO.ModifyPipeNetwork
{
    public partial class CreateProfilesOutput
    {
        /// <summary>
        /// Writes the volume report of the settings the user picks an object of.
        /// </summary>
        public void CreateReport()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                GetReport(ta);
                ta.Commit();
            }
        }

        /// <summary>
        /// The settings name of the corridor, solid or body the user picks; null when nothing of this add-in was picked.
        /// </summary>
        public string GetCorridor()
        {
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            var selectOptions = new PromptEntityOptions($"\n{Resources.Auswaehlen}");
            selectOptions.SetRejectMessage($"\n,{Resources.Select}");
            selectOptions.AddAllowedClass(typeof(Corridor), true);
            selectOptions.AddAllowedClass(typeof(Body), true);
            selectOptions.AddAllowedClass(typeof(Solid3d), true);
            var selectResult = editor.GetEntity(selectOptions);
            if (selectResult.Status != PromptStatus.OK || !ExtensionDataHelper.IsObjectCreatedFromModifyPipeNetwork(selectResult.ObjectId))
                return null;
            return ExtensionDataHelper.GetExtensionData(selectResult.ObjectId).SettingsName;
        }

        /// <summary>
        /// The stored data of every object made under the settings name.
        /// </summary>
        public List<DataToStore> GetReportData(string settingsName)
        {
            var result = new List<DataToStore>();
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                var modelSpace = (BlockTableRecord)ta.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    var data = ExtensionDataHelper.GetExtensionData(id, settingsName);
                    if (data.Item1)
                        result.Add(data.Item2);
                }
                ta.Commit();
            }
            return result;
        }
    }
}
