/*
 * Shows the need rcoax option only once the need real time option is itself visible and has a
 * value, and only writes Visible.
 */
namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible.SystemConfiguratorPage
{
    using System.Collections.Generic;

    using global::Cyravex.Graph;

    using global::Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using global::Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using global::Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
    using global::Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

    /// <inheritdoc />
    /// <summary>
    ///     Show the need rcoax option when the need real time option is visible AND has a value.
    /// </summary>
    internal class NeedRcoaxVisible : IwlanTriggeredActionBase
    {
        public NeedRcoaxVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // Country is listed because NeedRealTimeVisible sets the real time visibility from
                // the country, and this action reads that visibility.
                yield return "Country";
                yield return "NeedRealTime";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalBool needRealTime = IwlanStructureHelper.GetNeedRealTimeOption(model);
            UserSelectionConfiguratorOptionalBool needRcoax = IwlanStructureHelper.GetNeedRcoaxOption(model);
            
            // The real time value itself does not matter, only that one is set: true or false both
            // show rcoax. A hidden real time option hides rcoax even if it still holds a value.
            needRcoax.Visible = needRealTime.Visible && needRealTime.HasValue;
        }
    }
}
