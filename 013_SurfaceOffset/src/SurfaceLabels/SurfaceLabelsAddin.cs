/*
 * Registers the SurfaceLabels command, which asks for a TIN surface, fills a Settings object and
 * hands it to SurfaceLables. All three label kinds are switched on, the styles are looked up by
 * the names stored in LabelSettings, and four optional bounds (lowest and highest elevation,
 * lowest and highest slope) are prompted for in that order. Each bound flag records whether the
 * user typed a number at its prompt. Initialize and Terminate do nothing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using SurfaceLabels.Properties;

namespace SurfaceLabels
{
    public class SurfaceLabelsAddin : IExtensionApplication
    {
        public void Initialize() { }

        public void Terminate() { }

        /// <summary>
        /// Labels the picked TIN surface (vertex elevations, triangle numbers, edge slopes) with
        /// the styles named in LabelSettings (else the first style); Enter leaves a bound open.
        /// </summary>
        [CommandMethod("SurfaceLabels")]
        public void AddSurfaceLabels()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var peo = new PromptEntityOptions("\nSelect Tin Surface: ");
            peo.SetRejectMessage("\nNot a Tin Surface.");
            peo.AddAllowedClass(typeof(TinSurface), true);
            PromptEntityResult per = doc.Editor.GetEntity(peo);
            // A cancelled or failed pick ends the command before any style is looked up or any
            // bound is asked for.
            if (per.Status != PromptStatus.OK)
                return;

            var styles = CivilDocument.GetCivilDocument(doc.Database).Styles.LabelStyles.SurfaceLabelStyles;
            // The centroid style is taken from the elevation label style collection; only the
            // slope style comes from the slope label collection.
            var settings = new Settings
            {
                SurfaceID = per.ObjectId,
                IsAddElevationLabels = true,
                IsAddTriangleNumbers = true,
                IsAddSlopeLabels = true,
                ElevationStyleID = GetStyle(styles.ElevationLabelStyles, LabelSettings.Default.ElevationStyleName),
                CentriodStyleID = GetStyle(styles.ElevationLabelStyles, LabelSettings.Default.CentriodStyleName),
                SlopeStyleID = GetStyle(styles.SlopeLabelStyles, LabelSettings.Default.SlopeStyleName),
            };
            // One out variable serves all four prompts, so each value is copied into Settings
            // right after its prompt, before the next prompt overwrites it.
            settings.IsElevationGreaterThan = GetBound(doc.Editor, "\nLowest elevation to label", out double value);
            settings.ElevationGreaterThan = value;
            settings.IsElevationLessThan = GetBound(doc.Editor, "\nHighest elevation to label", out value);
            settings.ElevationLessThan = value;
            settings.IsSlopeGreaterThan = GetBound(doc.Editor, "\nLowest slope (%) to label", out value);
            settings.SlopeGreaterThan = value;
            settings.IsSlopeLessThan = GetBound(doc.Editor, "\nHighest slope (%) to label", out value);
            settings.SlopeLessThan = value;

            new SurfaceLables(settings);
        }

        private static bool GetBound(Editor ed, string message, out double value)
        {
            // With AllowNone, pressing Enter gives a None status instead of re-prompting, so the
            // method returns false for that bound.
            PromptDoubleResult res = ed.GetDouble(new PromptDoubleOptions(message + " <none>: ") { AllowNone = true });
            value = res.Value;
            return res.Status == PromptStatus.OK;
        }

        private static ObjectId GetStyle(LabelStyleCollection styles, string name)
        {
            // A saved name that is not in the collection falls back to the style at index 0.
            return styles.Contains(name) ? styles[name] : styles[0];
        }
    }
}
