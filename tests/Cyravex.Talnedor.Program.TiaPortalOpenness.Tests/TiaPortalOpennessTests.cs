/*
 * Runs an import configurator from start to finish against two graphs. One is a project graph that
 * already holds a device named PLC1. The other is an imported graph that holds PLC1 and IO1. Both
 * reach the configurator factory through one ServiceWrapper. NewModel builds the root model and
 * runs every triggered action once, so each test starts from the state a user first sees. The
 * tests then change options on the model and either compute a result or rerun single actions. They
 * check the import mode, the preview devices and the accessory choices written back into the
 * shared wrapper. A last test checks how the module's meta info chooses between export and import.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Xunit;
using Names = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.StructureNames.ImportConfigurator.AccessoryPage;
using Values = Cyravex.Talnedor.Program.TiaPortalOpenness.Core.Constants.Import;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Tests
{
    /// <summary>
    /// An imported graph with an ET 200MP and an S7-300 whose name is already in the project. The
    /// devices hold no modules, so no product or accessory service is asked; the export of the
    /// project waits for ProjectImportExportService (035).
    /// </summary>
    public class TiaPortalOpennessTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, named by a fresh GUID, and
        /// the string ends in a slash as it is handed to the Logger.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;
        private readonly ServiceWrapper _serviceWrapper;
        private readonly ImportConfiguratorFactory _factory;

        public TiaPortalOpennessTests()
        {
            // The folder is created before the Logger is built on it, and Dispose removes it with
            // all its contents.
            Directory.CreateDirectory(_logFolder);
            // AssemblyHelper.MainAssembly is static and outlives a single test, so it is set only
            // when nothing has set it yet.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(TiaPortalOpennessTests).Assembly;
            _logger = new Logger(null, _logFolder, "1");
            var project = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            // The project already has a PLC1 of type S7_300, which makes the imported PLC1 below
            // clash by name.
            project.CreateDevice(project.GetProjects(project.GetSolution()).Single(), "PLC1", "S7_300");
            var imported = SolutionFactory.CreateGraphWithSolutionAndProject("Imported", "Station");
            var station = imported.GetProjects(imported.GetSolution()).Single();
            // Same name and type as the device already in the project.
            imported.CreateDevice(station, "PLC1", "S7_300");
            imported.CreateDevice(station, "IO1", "ET200_MP");
            // Only the project graph and the logger are passed in; the imported graph goes in
            // afterwards through LocalSolutionGraph.
            _serviceWrapper = new ServiceWrapper(null, project, null, null, _logger, null, null, null, null, null, null, null, null, null, null, null, null)
            {
                LocalSolutionGraph = imported
            };
            // The factory and the ResultCalculator both use this one wrapper, so the accessory
            // choices and the backup graph that the result writes can be read back from
            // _serviceWrapper.
            _factory = new ImportConfiguratorFactory(_serviceWrapper);
        }

        public void Dispose()
        {
            // The logger is disposed first, then the folder it wrote into is deleted recursively.
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        /// <summary>The model as the core starts it: every triggered action runs on the root.</summary>
        private IGraph NewModel()
        {
            var model = _factory.CreateRootGraph();
            // The root is a list of the compositions named ImportConfigurator, and it is passed to
            // every triggered action in the order the factory lists them.
            var root = model.Nodes.OfType<Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorComposition>().Where(node => node.Name == "ImportConfigurator").ToList();
            foreach (var action in _factory.TriggeredActions)
                action.Execute(model, root);
            return model;
        }

        [Fact]
        public void TheImportedDevicesGetTheirAccessories_AndAreHandedOverWithTheChosenImportMode()
        {
            var model = NewModel();
            // The page is visible because imported PLC1 clashes with the project's PLC1, and the
            // default repair option is ImportInNewGroup.
            Assert.True(Cyravex.Talnedor.Base.UserSelection.Engine.Helper.UserSelectionStructureHelper.GetPage(model, "ConflictPage").Visible);
            Assert.Equal(Values.ConflictPage.ImportInNewGroup, StructureHelper.GetConflictRepairOption(model).Value);
            Assert.True(StructureHelper.GetAccessoryPage(model).Visible);
            // The sections for the two device types present in the import start switched on, and
            // the S71500 section, whose type is absent, starts off.
            Assert.True(StructureHelper.GetOptionalBool(model, Names.Et200MpAccessory.SectionName).Value);
            Assert.True(StructureHelper.GetOptionalBool(model, Names.S7300Accessory.SectionName).Value);
            Assert.False(StructureHelper.GetOptionalBool(model, Names.S71500Accessory.SectionName).Value);
            Assert.False(StructureHelper.GetS7300MemoryCardOption(model).Visible);
            var frontPlug = StructureHelper.GetEt200MpFrontPlugOption(model);
            // The front plug offers exactly these two values, in this order.
            Assert.Equal(new[] { Values.AccessoryPage.Et200MpFrontPlugOption.ScrewContact, Values.AccessoryPage.Et200MpFrontPlugOption.PushIn }, frontPlug.AvailableValues);

            frontPlug.Value = Values.AccessoryPage.Et200MpFrontPlugOption.PushIn;
            StructureHelper.GetConflictRepairOption(model).Value = Values.ConflictPage.ImportWithReplace;
            // CreateResult reads the options just set on the model, so both assignments must come
            // before it.
            var result = (ImportConfiguratorResult)new ResultCalculator(_serviceWrapper, model).CreateResult();

            Assert.True(result.Successful);
            Assert.Equal(ProjectImportMode.ReplaceAndImport, result.ImportMode);
            // Both imported devices appear in the preview; they are sorted so the comparison does
            // not depend on the order the result lists them in.
            Assert.Equal(new[] { "IO1", "PLC1" }, result.PreviewDevices.Select(device => device.DeviceName).OrderBy(name => name));
            // The PushIn choice lands on the wrapper under the ET200_MP device type, as the
            // FrontConnector accessory with the value FrontConnectorPushIn.
            Assert.Equal("FrontConnectorPushIn", _serviceWrapper.SelectedDeviceTypeAccessoires["ET200_MP"].Single(pair => pair.Key.Name == "FrontConnector").Value);
            Assert.NotNull(_serviceWrapper.BackUpGraph);
        }

        [Fact]
        public void NotImportingConflicts_LeavesTheSectionsOfTheConflictingDeviceType()
        {
            var model = NewModel();
            StructureHelper.GetConflictRepairOption(model).Value = Values.ConflictPage.NoImport;
            // The S7300 section is switched off by hand before the visibility actions are rerun,
            // to see whether they switch it back on.
            StructureHelper.GetOptionalBool(model, Names.S7300Accessory.SectionName).Value = false;
            foreach (var action in _factory.TriggeredActions.OfType<Core.TriggeredActions.AccessoryVisibility>())
                action.Execute(model, Enumerable.Empty<Cyravex.Talnedor.Base.UserSelection.Engine.Model.UserSelectionConfiguratorBusinessObject>());

            // The hand-made choice survives the rerun, and the ET200MP section stays on as well.
            Assert.False(StructureHelper.GetOptionalBool(model, Names.S7300Accessory.SectionName).Value);
            Assert.True(StructureHelper.GetOptionalBool(model, Names.Et200MpAccessory.SectionName).Value);
            // The ImportConfiguratorResult constructor maps each conflict option to an import
            // mode, and an option string it does not know throws TiaPortalOpennessException.
            Assert.Equal(ProjectImportMode.Cancelled, new ImportConfiguratorResult(Values.ConflictPage.NoImport).ImportMode);
            Assert.Equal(ProjectImportMode.ImportIntoNewGroup, new ImportConfiguratorResult(Values.ConflictPage.ImportInNewGroup).ImportMode);
            Assert.Throws<TiaPortalOpennessException>(() => new ImportConfiguratorResult("Other"));
        }

        [Fact]
        public void TheDialogIsAnExportUnlessAnImportIsAsked()
        {
            // With no import asked for, the mode is Export, no import log path is set, and the
            // current state's AppModule is taken from BackgroundAppModule.
            var export = TiaPortalOpennessModule.CreateMetaInfo(new ModuleInDialogSelectedState { AppModule = "TiaPortalOpenness", BackgroundAppModule = "OrderList", View = "Project" });
            Assert.Equal(OperationModes.Export, export.OperationMode);
            Assert.Null(export.ImportLogFilePath);
            Assert.Equal("OrderList", export.CurrentState.AppModule);

            // Setting AdditionalInformation to OperationModes.Import alone switches the mode to
            // import, and an import log path is then filled in.
            var import = TiaPortalOpennessModule.CreateMetaInfo(new ModuleInDialogSelectedState { AdditionalInformation = OperationModes.Import });
            Assert.Equal(OperationModes.Import, import.OperationMode);
            Assert.NotNull(import.ImportLogFilePath);
        }
    }
}
