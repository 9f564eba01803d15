/*
 * Decides whether a cable group shows its no-cables notice and which text ids the notice carries.
 * UpdateNoCablesInformation reads the preassembled choice and checks whether every list on that
 * path is hidden. Only then are the text and info options shown. It must run after the lists'
 * visibility has been set, because it reads Visible rather than list contents. Subclasses can
 * change the info text for the unassembled case through GetInformationTextId.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

    internal abstract class UpdateCableGroupBase : CommonSystemTriggeredAction
    {
        protected UpdateCableGroupBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <summary>
        /// This default info text id is used only on the unassembled path; the preassembled path
        /// always writes the support id directly.
        /// </summary>
        protected virtual string GetInformationTextId(IGraph model)
        {
            return "RfidConfigurator.CableGroup.Support";
        }

        /// <summary>
        /// Returns true when none of the checked options is visible, which makes the notice appear.
        /// For example, all hidden gives true, and any single visible option gives false.
        /// </summary>
        private static bool HasPreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            var orderedCablesList = CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup).Visible;
            var orderedPreassembledCablesList = CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup).Visible;
            var extensionCables  = CommonStructureHelper.GetExtensionCablesOption(model, cableGroup).Visible;
            var orderedAccessories = CommonStructureHelper.GetExtensionCablesOption(model, cableGroup).Visible;
            return !orderedCablesList && !orderedPreassembledCablesList && !extensionCables && !orderedAccessories;
        }

        /// <summary>
        /// The same rule for the unassembled path: true only when the accessory list, the plugs
        /// list and the unassembled cables option are all hidden.
        /// </summary>
        private static bool HasUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            var orderedCablesList = CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup).Visible;
            var orderedPlugsList = CommonStructureHelper.GetOrderedPlugsList(model, cableGroup).Visible;
            var unassembled = CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup).Visible;
            return !orderedCablesList && !orderedPlugsList && !unassembled;
        }

        protected void UpdateNoCablesInformation(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            var noCablesTextOption = CommonStructureHelper.GetNoCablesTextOption(model, cableGroup);
            var noCablesInfoOption = CommonStructureHelper.GetNoCablesInformationOption(model, cableGroup);
            var usePreassembledCableOption = CommonStructureHelper.GetUsePreassembledCableOption(model, cableGroup);

            // With no choice made, neither path applies, so both notice options are hidden and
            // their values are not changed.
            if (!usePreassembledCableOption.HasValue)
            {
                noCablesTextOption.Visible = false;
                noCablesInfoOption.Visible = false;
                return;
            }

            if (usePreassembledCableOption.Value)
            {
                noCablesTextOption.Visible = HasPreassembledCables(model, cableGroup);
                // The info option always follows the text option's visibility, so the two appear
                // and disappear together.
                noCablesInfoOption.Visible = noCablesTextOption.Visible;

                // The text ids are written whether or not the notice ends up visible.
                noCablesTextOption.Value = "RfidConfigurator.CableGroup.NoPreassembledArticles";
                noCablesInfoOption.Value = "RfidConfigurator.CableGroup.Support";
            }
            else
            {
                noCablesTextOption.Visible = HasUnassembledCables(model, cableGroup);
                noCablesInfoOption.Visible = noCablesTextOption.Visible;

                noCablesTextOption.Value = "RfidConfigurator.CableGroup.NoUnassembledArticles";
                var infoText = GetInformationTextId(model);
                noCablesInfoOption.Value = infoText;
            }
        }
    }
}
