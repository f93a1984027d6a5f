using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using BandDatasource;
using BandDatasource.Model;
using BandDatasource.ViewModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test opens profileviews.dwg afresh. Handles used: 0x100 is alignment "Road A" with views
/// 0x300 and 0x301 ("PV A1", "PV A2"); 0x101 has view 0x302 ("PV B1"). 0x200 is the sewer network
/// and 0x201 the storm network.
/// </summary>
public class BandDatasourceTests
{
    private static Database Open()
    {
        var host = new Host.PluginHost();
        host.Open(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "profileviews.dwg"));
        host.Load(typeof(BandDatasourceAddin).Assembly.Location);
        return Application.DocumentManager.MdiActiveDocument.Database;
    }

    private static ObjectId Id(Database db, long handle) => db.GetObjectId(false, new Handle(handle), 0);

    // The part's internal helpers, as the command and the dialog call them.
    private static object Call(string type, string method, params object[] args)
    {
        // Takes the first public method with the given name and argument count whose first
        // parameter accepts args[0], or any generic one. A method taking no arguments is only
        // found if it is generic, since otherwise its first parameter is read.
        var m = typeof(BandDatasourceAddin).Assembly.GetType(type).GetMethods()
            .First(x => x.Name == method && x.GetParameters().Length == args.Length && (x.IsGenericMethod || x.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])));
        // Generic definitions are closed over AssigningDatasourcesModel, so a generic deserialize
        // returns the dialog's model type.
        return (m.IsGenericMethodDefinition ? m.MakeGenericMethod(typeof(AssigningDatasourcesModel)) : m).Invoke(null, args);
    }

    private static void Ok(AssigningDatasourcesModel model)
    {
        // OK saves the form data, then the command hands the chosen views and network on.
        Call("BandDatasource.UI.Extensions", "SerializeFormData", model);
        var ids = model.SelectedProfileViews.Cast<ProfileViewItem>().Select(p => p.Id);
        Call("BandDatasource.DatasourceHandler", "SetDataSources", ids, model.SelectedPipeNetworkId);
    }

    private static List<ProfileViewBandItem> Bands(Database db, long handle)
    {
        using (var ta = db.TransactionManager.StartTransaction())
        {
            var pv = (ProfileView)ta.GetObject(Id(db, handle), OpenMode.ForRead);
            // Top bands first, then bottom bands; callers only test membership, not order.
            return pv.Bands.GetTopBandItems().Concat(pv.Bands.GetBottomBandItems()).ToList();
        }
    }

    [Fact]
    public void AssigningDatasources_PointsThePipeNetworkBandsOfTheChosenViewsAtTheNetwork()
    {
        var db = Open();
        var model = new AssigningDatasourcesModel { SelectedAlignmentId = new ObjectId<Alignment>(Id(db, 0x100)) };
        Assert.Equal(new[] { "PV A1", "PV A2" }, model.AllProfileViews.Cast<ProfileViewItem>().Select(p => p.Name));
        model.SelectedProfileViews = model.AllProfileViews;
        model.SelectedPipeNetworkId = new ObjectId<Network>(Id(db, 0x201));

        Ok(model);

        // The drawing is saved and read into a fresh database, so the check covers what is stored
        // in the file, not only what is in memory.
        var saved = Path.Combine(Path.GetTempPath(), "bands-out.dwg");
        db.SaveAs(saved, DwgVersion.Current);
        var back = new Database(false, true);
        back.ReadDwgFile(saved, FileShare.Read, false, null);
        var storm = Id(back, 0x201);
        var sewer = Id(back, 0x200);
        // Only pipe-network bands of the two chosen views take the storm network; every other band
        // of theirs has no data source.
        Assert.All(Bands(back, 0x300).Concat(Bands(back, 0x301)), b => Assert.Equal(b.BandType == BandType.PipeNetwork ? storm : ObjectId.Null, b.DataSourceId));
        // PV B1 belongs to the other alignment and keeps its sewer network.
        Assert.Equal(sewer, Bands(back, 0x302).Single().DataSourceId);
    }

    [Fact]
    public void SavedChoice_IsRestoredOnTheNextRun()
    {
        var db = Open();
        var model = new AssigningDatasourcesModel { SelectedAlignmentId = new ObjectId<Alignment>(Id(db, 0x100)) };
        model.SelectedProfileViews = new List<ProfileViewItem> { new ProfileViewItem(new ObjectId<ProfileView>(Id(db, 0x301))) };
        model.SelectedPipeNetworkId = new ObjectId<Network>(Id(db, 0x201));
        Call("BandDatasource.UI.Extensions", "SerializeFormData", model);

        // No model is passed in, so every value here comes from the form data saved just before.
        var restored = (AssigningDatasourcesModel)Call("BandDatasource.UI.Extensions", "DeserializeFormData");

        Assert.Equal("Road A", restored.SelectedAlignmentName);
        Assert.Equal(new[] { "PV A1", "PV A2" }, restored.AllProfileViews.Cast<ProfileViewItem>().Select(p => p.Name));
        Assert.Equal(new[] { "PV A2" }, restored.SelectedProfileViewNames);
        Assert.Equal(Id(db, 0x201), restored.SelectedPipeNetworkId.TheId);
    }

    [Fact]
    public void ChangingTheAlignment_ClearsTheSelection_AndANullNetworkChangesNoBand()
    {
        var db = Open();
        var model = new AssigningDatasourcesModel();
        Assert.Equal(3, model.AllProfileViews.Count);
        model.SelectedProfileViews = model.AllProfileViews;
        model.SelectedAlignmentId = new ObjectId<Alignment>(Id(db, 0x101));
        // A new alignment drops the earlier selection rather than keeping views of another
        // alignment.
        Assert.Null(model.SelectedProfileViews);
        Assert.Equal(new[] { "PV B1" }, model.AllProfileViews.Cast<ProfileViewItem>().Select(p => p.Name));

        // SelectedPipeNetworkId was never set, so OK runs with a null network.
        model.SelectedProfileViews = model.AllProfileViews;
        Ok(model);
        Assert.Equal(Id(db, 0x200), Bands(db, 0x302).Single().DataSourceId);
    }
}
