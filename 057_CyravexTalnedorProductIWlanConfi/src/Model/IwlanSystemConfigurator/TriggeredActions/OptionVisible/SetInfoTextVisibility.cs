/*
 * Shows each info-text option only while it holds a value, for four compositions: the first
 * antenna composition under the access point, the first antenna composition under the client, the
 * access point selection composition and the client selection composition. Execute ignores
 * changedOptions and works out every visibility again from the model on each run.
 */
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
    ///     Set the visibility of the information texts depending on whether they have a value.
    /// </summary>
    internal class SetInfoTextVisibility : IwlanTriggeredActionBase
    {
        public SetInfoTextVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// These option names are the action's triggers, but Execute does not check which of them
        /// changed.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AccessPoint";
                yield return "Client";
                yield return "Antenna";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The four calls are independent, so a missing composition or info option skips only
            // that one and the others are still updated.
            SetVisibility(model, IwlanStructureHelper.GetFirstAntennaCompositionFromAccessPoint(model));
            SetVisibility(model, IwlanStructureHelper.GetFirstAntennaCompositionFromClient(model));
            SetVisibility(model, IwlanStructureHelper.GetAccessPointSelectionComposition(model));
            SetVisibility(model, IwlanStructureHelper.GetClientSelectionComposition(model));
        }

        private void SetVisibility(IGraph model, UserSelectionConfiguratorComposition composition)
        {
            // A null composition has nothing to update, so the method returns before looking up an
            // info option for it.
            if (null == composition)
            {
                return;
            }

            UserSelectionConfiguratorOptionalString infoOption = IwlanStructureHelper.GetInfoTextOption(model, composition);

            // A composition without an info-text option is left untouched.
            if (null == infoOption)
            {
                return;
            }

            // Only Visible is written: an option with no value is hidden and one with a value is
            // shown, while the value itself never changes here.
            infoOption.Visible = infoOption.HasValue;
        }
    }
}
