namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.OptionVisible
{
    using System.Collections.Generic;

    using global::Cyravex.Graph;

    using global::Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using global::Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using global::Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
    using global::Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

    /// <inheritdoc />
    /// <summary>
    ///     Show the device configuration page once the country and the required system options have a value.
    /// </summary>
    internal class DeviceConfigurationPageVisible : IwlanTriggeredActionBase
    {
        /// <summary>
        /// Runs whenever the country or any of the three system questions changes, so the page can
        /// appear or disappear as soon as the last required answer is given or taken back.
        /// </summary>
        public DeviceConfigurationPageVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Country";
                yield return "NeedIpcfMc";
                yield return "NeedRcoax";
                yield return "NeedRealTime";
            }
        }

        /// <summary>
        /// Visibility is recomputed from scratch on every run, so clearing any required answer
        /// hides the page again.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorComposition deviceConfigurationPage =
                IwlanStructureHelper.GetDeviceConfigurationPage(model);

            // wenn 1. Länderoption erst dann ist der Panel zu sehen
            UserSelectionConfiguratorOptionalString hasCountryOption = IwlanStructureHelper.GetCountryOption(model);

            // ----------------------------------------------
            // erst wenn diese folgende option bestimmt ist, die Devicepage anzeigen
            // need ipcf MC
            UserSelectionConfiguratorOptionalBool hasNeedIpcfMcOption = IwlanStructureHelper.GetNeedIpcfMcOption(model);

            // need real time
            UserSelectionConfiguratorOptionalBool hasNeedRealTimeOption = IwlanStructureHelper.GetNeedRealTimeOption(model);

            // need rcoax
            UserSelectionConfiguratorOptionalBool hasNeedRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
            // ----------------------------------------------

            // Nur wenn alle optionen ein Value haben(required) dann erst anzeigen
            deviceConfigurationPage.Visible = hasCountryOption.HasValue && hasNeedRealTimeOption.HasValue
                                              && hasNeedRcoaxOption.HasValue;

            // need ipcf MC
            if (hasNeedIpcfMcOption.Visible && !hasNeedIpcfMcOption.HasValue)
            {
                // The ipcf MC answer is only required while its question is visible. For example,
                // real time true and rcoax false with ipcf MC unanswered keeps the page hidden; a
                // hidden ipcf MC question never blocks it.
                deviceConfigurationPage.Visible = false;
            }
        }
    }
}
