using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace CentralIsland
{
    public partial class SettingsData
    {
        private ObjectId<Autodesk.Civil.DatabaseServices.Alignment> _Alignment;
        private List<ObjectId> _ListProfilesId = new List<ObjectId>();
        private Point3d _pickedPoint;
        private Point3d _UebergangPickPoint;

        /// <summary>Resolves the chosen layer and style names into the ids the new alignments and profiles are created with.</summary>
        public void GetObjectId()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var styles = CivilApplication.ActiveDocument.Styles;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                var layers = (LayerTable)ts.GetObject(db.LayerTableId, OpenMode.ForRead);
                AlignmentLayerId = AlignmentLayer != null && layers.Has(AlignmentLayer) ? layers[AlignmentLayer] : db.Clayer;
                ProfileLayerId = ProfileLayer != null && layers.Has(ProfileLayer) ? layers[ProfileLayer] : db.Clayer;
                AlignmentStyleId = StyleId(styles.AlignmentStyles, AlignmentStyle);
                AlignmentLabelStyleId = StyleId(styles.LabelSetStyles.AlignmentLabelSetStyles, AlignmentLabelStyle);
                ProfileStyleId = StyleId(styles.ProfileStyles, ProfileStyle);
                ProfileLabelStyleId = StyleId(styles.LabelSetStyles.ProfileLabelSetStyles, ProfileLabelStyle);
                ts.Commit();
            }
        }

        private static ObjectId StyleId(Autodesk.Civil.DatabaseServices.Styles.StyleCollectionBase collection, string name)
            => name != null && collection.Contains(name) ? collection[name] : ObjectId.Null;

        /// <summary>Names of the drawing's layers.</summary>
        public List<string> GetAllLayer()
        {
            var list = new List<string>();
            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in (LayerTable)ts.GetObject(db.LayerTableId, OpenMode.ForRead))
                    list.Add(((LayerTableRecord)ts.GetObject(id, OpenMode.ForRead)).Name);
                ts.Commit();
            }
            list.Sort();
            return list;
        }
    }

    public partial class DeleteIsland
    {
        /// <summary>The text style of that name, or the drawing's current one when the name is empty or unknown.</summary>
        public static ObjectId GetTextStyle(Transaction ts, string name)
        {
            Database db = HostApplicationServices.WorkingDatabase;
            var table = (TextStyleTable)ts.GetObject(db.TextStyleTableId, OpenMode.ForRead);
            return name.Length > 0 && table.Has(name) ? table[name] : db.Textstyle;
        }
    }

    /// <summary>Attaches property sets to objects.</summary>
    public static class ExtendedDataPropertiesHelper
    {
        /// <summary>Attaches the property set definition of that name to the object, once.</summary>
        public static void ApplyPropertySetDefination(ObjectId objid, string dictName)
        {
            using (Transaction tr = objid.Database.TransactionManager.StartTransaction())
            {
                var dict = new Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions(objid.Database);
                DBObject obj = tr.GetObject(objid, OpenMode.ForWrite);
                Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.AddPropertySet(obj, dict.GetAt(dictName));
                tr.Commit();
            }
        }
    }
}
