/*
 * Sets visibility of the need-real-time option on the access-point and client selection
 * compositions. Only the composition whose option appears in changedOptions is updated, and both
 * are updated when both appear. Visibility requires the relevant device option to hold a value and
 * the rCoax option not to be true.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

// ReSharper disable PossibleUnintendedReferenceComparison

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible
    .AccessPointSelector
{
    internal class NeedRealTimeSelectorVisible : IwlanTriggeredActionBase
    {
        public NeedRealTimeSelectorVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) :
            base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "Client";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Materialises changedOptions at most once, reusing it when it is already a list,
            // because it is scanned by two helper calls.
            var beChangedOptions = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ??
                                   changedOptions.ToList();
            var needRcoax = IwlanStructureHelper.GetNeedRcoaxOption(model);
            // Unlike the other actions, rCoax is null-checked here. A missing or unset option
            // counts as false, so it does not hide anything.
            bool isRcoax = null != needRcoax && needRcoax.HasValue && needRcoax.Value;

            // Runs only when an access-point option is among the changes. Otherwise the
            // access-point real-time option keeps its previous visibility.
            if (IwlanStructureHelper.AnyOptionIsAccessPoint(beChangedOptions))
            {
                var accessPointSelectionComposition = IwlanStructureHelper.GetAccessPointSelectionComposition(model);
                var option = IwlanStructureHelper.GetAccessPointOption(model);
                var needRealTimeOption =
                    IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model,
                        accessPointSelectionComposition);
                // For example, an access point chosen with rCoax unset gives visible, and rCoax
                // true gives hidden regardless of the selection.
                needRealTimeOption.Visible = option.HasValue && !isRcoax;
            }

            if (IwlanStructureHelper.AnyOptionIsClient(beChangedOptions))
            {
                var client = IwlanStructureHelper.GetClientSelectionComposition(model);
                var clientOption = IwlanStructureHelper.GetClientDeviceOption(model);
                var needRealTimeOption =
                    IwlanStructureHelper.GetNeedRealTimeOptionDirectSelector(model,
                        client);
                // Same rule as for access points, but keyed on the client device option and the
                // client composition's real-time option.
                needRealTimeOption.Visible = clientOption.HasValue && !isRcoax;
            }
        }
    }
}
