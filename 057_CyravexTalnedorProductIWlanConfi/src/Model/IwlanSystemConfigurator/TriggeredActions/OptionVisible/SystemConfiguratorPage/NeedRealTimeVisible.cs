/*
 * Shows the need real time option once a country has a value and hides it again when the country
 * is unset. The country is the only input, so it is the only trigger listed.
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
    ///     Show the need real time option when the country has a value
    /// </summary>
    internal class NeedRealTimeVisible : IwlanTriggeredActionBase
    {
        public NeedRealTimeVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Country";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalBool needRealTime = IwlanStructureHelper.GetNeedRealTimeOption(model);
            UserSelectionConfiguratorOptionalString country = IwlanStructureHelper.GetCountryOption(model);

            // Any country value shows the option, and its own value is left as it is.
            // NeedRcoaxVisible reads this Visible flag, so it decides whether rcoax is shown as
            // well.
            needRealTime.Visible = country.HasValue;
        }
    }
}
