using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.SelectionTool.States;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing;
using Cyravex.SelectionTool.Product.PotentialDistribution.ViewModels;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Product.PotentialDistribution
{
    /// <summary>
    /// Joins the potential distribution print provider to the printing service, so a selected device
    /// with modules plugged in racks can be printed with one cross-section picture per slot, and
    /// registers its screen, which shows the selected device whenever the module is selected.
    /// </summary>
    public class PotentialDistributionModule : IModule
    {
        public void Initialize()
        {
            var printingService = ServiceLocator.Current.GetInstance<IPrintingService>();
            printingService.Manager.Attach(new PotentialDistributionPrintProvider());

            var viewModel = new PotentialDistributionViewModel();
            ServiceLocator.Current.GetInstance<INavigationManager>().RegisterModule(PotentialDistributionViewModel.ApplicationModuleName, viewModel);
            ServiceLocator.Current.GetInstance<IStateMachineClientApplication>().Subscribe<ModuleInProjectSelectedState>(
                state => viewModel.Refresh(), state => state.AppModule == PotentialDistributionViewModel.ApplicationModuleName);
        }
    }
}
