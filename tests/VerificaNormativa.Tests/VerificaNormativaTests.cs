/*
 * End-to-end xUnit tests for the VerificaNormativa command. Each test builds a drawing, either
 * with the Civil API or by writing a JSON drawing file and opening it, then loads the plug-in
 * through Host.PluginHost and runs the command. A Windows Forms timer answers the road-type form
 * and the alignment form, and records and closes message boxes. The report file in the temp folder
 * is read back and checked, together with the recorded messages and the values the form showed
 * when it opened. The palette tests then inspect the palette form that a run leaves open. Parallel
 * runs are turned off because the forms, the active document and the report path are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Xunit;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VerificaNormativa.Tests
{
    /// <summary>
    /// Runs the command VerificaNormativa as the host does (plug-in loaded, command typed). Its Windows Forms dialogs
    /// really show (under Xvfb) and are answered from a timer, as a user would; message boxes are noted and closed.
    /// </summary>
    public class VerificaNormativaTests
    {
        /// <summary>
        /// Must match an entry of the road-type combo exactly, because it is also asserted in the
        /// report text and in the alignment's xdata.
        /// </summary>
        private const string CatC = "Cat. C (Extraurbana Secondaria)";
        /// <summary>
        /// Criteria file given to every test alignment unless another is passed; it is resolved
        /// against the test output folder.
        /// </summary>
        private static readonly string Criteri = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Criteri", "IT_DM-Strade_05.11.2001-(v.1).xml");
        /// <summary>
        /// Plain concatenation is enough because Path.GetTempPath returns a path ending in a
        /// separator; Answer deletes this file before each run so that a stale report cannot
        /// satisfy a test.
        /// </summary>
        private static readonly string Report = Path.GetTempPath() + "Verifica_Normativa.txt";

        /// <summary>Captions and texts of the message boxes shown during the last run.</summary>
        private readonly List<string> messages = new List<string>();
        /// <summary>Road type and speed the road-type form showed when it opened.</summary>
        private string[] prefilled;

        /// <summary>Adds an alignment to the active drawing: tangent, arc of the given radius (a quarter turn to the left),
        /// tangent; the design speed is set at the start of each element (or of the first only).</summary>
        private static ObjectId Alignment(double tangent, double radius, double speed, string name = "Asse principale", string criteria = null, bool speedAtStartOnly = false)
        {
            // The alignment goes into whichever document is active, so Drawing makes the new
            // document first.
            var db = AcadApplication.DocumentManager.MdiActiveDocument.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var id = Autodesk.Civil.DatabaseServices.Alignment.Create(CivilApplication.ActiveDocument, name, "", "0", "Standard", "Standard");
                var al = (Alignment)tr.GetObject(id, OpenMode.ForWrite);
                al.CriteriaFileName = criteria ?? Criteri;
                // c = r·√0.5 puts the arc's middle point at 45° on a circle centred at (tangent,
                // radius); for r = 150 it is about 106.07, giving (tangent+106.07, 43.93). The arc
                // then ends at (tangent+r, r) and is πr/2 long, 235.619 m for r = 150.
                double c = radius * Math.Sqrt(0.5);
                al.Entities.AddFixedLine(new Point3d(0, 0, 0), new Point3d(tangent, 0, 0));
                al.Entities.AddFixedCurve(new Point3d(tangent, 0, 0), new Point3d(tangent + c, radius - c, 0), new Point3d(tangent + radius, radius, 0));
                al.Entities.AddFixedLine(new Point3d(tangent + radius, radius, 0), new Point3d(tangent + radius, radius + tangent, 0));
                // Speeds are added at element start stations in entity order; Take(1) leaves only
                // the first element with a speed, which is the case the single-speed test relies
                // on.
                foreach (AlignmentCurve e in al.Entities.Cast<AlignmentCurve>().Take(speedAtStartOnly ? 1 : 3)) al.DesignSpeeds.Add(e.StartStation, speed);
                tr.Commit();
                return id;
            }
        }

        private static ObjectId Drawing(double tangent, double radius, double speed, string criteria = null, bool speedAtStartOnly = false)
        {
            // A new empty document is added and Alignment writes to MdiActiveDocument, so this
            // relies on the new document becoming the active one.
            AcadApplication.DocumentManager.Add("");
            return Alignment(tangent, radius, speed, criteria: criteria, speedAtStartOnly: speedAtStartOnly);
        }

        /// <summary>Opens a drawing of one alignment, written as given, with the criteria file and 80 km/h from its start.</summary>
        private static void Open(string name, string drawing)
        {
            var file = Path.Combine(Path.GetTempPath(), name);
            // The drawing text is JSON describing the objects; an existing file of the same name
            // is overwritten.
            File.WriteAllText(file, drawing);
            var db = AcadApplication.DocumentManager.Open(file).Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // The alignment ids come from CivilApplication.ActiveDocument rather than from db,
                // so this relies on the opened file being active; only the first alignment is
                // taken.
                var al = (Alignment)tr.GetObject(CivilApplication.ActiveDocument.GetAlignmentIds()[0], OpenMode.ForWrite);
                al.CriteriaFileName = Criteri;
                // A single speed at station 0, so every element is checked at 80 km/h.
                al.DesignSpeeds.Add(0, 80);
                tr.Commit();
            }
        }

        /// <summary>Loads the plug-in as the host does and runs the command. The road-type form gets these answers (none:
        /// OK on what it shows), or is cancelled, and picks the speed diagram of that handle, when given; the alignment
        /// form, when shown, gets the alignment's name.</summary>
        private string Run(string tipo, string velocita, string tracciato = null, bool ok = true, string diagramma = null)
        {
            // A fresh host per call, so each run loads the plug-in again from the test output
            // folder.
            var host = new Host.PluginHost();
            host.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VerificaNormativa.dll"));
            return Answer(() => host.Run("VerificaNormativa"), tipo, velocita, tracciato, ok, diagramma);
        }

        private string Answer(Action action, string tipo, string velocita, string tracciato = null, bool ok = true, string diagramma = null)
        {
            // File.Delete does nothing when the file is missing; a null return therefore means
            // this run wrote no report.
            File.Delete(Report);
            messages.Clear();
            // A Windows Forms timer ticks on the UI thread, and the modal dialogs opened by the
            // action pump messages, so the handler runs while the action is still blocked in a
            // dialog.
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied because closing a form inside the loop changes that
                    // collection.
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form is FormTipodiStrada f && f.Visible)
                        {
                            // Recorded before any answer overwrites the fields, so a second run
                            // can check what the form loaded from the alignment.
                            prefilled = new[] { f.ComboTipoStrada.Text, f.TB_speed.Text };
                            if (tipo != null)
                            {
                                f.ComboTipoStrada.Text = tipo;
                                f.TB_speed.Text = velocita;
                                // The distance field is filled only when answers are given; with
                                // tipo null the form is accepted as shown.
                                f.txtDistAsseCiglio.Text = "3.75";
                            }
                            if (diagramma != null)
                            {
                                // The speed-diagram handle is queued as the editor's next input
                                // line before the diagram button is clicked.
                                Editor.Input = new StringReader(diagramma + "\n");
                                f.Controls.OfType<Button>().Single(b => b.Text == "Diagramma delle velocità...").PerformClick();
                            }
                            ((Button)(ok ? f.AcceptButton : f.CancelButton)).PerformClick();
                        }
                        else if (form is FormSelezioneTracciato t && t.Visible)
                        {
                            // Receives the alignment name passed to Run; with the default of null
                            // the combo is given no name.
                            t.ComboTracciato.Text = tracciato;
                            t.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        }
                        else if (form.Modal && form.GetType().Name == "MessageBoxForm")
                        {
                            // The message text sits in a private field read by reflection; the
                            // null-conditional operator leaves it null if that field is absent.
                            var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);
                            // Stored as "caption: text", which is the form the tests match, e.g.
                            // "ERRORE [110]: ...".
                            messages.Add(form.Text + ": " + text);
                            // Closing the box lets the command continue past it.
                            form.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            // Null when the command stopped before writing a report.
            return File.Exists(Report) ? File.ReadAllText(Report) : null;
        }

        [Fact]
        public void Job_ChecksTheAlignmentAndWritesTheReport()
        {
            // 400 m tangent, R 150 arc, 80 km/h; the arc spans 0+400.00 to 0+635.61 and the last
            // tangent ends 400 m later, at 1+035.61.
            var id = Drawing(400, 150, 80);

            var report = Run(CatC, "80");

            // The joined messages become the failure text, so an unexpected box is shown when the
            // test fails.
            Assert.True(messages.Count == 0, string.Join("\n", messages));
            Assert.Contains("Selezionato il tipo di strada 'Cat. C (Extraurbana Secondaria)'", report);
            Assert.Contains("Nome del tracciato: Asse principale", report);
            Assert.Contains("ID=1 Rettifilo, da progressiva 0+000.00 a 0+400.00 [Lunghezza=400m]", report);
            Assert.Contains("Lunghezza MIN del rettifilo OK (maggiore di 90m a 80Km/h)", report);
            Assert.Contains("ID=2 Curva circolare, da progressiva 0+400.00 a 0+635.61 [Lunghezza=235.619m, Raggio=150]", report);
            Assert.Contains("Raggio MIN della curva OK (R=150m maggiore di R_min=118m", report);
            Assert.Contains("ID=3 Rettifilo, da progressiva 0+635.61 a 1+035.61", report);
            // Road type and speed are kept on the alignment for the next run.
            using (var tr = id.Database.TransactionManager.StartTransaction())
            {
                // The xdata array starts with the application name, then the type and the speed,
                // each prefixed.
                var xdata = ((Alignment)tr.GetObject(id, OpenMode.ForRead)).GetXDataForApplication("C3DCKIT").AsArray();
                Assert.Equal(new object[] { "C3DCKIT", "T=" + CatC, "V=80" }, xdata.Select(v => v.Value).ToArray());
            }
        }

        [Fact]
        public void OneDesignSpeedAtTheStart_HoldsForEveryElement()
        {
            Drawing(400, 150, 80, speedAtStartOnly: true);

            var report = Run(CatC, "80");

            // Splitting on the phrase yields n+1 pieces for n occurrences; both tangents must pass
            // at 80 km/h, so the count is 2.
            Assert.Equal(2, report.Split(new[] { "Lunghezza MIN del rettifilo OK (maggiore di 90m a 80Km/h)" }, StringSplitOptions.None).Length - 1);
            // After every "80Km/h)" is removed, no text ending in "0Km/h)" may remain, so no
            // element was checked at another round speed such as 0 km/h.
            Assert.DoesNotContain("0Km/h)", report.Replace("80Km/h)", ""));
        }

        [Fact]
        public void RadiusBelowTheRoadTypesMinimum_IsReported()
        {
            Drawing(400, 100, 80);

            var report = Run(CatC, "80");

            // R 100 is below the 118 m minimum for Cat. C at 80 km/h.
            Assert.Contains("**NO** > Raggio della curva inferiore al minimo (R=100m minore di R_min=118m per tipo strada='" + CatC + "')", report);
        }

        [Fact]
        public void RadiusFromTheTableOfTheChosenRoadType()
        {
            Drawing(400, 100, 80);

            // The same R 100 drawing passes under Cat. D, whose minimum at 80 km/h is 77 m.
            var report = Run("Cat. D (Urbana Scorrimento)", "80");

            Assert.Contains("Raggio MIN della curva OK (R=100m maggiore di R_min=77m", report);
        }

        [Fact]
        public void TangentShorterThanTheMinimumForItsSpeed_IsReported()
        {
            // A 60 m tangent is shorter than the 90 m minimum at 80 km/h.
            Drawing(60, 150, 80);

            var report = Run(CatC, "80");

            Assert.True(messages.Count == 0, string.Join("\n", messages));
            Assert.Contains("**NO** > Lunghezza MIN del rettifilo non raggiunta (90m MIN a 80Km/h)", report);
        }

        [Fact]
        public void ShortTangentBetweenReverseSpirals_IsJudgedByTheReverseCurveLimit()
        {
            // Spiral-curve-spiral to the left, a 14 m tangent, spiral-curve to the right (A = 141 for each spiral).
            Open("flesso.dwg", @"{""Objects"": [{""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Asse principale"",
                ""Vertices"": [""0,0"", ""100,0"", ""200,50"", ""280,120"", ""290,130"", ""370,200"", ""450,230""], ""Bulges"": [0, 0.2, 0, 0, 0, -0.2, 0],
                ""Spirals"": [{""Segment"": 0, ""Length"": 100, ""RadiusOut"": 200, ""Direction"": ""DirectionLeft""},
                              {""Segment"": 2, ""Length"": 100, ""RadiusIn"": 200, ""Direction"": ""DirectionLeft""},
                              {""Segment"": 4, ""Length"": 100, ""RadiusOut"": 200, ""Direction"": ""DirectionRight""}]}]}");

            // The 14 m tangent becomes element 2 and must be judged by the reverse-curve limit
            // (A1+A2)/12.5.
            var report = Run(CatC, "80");

            Assert.Contains("ID=2 Rettifilo", report);
            Assert.Contains("       > rettilineo di flesso massimo consentito ((A1+A2)/12,5)", report);
        }

        [Fact]
        public void SpiralFromALargerToASmallerRadius_PassesTheRollCheck()
        {
            // Arc R 300, spiral from R 300 to R 150 (A = 134.164), arc R 150; cross slope 5 % throughout.
            Open("rollio.dwg", @"{""Objects"": [{""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Asse principale"",
                ""Vertices"": [""0,0"", ""100,0"", ""188.66,13.40"", ""242.68,39.50"", ""284.21,82.25"", ""338.24,166.40""], ""Bulges"": [0, 0.0751, 0, 0.1003, 0],
                ""Spirals"": [{""Segment"": 2, ""Length"": 60, ""RadiusIn"": 300, ""RadiusOut"": 150, ""Direction"": ""DirectionLeft""}],
                ""Superelevation"": [{""Station"": 0, ""Left"": 0.05, ""Right"": -0.05}]}]}");

            var report = Run(CatC, "80");

            // For a spiral between two radii, A² = L·R1·R2/(R1−R2) = 60·300·150/150 = 18000, so A
            // = 134.164.
            Assert.Contains("       > Limitazione rollio verificata: A = 134.164 >= ", report);
        }

        [Fact]
        public void SpeedDiagramEndingAtHalfAMetreOrMore_GivesTheSpeedOfTheLastElement()
        {
            // One 400.6 m tangent; the speed diagram, 100 km/h, runs along all of it.
            Open("diagramma.dwg", @"{""Objects"": [{""Type"": ""Alignment"", ""Handle"": ""100"", ""Name"": ""Asse principale"", ""Vertices"": [""0,0"", ""400.6,0""], ""Bulges"": [0, 0]},
                {""Type"": ""Profile"", ""Handle"": ""101"", ""Name"": ""Velocità"", ""Alignment"": ""100"", ""PVIs"": [{""Station"": 0, ""Elevation"": 100}, {""Station"": 400.6, ""Elevation"": 100}]}]}");

            // "101" is the handle of the speed profile, whose elevation 100 is read as 100 km/h,
            // so the 150 m minimum for 100 km/h applies rather than the typed 80.
            var report = Run(CatC, "80", diagramma: "101");

            Assert.True(messages.Count == 0, string.Join("\n", messages));
            Assert.Contains("Lunghezza MIN del rettifilo OK (maggiore di 150m a 100Km/h)", report);
        }

        [Fact]
        public void TangentLongerThan22TimesTheSpeed_IsReported()
        {
            // 2000 m exceeds the maximum of 22 × 80 = 1760 m.
            Drawing(2000, 500, 80);

            var report = Run(CatC, "80");

            Assert.Contains("**NO** > Lunghezza MAX del rettifilo superata (1760m MAX a 80Km/h)", report);
        }

        [Fact]
        public void SeveralAlignments_TheOneChosenInTheFormIsChecked()
        {
            Drawing(400, 150, 80);
            // A second alignment in the same drawing, so the command shows the alignment form and
            // picks by name.
            Alignment(300, 200, 60, "Asse secondario");

            var report = Run(CatC, "60", "Asse secondario");

            Assert.Contains("Nome del tracciato: Asse secondario", report);
            // Quarter arc of R 200: π·200/2 = 314.159 m, which tells it apart from the main
            // alignment's 235.619 m.
            Assert.Contains("[Lunghezza=314.159m, Raggio=200]", report);
        }

        [Fact]
        public void SecondRun_FormShowsTheTypeAndSpeedKeptOnTheAlignment()
        {
            Drawing(400, 150, 80);
            // The first run stores the type and speed on the alignment's xdata.
            Run(CatC, "80");

            // Null answers accept what the form loaded, so the report proves the stored values
            // were used.
            var report = Run(null, null);

            Assert.True(messages.Count == 0, string.Join("\n", messages));
            Assert.Equal(new[] { CatC, "80" }, prefilled);
            Assert.Contains("Selezionato il tipo di strada '" + CatC + "'", report);
        }

        [Fact]
        public void CriteriaFileNotOfTheDM_StopsBeforeTheReport()
        {
            Drawing(400, 150, 80, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Criteri", "Altri_criteri.xml"));

            var report = Run(CatC, "80");

            // The check stops at the criteria file, so no report is written and the reason arrives
            // as a message box.
            Assert.Null(report);
            Assert.Contains(messages, m => m.StartsWith("ERRORE [110]: ERRORE: per la verifica della normativa si deve assegnare"));
        }

        [Fact]
        public void FormCancelled_StopsAfterTheHeader()
        {
            Drawing(400, 150, 80);

            // Clicks the form's CancelButton instead of its AcceptButton.
            var report = Run(CatC, "80", ok: false);

            Assert.Equal(new[] { "ANALISI TRACCIATO [FTS001]: Procedura di analisi annullata" }, messages);
            Assert.DoesNotContain("Analisi del tracciato", report);
        }
    
        /// <summary>
        /// Searches depth first: direct children of the requested type win, otherwise each child is
        /// searched in turn; returns null when none is found.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
            => parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

        /// <summary>
        /// Single throws unless exactly one open form has this caption.
        /// </summary>
        private static Form Palette() => System.Windows.Forms.Application.OpenForms.Cast<Form>().Single(f => f.Text == "CK Italia - Verifica Normativa");

        /// <summary>
        /// Follows the node texts level by level; each level must hold exactly one node with that
        /// text.
        /// </summary>
        private static TreeNode Node(TreeNodeCollection nodes, params string[] path)
        {
            var node = nodes.Cast<TreeNode>().Single(n => n.Text == path[0]);
            return path.Length == 1 ? node : Node(node.Nodes, path.Skip(1).ToArray());
        }

        [Fact]
        public void Palette_ShowsTheTreeAndTheHelpOfTheSelectedCheck()
        {
            Drawing(400, 100, 80);
            Run(CatC, "80");

            var palette = Palette();
            var tree = Find<TreeView>(palette);
            Assert.True(palette.Visible);
            Assert.Equal(new[] { "1 - Rettifilo", "2 - Curva circolare", "3 - Rettifilo" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // For R 100 under Cat. C the check node carries WARNING and its first child STOP.
            var check = Node(tree.Nodes, "2 - Curva circolare", "Verifica Normativa", "Raggio minimo curva");
            Assert.Equal("WARNING", check.ImageKey);
            Assert.Equal("STOP", check.Nodes[0].ImageKey);

            // Selecting the child fills the rich text box with its help, which starts with the
            // node's own text.
            tree.SelectedNode = check.Nodes[0];

            var help = Find<RichTextBox>(palette).Text;
            Assert.StartsWith(check.Nodes[0].Text, help);
            Assert.Contains("non deve essere inferiore al raggio minimo previsto per il tipo di strada", help);
        }

        [Fact]
        public void Palette_ZoomToSegment_ShowsTheElementsWindow()
        {
            Drawing(400, 150, 80);
            Run(CatC, "80");

            // Zooms to the extents of the arc element of a 400 m tangent, R 150 alignment.
            VerificaNormativa.ZoomToSegment(Node(Find<TreeView>(Palette()).Nodes, "2 - Curva circolare", "Progressive"));

            var view = AcadApplication.DocumentManager.MdiActiveDocument.Editor.GetCurrentView();
            // The arc runs from (400, 0) to (550, 150), so its extents are 150 × 150 centred at
            // (475, 75).
            Assert.Equal(475, view.CenterPoint.X, 6);
            Assert.Equal(75, view.CenterPoint.Y, 6);
            Assert.Equal(150, view.Width, 6);
            Assert.Equal(150, view.Height, 6);
        }

        [Fact]
        public void Palette_Refresh_ChecksAgainWithTheNewAnswers()
        {
            Drawing(400, 100, 80);
            Run(CatC, "80");
            // The refresh button sits on the palette's user control, not on the form itself.
            var refresh = Find<UserControl>(Palette()).Controls.OfType<Button>().Single(b => b.Text == "Aggiorna Report");

            // Answer runs the button click instead of the host command, so the forms get the new
            // Cat. D answers, under which R 100 passes against 77 m.
            var report = Answer(refresh.PerformClick, "Cat. D (Urbana Scorrimento)", "80");

            Assert.True(messages.Count == 0, string.Join("\n", messages));
            Assert.Contains("Raggio MIN della curva OK (R=100m maggiore di R_min=77m per tipo strada='Cat. D (Urbana Scorrimento)')", report);
        }
    }
}
