using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System.IO;
using NoteLabel = Autodesk.Civil.DatabaseServices.NoteLabel;

namespace GaebImport.Model.Helpers
{
    public static partial class GaebLabels
    {
        /// <summary>
        /// The drawing the label style is taken from when the active drawing lacks it:
        /// Resources\GaebLabel.dwg beside the add-in's folder.
        /// </summary>
        public static string LabelDrawing =>
            Path.Combine(Path.GetDirectoryName(typeof(GaebLabels).Assembly.Location), "..", "Resources", "GaebLabel.dwg");

        /// <summary>
        /// Brings the label style into the active drawing from the label drawing, unless the
        /// drawing has it already.
        /// </summary>
        public static void ImportLabelFromDwg()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            if (CivilDocument.GetCivilDocument(db).Styles.LabelStyles.GeneralNoteLabelStyles.Contains(LabelName))
                return;
            using (var source = new Database(false, true))
            {
                source.ReadDwgFile(LabelDrawing, FileShare.Read, true, "");
                using (Transaction ta = source.TransactionManager.StartTransaction())
                {
                    var styleId = CivilDocument.GetCivilDocument(source).Styles.LabelStyles.GeneralNoteLabelStyles[LabelName];
                    ((LabelStyle)ta.GetObject(styleId, OpenMode.ForRead)).ExportTo(db, StyleConflictResolverType.UseExistingStyle);
                    ta.Commit();
                }
            }
        }

        /// <summary>
        /// Erases the GAEB labels (the note labels of the GAEB label style).
        /// </summary>
        public static void DeleteLabels()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                foreach (var id in AutoCAD.Extensions.DatabaseServices.DatabaseExtensions.GetAllObjectIdsOfType<NoteLabel>(db))
                {
                    var label = (NoteLabel)ta.GetObject(id, OpenMode.ForRead);
                    if (!label.StyleId.IsNull && ((LabelStyle)ta.GetObject(label.StyleId, OpenMode.ForRead)).Name == LabelName)
                    {
                        label.UpgradeOpen();
                        label.Erase();
                    }
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// Labels every object that holds GAEB items with its positions; labels of objects without
        /// items are erased.
        /// </summary>
        public static void CreateLabelsForAllEntities()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            var ids = GaebExtendedDataProperties.GetAllTaggableIds();
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    CreateLabel(ta, ta.GetObject(id, OpenMode.ForRead), "");
                }
                ta.Commit();
            }
        }
    }
}
