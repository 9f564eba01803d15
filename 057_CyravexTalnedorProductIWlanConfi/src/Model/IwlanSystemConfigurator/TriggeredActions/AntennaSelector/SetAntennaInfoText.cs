/*
 * Reacts when an option named "Antenna" changes and looks at the changed options for access point
 * and client roles. For each role present, it fetches the matching antenna list elements from the
 * model and passes each non-null one to SetAntennasInfoText. That method writes info text only
 * when the element has a selected antenna option and GetInfo yields at least one string.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.TriggeredActions;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanSystemConfigurator.TriggeredActions.AntennaSelector
{
    /// <summary>
    /// Set Info text for antenna selectors for role access point
    /// </summary>
    internal class SetAntennaInfoText : IwlanTriggeredActionBase
    {
        public SetAntennaInfoText(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// The action fires only for changes to options named "Antenna".
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Antenna";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Reuses the caller's list when there is one and otherwise materializes the sequence
            // once, so the two role checks and both lookups do not re-run a deferred enumeration.
            IList<UserSelectionConfiguratorBusinessObject> changedOptionsList = changedOptions as IList<UserSelectionConfiguratorBusinessObject> ?? changedOptions.ToList();

            // Both branches can run in one call when the changed options contain both roles; the
            // flag true asks for access point elements.
            if (changedOptionsList.AnyOptionIsAccessPoint())
            {
                var accessPointAntennaList = model.GetAntennaListElementByVariousOptions(changedOptionsList, true);
                foreach (var antennaListElement in accessPointAntennaList)
                {
                    // The lookup may return null entries, which are skipped.
                    if (null != antennaListElement)
                    {
                        SetAntennasInfoText(model, antennaListElement);
                    }
                }
            }
            if (changedOptionsList.AnyOptionIsClient())
            { 
                // The flag false asks for client antenna elements.
                var clientAntennaList = model.GetAntennaListElementByVariousOptions(changedOptionsList, false);
                foreach (var antennaListElement in clientAntennaList)
                {
                    if (null != antennaListElement)
                    {
                        SetAntennasInfoText(model, antennaListElement);
                    }

                }
            }
        }

        private IEnumerable<string> GetInfo(IGraph model)
        {
            return new List<string>();
        }

        private void SetAntennasInfoText(IGraph model, UserSelectionConfiguratorListElement antennaElement)
        {
            var antennaProductData = model.GetAntennaOption(antennaElement);
            // Elements without a selected antenna option are left unchanged.
            if (null == antennaProductData || !antennaProductData.HasValue)
            {
                return;
            }

            // Materialized once, so the emptiness check and SetNewInfoText see the same strings.
            var antennaInfos = GetInfo(model).ToList();
            if (!antennaInfos.Any())
            {
                return;
            }

            model.SetNewInfoText(antennaElement, ServiceWrapper, antennaInfos);
        }
    }
}
