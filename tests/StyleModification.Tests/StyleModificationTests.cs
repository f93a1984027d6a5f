using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices.Styles;
using StyleModification.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StyleModification.Tests
{
    // ChangeSeparator opens a WPF dialog, which does not run under Mono: the tests fill the dialog's model as the
    // dialog would and call what its OK hands on to, DecimalSeperator.Execute.
    public class StyleModificationTests
    {
        // A general note label style (text and reference text), a surface slope label style (text for each), a profile
        // data band style whose title label style is in no collection, and a pipe table style with a plain, a
        // structure and a segment column.
        private const string Drawing = @"{""Objects"": [
 {""Type"": ""LabelStyle"", ""Handle"": ""200"", ""Name"": ""Note"", ""Collection"": ""GeneralNoteLabelStyles"", ""Components"": [""201"", ""202""]},
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""201"", ""Text"": {""Contents"": {""Value"": ""<[Station Value(Um|P2|RN|AP|GC|UN|SN)]>""}}},
 {""Type"": ""LabelStyleReferenceTextComponent"", ""Handle"": ""202"", ""Text"": {""Contents"": {""Value"": ""<[Surface Elevation(Um|P3|RN|AL|GL|UN|SN)]>""}}},
 {""Type"": ""LabelStyle"", ""Handle"": ""210"", ""Name"": ""Slope"", ""Collection"": ""SurfaceSlopeLabelStyles"", ""Components"": [""211""]},
 {""Type"": ""LabelStyleTextForEachComponent"", ""Handle"": ""211"", ""Text"": {""Contents"": {""Value"": ""<[Surface Slope(FP|P1|RN|AC|GS|UN|SN)]>%""}}},
 {""Type"": ""LabelStyle"", ""Handle"": ""220"", ""Name"": ""Band title"", ""Components"": [""221""]},
 {""Type"": ""LabelStyleTextComponent"", ""Handle"": ""221"", ""Text"": {""Contents"": {""Value"": ""Length <[Profile Length(Um|P2|RN|AP|GC|UN|SN)]>""}}},
 {""Type"": ""ProfileDataBandStyle"", ""Handle"": ""230"", ""Name"": ""Elevations"", ""Collection"": ""ProfileDataBandStyles"", ""TitleTextLabelStyleId"": ""220""},
 {""Type"": ""TableStyle"", ""Handle"": ""240"", ""Name"": ""Pipes"", ""Collection"": ""PipeTableStyles"", ""ColumnStyles"": [
   {""ContentStringFormatted"": ""<[Pipe Length(Um|P2|RN|AP|GC|UN|SN)]>""},
   {""$type"": ""Autodesk.Civil.DatabaseServices.Styles.StructureColumnStyle, AeccDbMgd"", ""Components"": [{""Content"": ""<[Rim Elevation(Um|P3|RN|AP|GP|UN|SN)]>""}]},
   {""$type"": ""Autodesk.Civil.DatabaseServices.Styles.SegmentColumnStyle, AeccDbMgd"", ""Contents"": {""InclinationPercentBasedOnStylesFormat"": ""<[Slope(FP|P2|RN|AL|GL|UN|SN)]>""}}]}
]}";

        /// <summary>
        /// Each call writes the drawing to a new temp file, so every test starts from the unchanged
        /// styles. The plug-in loads only after the drawing is open, and the command check proves
        /// that the load registered it.
        /// </summary>
        private static Database Open()
        {
            GC.KeepAlive(typeof(LabelStyle)); // the Civil stand-in is loaded before the drawing opens, as the host does
            var path = Path.GetTempFileName();
            File.WriteAllText(path, Drawing);
            var host = new Host.PluginHost();
            var db = host.Open(path).Database;
            host.Load(typeof(StyleModificationAddin).Assembly.Location);
            // This is replaced for each test, so output from an earlier test never shows up here.
            Editor.Output = new StringWriter();
            Assert.Contains("ChangeSeparator", host.Commands);
            return db;
        }

        /// <summary>
        /// The order is 201, 202, 211, 221, then the plain, structure and segment columns of table
        /// 240. The expected arrays in the tests depend on this order.
        /// </summary>
        private static string[] Formats(Database db)
        {
            // Saved and read back, as the drawing's user would find it.
            var path = Path.GetTempFileName();
            // The drawing is written to a file and read into a second Database, so only changes
            // that were stored count.
            db.SaveAs(path, DwgVersion.Current);
            var back = new Database(false, true);
            back.ReadDwgFile(path, FileShare.Read, true, null);
            // Any component that is neither a text nor a text-for-each component is cast to a
            // reference text component. Any other type throws InvalidCastException.
            string Text(long h) => Get(back, h) switch
            {
                LabelStyleTextComponent c => c.Text.Contents.Value,
                LabelStyleTextForEachComponent c => c.Text.Contents.Value,
                var c => ((LabelStyleReferenceTextComponent)c).Text.Contents.Value,
            };
            var columns = ((TableStyle)Get(back, 0x240)).ColumnStyles;
            return new[]
            {
                Text(0x201), Text(0x202), Text(0x211), Text(0x221), columns[0].ContentStringFormatted,
                ((StructureColumnStyle)columns[1]).GetComponents().Single().Content,
                ((SegmentColumnStyle)columns[2]).GetContentStringFormatted(TableSegmentDataType.InclinationPercentBasedOnStylesFormat),
            };
        }

        /// <summary>
        /// Handles in the drawing are hex strings, so the literal 0x201 finds the object written as
        /// "201".
        /// </summary>
        private static DBObject Get(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0).GetObject(OpenMode.ForRead);

        [Fact]
        public void ChangeSeparator_CommaAndSpace_EveryLabelTableAndBandStyleFormatGetsThem()
        {
            var db = Open();
            // The model is filled as the dialog would fill it. Only its two choices reach Execute.
            var model = new DecimalSeperatorModel { SelectedTypeDecimal = DecimalTypes.Comma, SelectedTypeDigitalGrouping = DigitalGrouping.Space };

            DecimalSeperator.Execute(model.SelectedTypeDecimal, model.SelectedTypeDigitalGrouping);

            // AP and AL become AC, and GC, GL and GP become GS. The band title label 221 belongs
            // to no collection but still changes, because the band style's TitleTextLabelStyleId
            // reaches it. 211 already had AC and GS, so it stays as it was.
            Assert.Equal(new[]
            {
                "<[Station Value(Um|P2|RN|AC|GS|UN|SN)]>", "<[Surface Elevation(Um|P3|RN|AC|GS|UN|SN)]>",
                "<[Surface Slope(FP|P1|RN|AC|GS|UN|SN)]>%", "Length <[Profile Length(Um|P2|RN|AC|GS|UN|SN)]>",
                "<[Pipe Length(Um|P2|RN|AC|GS|UN|SN)]>", "<[Rim Elevation(Um|P3|RN|AC|GS|UN|SN)]>", "<[Slope(FP|P2|RN|AC|GS|UN|SN)]>",
            }, Formats(db));
        }

        [Fact]
        public void ChangeSeparator_SystemSettings_LocalCodes_AndSecondRunChangesNothing()
        {
            var db = Open();
            DecimalSeperator.Execute(DecimalTypes.SystemSettings, DigitalGrouping.SystemSettings);
            var first = Formats(db);
            // A second run with the same choices finds nothing to rewrite. GetNewValue returns ""
            // in that case, so the saved formats must stay equal.
            DecimalSeperator.Execute(DecimalTypes.SystemSettings, DigitalGrouping.SystemSettings);

            // All seven formats end up with the system codes, including the one that started with
            // AC and GS.
            Assert.All(first, f => Assert.Contains("|AL|GL|", f));
            Assert.Equal(first, Formats(db));
        }

        /// <summary>
        /// A code is rewritten only where it follows "(" or "|". That is why "APPROACH" in literal
        /// text is kept, and why a code followed by ")" still counts. An empty result means
        /// "nothing to write", not an empty format.
        /// </summary>
        [Theory]
        [InlineData("(Um|P2|RN|AP|GC|UN|SN)", "AC", "GP", "(Um|P2|RN|AC|GP|UN|SN)")]
        [InlineData("x|AP)", "AL", "GS", "x|AL)")]
        [InlineData("(AP|(GC|", "AC", "GS", "(AC|(GS|")]
        [InlineData("Ramp (APPROACH) <[Station Value(Um|P2|RN|AP|GC|UN|SN)]>", "AC", "GS", "Ramp (APPROACH) <[Station Value(Um|P2|RN|AC|GS|UN|SN)]>")] // literal text is kept
        [InlineData("|AP|AC|", "AL", "GS", "|AL|AC|")] // only the first code of a group is rewritten
        [InlineData("(Um|P2|RN|AC|GS|UN|SN)", "AC", "GS", "")] // nothing to change
        [InlineData("no codes", "AC", "GS", "")]
        public void GetNewValue_RewritesTheCodes_EmptyWhenNothingChanges(string format, string dec, string grouping, string expected)
        {
            Assert.Equal(expected, DecimalSeperator.GetNewValue(format, dec, grouping));
        }

        [Fact]
        public void ChoicesMapToTheirCodes()
        {
            // SystemSettings maps to the L codes and Space to GS. The decimal choices have no
            // Space.
            Assert.Equal(new[] { "AC", "AP", "AL" }, new[] { DecimalTypes.Comma, DecimalTypes.Dot, DecimalTypes.SystemSettings }.Select(DecimalSeperator.GetReplaceDecimalString));
            Assert.Equal(new[] { "GC", "GP", "GL", "GS" }, new[] { DigitalGrouping.Comma, DigitalGrouping.Dot, DigitalGrouping.SystemSettings, DigitalGrouping.Space }.Select(DecimalSeperator.GetReplaceDigitalGroupingString));
        }
    }
}
