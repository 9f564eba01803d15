/*
 * Refreshes the panel MLFB option of the central page and of units when communication or a panel
 * option changes. UpdateMlfbs hides the option when the placement is NoPanel. Otherwise
 * GetAvailableMlfbs gathers the Panel members of every selected panel device type and narrows them
 * by network type, then by input type, then by cable. The input type and cable steps apply only
 * when their option is visible. A Communication change refreshes every composition, while other
 * changes refresh just the composition owning each changed option.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    using System.Linq;

    class PanelMlfbs : TriggeredAction
    {
        public PanelMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Communication";
                yield return "PanelPlacement";
                yield return "PanelType";
                yield return "PanelInputType";
                yield return "PanelCable";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The sequence is reused if it already is a list, so it is enumerated only once for
            // the check and the loop.
            var changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();
            if (changedOptionsList.Any(changedOption => changedOption.Name == "Communication"))
            {
                UpdateAllMlfbs(model);
                // Returning skips the per-option loop, since every composition has just been
                // refreshed.
                return;
            }
            foreach (var changedOption in changedOptionsList)
            {
                // A composition that owns several changed options is refreshed once per option.
                var parent = PanelStructureHelper.GetPanelParentComposition(model, changedOption);
                UpdateMlfbs(model, parent);
            }
        }

        private IEnumerable<string> FilterByInputType(IGraph model, UserSelectionConfiguratorComposition userSelectionConfiguratorComposition,
            IEnumerable<string> mlfbs)
        {
            var inputTypeOption = PanelStructureHelper.GetPanelInputTypeOption(model, userSelectionConfiguratorComposition);
            // A hidden input type applies no filter.
            if (!inputTypeOption.Visible)
            {
                return mlfbs;
            }

            // KeyTouchPanel sets both flags, TouchPanel sets only touch, and KeyPanel sets only
            // key. Any other value leaves both flags false, which keeps only panels with neither
            // feature.
            var touch = inputTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.KeyTouchPanel") ||
                        inputTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.TouchPanel");
            var key = inputTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.KeyTouchPanel") ||
                      inputTypeOption.ValueIsEqualTo("PlantConfigurator.Panels.KeyPanel");

            // The filter is deferred, so the property lookups run only when the result is
            // enumerated.
            return mlfbs.Where(mlfb => MeetsInputTypeRequirements(mlfb, touch, key));
        }

        private IEnumerable<string> GetAvailableMlfbs(IGraph model, UserSelectionConfiguratorComposition parent)
        {
            // Members of all selected panel device types are appended into one list; a member
            // returned for two types appears twice.
            var availableTypes = StructureHelper.GetSelectedPanelDeviceTypes(model, parent);
            var mlfbs = new List<string>();
            foreach (var type in availableTypes)
            {
                mlfbs.AddRange(ServiceWrapper.GetArticleGroupMembers(type, "Panel"));
            }

            var selectedNetwork = StructureHelper.GetSelectedNetworkType(model);

            var filteredByNetwork = MlfbHelper.FilterByNetworkType(ServiceWrapper, mlfbs,
                                                selectedNetwork);

            var filteredByInputType = FilterByInputType(model, parent, filteredByNetwork);

            var panelCableOption = PanelStructureHelper.GetPanelCableOption(model, parent);
            // A hidden cable option applies no filter.
            if (!panelCableOption.Visible)
            {
                return filteredByInputType;
            }

            return filteredByInputType.Where(mlfb => MeetsCableRequirements(mlfb, panelCableOption.Value));
        }

        /// <summary>
        /// A panel counts as wired when it has zero wireless interfaces. For example, with
        /// shouldHaveCable true a count of 0 is kept and a count of 1 is dropped. Panels without
        /// the property are excluded in both cases.
        /// </summary>
        private bool MeetsCableRequirements(string mlfb, bool shouldHaveCable)
        {
            if (!ServiceWrapper.HasProperty(mlfb, "WirelessInterfaceCount"))
            {
                return false;
            }
            var hasCable = ServiceWrapper.GetIntPropertyValue(mlfb, "WirelessInterfaceCount")==0;
            return shouldHaveCable == hasCable;
        }

        private bool MeetsInputTypeRequirements(string mlfb, bool needsTouch, bool needsKey)
        {
            // Matching is exact, so a panel with both touch and keys is rejected for TouchPanel
            // and for KeyPanel. A missing FunctionKeyCount counts as no keys.
            var isTouch = ServiceWrapper.GetBoolPropertyValue(mlfb, "Touchscreen");
            var isKey = ServiceWrapper.HasProperty(mlfb, "FunctionKeyCount") &&
                        ServiceWrapper.GetIntPropertyValue(mlfb, "FunctionKeyCount") > 0;
            return isTouch == needsTouch && isKey == needsKey;
        }

        private void UpdateAllMlfbs(IGraph model)
        {
            var centralComposition = UserSelectionStructureHelper.GetPage(model, "CentralModules");
            UpdateMlfbs(model, centralComposition);
            UpdateMlfbsForUnits(model, "DecentralModules");
            UpdateMlfbsForUnits(model, "DecentralModulesOutside");
        }

        private void UpdateMlfbs(IGraph model, UserSelectionConfiguratorComposition parent)
        {
            var placements = PanelStructureHelper.GetPanelPlacementOption(model, parent);
            var mlfbs = PanelStructureHelper.GetPanelMlfbOption(model, parent);
            // Visibility is set before the early return, so a NoPanel placement hides the option
            // and leaves its available values as they were.
            mlfbs.Visible = !placements.ValueIsEqualTo("PlantConfigurator.Panels.NoPanel");

            if (!mlfbs.Visible)
            {
                return;
            }
            
            var available = GetAvailableMlfbs(model, parent);
            SetAvailableValuesAndSelectValue(mlfbs, available);
        }

        /// <summary>
        /// Refreshes each unit on the named page in turn.
        /// </summary>
        private void UpdateMlfbsForUnits(IGraph model, string pageName)
        {
            var units = StructureHelper.GetAllUnits(model, pageName);
            foreach (var unit in units)
            {
                UpdateMlfbs(model, unit);
            }
        }
    }
}
