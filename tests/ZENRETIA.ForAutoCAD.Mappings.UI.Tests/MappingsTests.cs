/*
 * Tests the mapping commands, dialog view models and mapping files without showing the WPF
 * dialogs. The constructor points the user mapping file setting at a new random temp folder, so
 * each test reads and writes its own file. One test runs both commands in a PluginHost and counts
 * the output lines that name PresentationFramework. The others drive the view models as their
 * dialogs would, save the mappings, and read the files back.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Host;
using Xunit;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties;
using ZENRETIA.ForAutoCAD.Mappings.DinSpec.TypeMappings;
using ZENRETIA.ForAutoCAD.Mappings.Quantity;
using ZENRETIA.ForAutoCAD.Mappings.UI.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENRETIA.ForAutoCAD.Mappings.UI.Tests
{
    public class MappingsTests
    {
        public MappingsTests()
        {
            var directory = Path.Combine(Path.GetTempPath(), "ZenretiaMappingsTests", Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            // Settings.Default is shared by every test, so each test instance repoints it before
            // any file is read or saved.
            Settings.Default.UserMappingFilePath = Path.Combine(directory, "DinspecMapping.json");
        }

        [Fact]
        public void Commands_RunUpToTheirDialogs()
        {
            var drawing = Path.Combine(Path.GetDirectoryName(Settings.Default.UserMappingFilePath), "d.dwg");
            File.WriteAllText(drawing, @"{""Objects"": []}");
            var output = new StringWriter();
            Editor.Output = output;
            var host = new PluginHost();
            host.Open(drawing);
            host.Load(typeof(ZenretiaMappingsAddin).Assembly.Location);
            host.Run("zenretiaQuantityMapping");
            host.Run("zenretiaDINBIMCloudMapping");
            // Exactly two output lines name PresentationFramework, one for each command, which
            // shows that both commands reached their dialogs.
            Assert.Equal(2, output.ToString().Split('\n').Count(line => line.Contains("PresentationFramework")));
        }

        [Fact]
        public void DinBimCloudMapping_SavesTheTypesAndTheirFeatureRows()
        {
            // As the dialog does: view model over the file, a type added, a row given a feature, saved.
            var viewModel = new DinspecMappingDialogViewModel(DinspecMappingFile.Read().TypeMappings);
            viewModel.AddTypeMapping(new MapByType { MappedTypeName = typeof(Line).FullName });
            // The same type is added twice, yet Single below shows that the view model keeps only
            // one entry for it.
            viewModel.AddTypeMapping(new MapByType { MappedTypeName = typeof(Line).FullName });
            var line = Assert.IsType<MapByTypeViewModel>(Assert.Single(viewModel.MappedTypes));
            line.DinspecKey = "5b1f3c2a-0d4e-4f6a-9b7c-1a2b3c4d5e01";
            // The property rows come from the mapped type's members; only the Thickness row is
            // given a key.
            var thickness = line.AllProperties.Single(p => p.MappedMemberName == "Thickness");
            thickness.DinspecKey = "7c0a1e2f-3b4c-4d5e-8f90-a1b2c3d4e501";
            new DinspecMappingFile(viewModel.GetTypeMappings()).Save();

            var mapping = Assert.IsType<MapByType>(DinspecMappingFile.Read().GetMappingFor(typeof(Line)));
            // Only the keyed Thickness row is saved as a mapped property; rows without a key are
            // left out.
            Assert.Equal("Thickness", Assert.Single(mapping.MappedProperties).MappedMemberName);
            // Circle was never added, so the read-back file has no mapping for it.
            Assert.Null(DinspecMappingFile.Read().GetMappingFor(typeof(Circle)));
        }

        [Fact]
        public void QuantityMapping_AddsOnlyASelectedType_AndSavesItsProperties()
        {
            var viewModel = new QuantityMappingDialogViewModel { MappedTypes = new ObservableCollection<QuantityTypeMappingViewModel>() };
            // The add command stays disabled until a type has been selected.
            Assert.False(viewModel.AddSelectedTypeCommand.CanExecute(null));
            viewModel.SelectedTypeToAdd = typeof(Polyline);
            viewModel.AddSelectedTypeCommand.Execute(null);
            viewModel.MappedTypes.Single().AreaProperty = "Area";
            new QuantityMappingFile(viewModel.MappedTypes.Select(m => m.ToTypeMapping())).Save();

            // The area property chosen in the view model is read back from the saved file through
            // GetMappingFor.
            Assert.Equal("Area", QuantityMappingFile.Read().GetMappingFor(typeof(Polyline)).AreaProperty);
        }

        [Fact]
        public void Reflection_ListsTheCivilClassesToo()
        {
            Assert.Contains(AutoCADReflection.ConcreteDBObjects, t => t.FullName == "Autodesk.Civil.DatabaseServices.Alignment");
            // An unknown type name gives null instead of throwing.
            Assert.Null(AutoCADReflection.GetType("No.Such.Type"));
        }
    }
}
