using System;
using System.IO;
using Cyravex.Base.Prism.SelectionTool.Commands.Applications.ValueObjects;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Platform.AutomationMl;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;
using Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import;
using Xunit;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Tests
{
    /// <summary>
    /// The import dialog loads the AML file handed over from TIA Portal through 035's project import/export service.
    /// A whole project can't be read back under Mono (the import maps role classes by scanning 035's types, views
    /// included), so the file here holds no project.
    /// </summary>
    public class ImportTests
    {
        [Fact]
        public void AnAmlFileWithoutAProject_IsNotLoaded_AndTheImportConfiguratorGetsNothing()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".aml");
            File.WriteAllText(file, "<project />");
            var serviceWrapper = new ServiceWrapper(null, null, null, null, null, null, null, null, null, null, null, null, null,
                new ProjectImportExportService(null, null, null, null), null, null, null);
            var metaInfo = TiaPortalOpennessModule.CreateMetaInfo(new ModuleInDialogSelectedState { AdditionalInformation = OperationModes.Import });
            var viewModel = new ImportViewModel(metaInfo, serviceWrapper);

            Assert.False(viewModel.LoadAsync(file).Result);

            Assert.False(viewModel.SuccessfullyLoaded);
            Assert.Empty(serviceWrapper.LocalSolutionGraph.GetIdentifiables<Device>());
            Assert.Null(serviceWrapper.HeaderInfos);
            File.Delete(file);
        }
    }
}
