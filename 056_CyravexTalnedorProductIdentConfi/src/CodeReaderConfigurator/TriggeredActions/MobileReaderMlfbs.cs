/*
 * When the stationary-or-mobile choice changes, shows the mobile reader order-number option only
 * if mobile is selected. It then fills that option with the "MobileCodeReader" members of the
 * "CodeReadingSystems" article group. When the option is hidden, its available values are left
 * unchanged.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class MobileReaderMlfbs : IdentTriggeredActionBase
    {
        /// <summary>
        /// This value path must match the value stored in the stationary-or-mobile option exactly,
        /// or the mobile list never appears.
        /// </summary>
        private const string IdentMobilePath = "CodeReaderConfigurator.System.StationaryOrMobile.Mobile";

        public MobileReaderMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "StationaryOrMobile";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var mobileReaderMlfbSelectionVisibility = CodeReaderStructureHelper.GetStationaryOrMobileOption(model);
            // A hidden stationary-or-mobile option counts as not mobile, even if it still holds
            // the mobile value.
            var guiListIsVisible = mobileReaderMlfbSelectionVisibility.Visible && mobileReaderMlfbSelectionVisibility.ValueIsEqualTo(IdentMobilePath);

            var mobileReaderMlfbOption = CodeReaderStructureHelper.GetMobileReaderMlfbOption(model);
            mobileReaderMlfbOption.Visible = guiListIsVisible;

            if (!guiListIsVisible)
                return; // nothing to do, abort here

            var availableValues = ServiceWrapper.GetMembersOfArticleGroup("CodeReadingSystems", "MobileCodeReader");
            SetAvailableValuesAndTrySelectValue(mobileReaderMlfbOption, availableValues);
        }
    }
}
