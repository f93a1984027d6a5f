using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using GaebImport.Model.Common;
using GaebImport.Model.Helpers;
using GaebImport.ReportHelper.Model;
using System.IO;
using System.Reflection;

namespace GaebImport.Report
{
    /// <summary>
    /// The quantity report: the drawing's objects grouped by GAEB project and position, written as
    /// HTML beside the drawing (drawing name + ".html"), whose name the report's header shows.
    /// </summary>
    public static class Report
    {
        public static void Execute()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            var projects = GetProjects(db);
            var reporter = new HtmlReporter(GetReportPath(db), projects);
            reporter.CreateReport();
        }

        public static FileInfo GetReportPath(Database db)
        {
            string drawing = string.IsNullOrEmpty(db.Filename) ? Path.Combine(Path.GetTempPath(), "Drawing") : db.Filename;
            return new FileInfo(Path.ChangeExtension(drawing, ".html"));
        }

        /// <summary>
        /// One project per GAEB project name, one position per position number; each object is
        /// added to every position it holds.
        /// </summary>
        public static List<GaebProject> GetProjects(Database db)
        {
            var projects = new List<GaebProject>();
            var ids = GaebExtendedDataProperties.GetAllTaggableIds();
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in ids)
                {
                    DBObject obj = ta.GetObject(id, OpenMode.ForRead);
                    foreach (var properties in ReadGaebProperties(ta, obj))
                    {
                        var project = projects.FirstOrDefault(p => p.Name == properties.GaebProjectName);
                        if (project == null) projects.Add(project = new GaebProject(properties.GaebProjectName));
                        var position = project.Positions.FirstOrDefault(p => p.Properties.ItemPosition == properties.ItemPosition);
                        if (position == null) project.Positions.Add(position = new GaebPosition { Properties = properties });
                        position.Add(obj, ta);
                    }
                }
                ta.Commit();
            }
            foreach (var project in projects)
                project.Positions.Sort((a, b) => string.CompareOrdinal(a.Properties.ItemPosition, b.Properties.ItemPosition));
            return projects;
        }

        /// <summary>
        /// The item data of each GAEB property set of the object, read back by property name (the
        /// set's number suffix aside).
        /// </summary>
        private static IEnumerable<GaebProperties> ReadGaebProperties(Transaction ta, DBObject obj)
        {
            foreach (ObjectId setId in PropertyDataServices.GetPropertySets(obj))
            {
                var set = (PropertySet)ta.GetObject(setId, OpenMode.ForRead);
                var definition = (PropertySetDefinition)ta.GetObject(set.PropertySetDefinition, OpenMode.ForRead);
                if (!definition.Name.StartsWith(typeof(GaebProperties).Name)) continue;
                var properties = new GaebProperties();
                foreach (PropertyDefinition pd in definition.Definitions)
                {
                    PropertyInfo pr = typeof(GaebProperties).GetProperties().FirstOrDefault(p => pd.Name.StartsWith(p.Name));
                    pr?.SetValue(properties, set.GetAt(set.PropertyNameToId(pd.Name))?.ToString());
                }
                yield return properties;
            }
        }
    }
}
