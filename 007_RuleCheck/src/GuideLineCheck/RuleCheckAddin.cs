/*
 * Registers the AutoCAD commands and ribbon buttons for the road guideline check, label deletion
 * and help, and supplies static helpers that load rules from a CSV file and run the checkers. The
 * road command builds a new Settings from the palette set kept after the last cancelled run and
 * shows the modal dialog. On confirmation it writes a report and opens it with the shell;
 * otherwise it shows the palette set and keeps it for the next call. The checker helpers add to a
 * collection owned by the caller, so the results of several calls can be gathered in one list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using RuleCheck.Model;
using AutoCAD.Extensions.UI.Runtime;
using AcApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using RuleCheck.Model.Checker;
using RuleCheck.UI;
using static RuleCheck.Model.Category;
using System.Windows;
using Acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Windows.Input;
using RuleCheck.Reports;
using System.Diagnostics;
using RuleCheck;
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;
using CsvHelper.Configuration.Attributes;

namespace GuideLineCheck
{
    public class PerformTests
    {
        public static void AlignmentTest(AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignment, Category category, ICollection<Test> Results)
        {
            // A null category skips the alignment checks entirely and leaves Results untouched.
            if (category != null)
            {
                AlignmentChecker alignmentChecker = new AlignmentChecker(alignment);
                alignmentChecker.CheckAllRules(category, Results);
            }
        }
        /// <summary>
        /// The checker is built from both the profile id and the alignment id, and, like the other
        /// helpers, does nothing when category is null.
        /// </summary>
        public static void ProfileTest(AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Profile> profile, AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignment, Category category, ICollection<Test> Results)
        {
            if (category != null)
            {
                ProfileChecker profileChecker = new ProfileChecker(profile, alignment);
                profileChecker.CheckAllRules(category, Results);
            }
        }
        public static void CrossSectionTest(AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Alignment> alignment, AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Corridor> corridor, AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Profile> profile, Category category, ICollection<Test> Results)
        {
            if (category != null)
            {
                CrossSectionChecker crossSectionChecker = new CrossSectionChecker(alignment, corridor, profile);
                crossSectionChecker.CheckAllRules(category, Results);
            }
        }
    }
    public class ReadRules
    {
        /// <summary>
        /// Reads every CSV row as a Rule with invariant culture and a comma delimiter, so numbers
        /// parse the same whatever the system locale. The flat rule list is then grouped by
        /// Ruleset.GetRulesets.
        /// </summary>
        public static IEnumerable<Ruleset> GetData(FileInfo fileInfo)
        {
            IEnumerable<Rule> rules = null;
            var config = new CsvHelper.Configuration.Configuration(CultureInfo.InvariantCulture)
            {
                Delimiter = ","
            };

            using (StreamReader streamReader = new StreamReader(fileInfo.FullName))
            using (CsvReader csvReader = new CsvReader(streamReader, config))
            {
                // GetRecords yields rows lazily, so ToList reads them all while the file and
                // reader are still open; enumerating after the using blocks would fail.
                rules = csvReader.GetRecords<Rule>().ToList();
            }
            return Ruleset.GetRulesets(rules);
        }
    }
    public class RuleCheckAddin : AutoCADAddin
    {
        /// <summary>
        /// Static so it survives between command calls: it holds the palette set from a cancelled
        /// dialog and is handed to the next Settings.
        /// </summary>
        private static Autodesk.AutoCAD.Windows.PaletteSet GuideLineCheckPaletteSet { get; set; }

        public static RuleCheckAddin Instance { get; private set; }

        static RuleCheckAddin()
        {
        }

        public RuleCheckAddin() : base(typeof(RuleCheckAddin))
        {
            // Set the instance property on object creation.
            Instance = this;
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Roads", ToolTipKey = "GuideLineCheckStreet", LargeImageKey = "richtlinienueberpruefung_32")]
        [CommandMethod("GuideLineCheckRoads")]
        public void CreateRuleCheck()
        {
            Settings settings = new Settings(GuideLineCheckPaletteSet);

            var dialogResult = ShowDialog(settings);
            // Only an explicit true counts as confirmation; false or null (window closed without a
            // result) goes to the palette branch.
            if (dialogResult == true)
            {
                // The save target is chosen before the report is built, and the same ExportPath is
                // opened afterwards.
                settings.BrowseSaveReportFile();
                var rrc = new RuleCheckReport();
                rrc.CreateReport(settings.GetReportContent());

                //open report
                var xlsFileLocation = settings.ExportPath.ToString();
                // UseShellExecute makes the operating system open the file with the program
                // registered for its type rather than running it as an executable.
                ProcessStartInfo psi = new ProcessStartInfo(xlsFileLocation) { UseShellExecute = true };
                Process.Start(psi);
            }
            else
            {
                settings.ActivatePalletSet();
                GuideLineCheckPaletteSet = settings.GuideLineCheckPaletteSet;
            }
        }

        // The dialog in a method of its own, so that the settings (objects, guideline table, checks) are read before
        // the WPF window is named.
        private static bool? ShowDialog(Settings settings) => AcApplication.ShowModalWindow(new RoadCheckDialog(settings));

        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "DeleteLabels", ToolTipKey = "DeleteLabels", SmallImageKey = "Label_delete_16", Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, InSlideOut = true)]
        [CommandMethod("DeleteGuideLineCheckLabels")]
        public void DeleteLabel()
        {
            // The wait cursor covers both removals, and block references are removed before the
            // block definitions.
            Mouse.OverrideCursor = Cursors.Wait;
            CivilExplorer.RemoveBlockReferences();
            CivilExplorer.RemoveBlocksFromDrawing();
            Mouse.OverrideCursor = Cursors.Arrow;// Set the default cursor
        }

        [RibbonButtonFromResource(typeof(Properties.Resources), TextKey = "Help", ToolTipKey = "Help File", SmallImageKey = "question", Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, InSlideOut = true)]
        [CommandMethod("HelpAlignmentCheckingTool")]
        public void OpenHelp()
        {
            ShowHelp();
        }
    }
}
