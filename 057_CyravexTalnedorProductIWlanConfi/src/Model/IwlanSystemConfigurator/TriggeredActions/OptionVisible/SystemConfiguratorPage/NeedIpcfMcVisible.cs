/*
 * Decides whether the need ipcf MC option is shown, from the state of the need rcoax and need real
 * time options. Only Visible is written, so a hidden option keeps whatever value it already had.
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
    ///     Show the need ipcf MC option if following conditions are met:
    ///     1. the need rcoax option is visible AND has the value false
    ///     2. the need real time option has the value true
    /// </summary>
    internal class NeedIpcfMcVisible : IwlanTriggeredActionBase
    {
        public NeedIpcfMcVisible(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                // Both options are listed because the result depends on the visibility and value
                // of rcoax and also on the value of real time.
                yield return "NeedRcoax";
                yield return "NeedRealTime";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalBool needIpcfMcOption = IwlanStructureHelper.GetNeedIpcfMcOption(model);
            UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
            UserSelectionConfiguratorOptionalBool needRealTimeOption = IwlanStructureHelper.GetNeedRealTimeOption(model);

            // The && chain short-circuits, so each Value is read only after its HasValue is true.
            // For example, rcoax visible with false and real time true gives true; rcoax true,
            // rcoax hidden, rcoax unset or real time false or unset each give false, since an
            // unset option never counts as false.
            needIpcfMcOption.Visible = needRcoaxOption.HasValue && needRcoaxOption.Visible && !needRcoaxOption.Value
                                       && needRealTimeOption.HasValue && needRealTimeOption.Value;
        }
    }
}
