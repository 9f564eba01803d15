using Cyravex.Base.SelectionTool.Printing;
using Cyravex.SelectionTool.Product.PotentialDistribution.Printing;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;

namespace Cyravex.SelectionTool.Product.PotentialDistribution
{
    /// <summary>
    /// Joins the potential distribution print provider to the printing service, so a selected device
    /// with modules plugged in racks can be printed with one cross-section picture per slot.
    /// </summary>
    public class PotentialDistributionModule : IModule
    {
        public void Initialize()
        {
            var printingService = ServiceLocator.Current.GetInstance<IPrintingService>();
            printingService.Manager.Attach(new PotentialDistributionPrintProvider());
        }
    }
}
