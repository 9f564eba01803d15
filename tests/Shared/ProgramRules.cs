using System.Linq;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Rule;
using Cyravex.SelectionTool.Base.Rules;
using Cyravex.Text;
using Microsoft.Practices.Unity;

namespace Cyravex.Tests.Shared
{
    /// <summary>
    /// The rules engine as 017's SolutionGraphAppComponent holds it, for the tests that fire the rules a business
    /// command's transaction fires (the component itself holds 007's WPF DialogService).
    /// </summary>
    internal static class ProgramRules
    {
        /// <summary>
        /// The program's engine with the globals SolutionGraphAppComponent's constructor gives it.
        /// </summary>
        public static IRulesEngine Create(IUnityContainer container)
        {
            var rules = container.Resolve<IRulesEngine>();
            foreach (var global in new object[] { container.Resolve<ISolutionGraph>(), container.Resolve<INetworkDevicePlacementService>(),
                container.Resolve<IProductService>(), container.Resolve<ITextProvider<string>>(), container.Resolve<IChangeTrackingService>(),
                container.Resolve<INonPersistentProductService>(), container.Resolve<ISoftwareForHardwareUpdater>(), container.Resolve<IGroupService>() })
            {
                rules.AddGlobal(global);
            }
            RulesLoader.Load(rules);
            rules.AddGlobal(container.Resolve<ICalculationServiceLocator>());
            rules.AddGlobal(container.Resolve<ILogger>());
            return rules;
        }

        /// <summary>
        /// As SolutionGraphAppComponent.FireAllRules(device): the initial group, then the device's groups. The final
        /// group is left out: its NonPersistentArticlePropertiesAutoRule reads the structured context of 024's
        /// AppComponent, which holds WPF services.
        /// </summary>
        public static void Fire(IRulesEngine rules, Device device)
        {
            rules.Assert(device);
            var initial = rules.Groups.Where(g => g.Name.EndsWith(".GeneralInitial")).ToList();
            var own = rules.Groups.Where(g => !initial.Contains(g) && !g.Name.EndsWith(".GeneralFinal") && g.MemberPredicate.Execute(device));
            rules.FireAllRules(initial, own, new IRulesGroup[0]);
            rules.RetractAll();
        }
    }
}
