/*
 * Gives the power supply type option of every ASI system composition the same three values,
 * AsiPower, Power24V and None, through SetAvailableValuesAndSelectValue of the base. It runs only
 * on the host's root option and composition-list triggers, not when the power supply type itself
 * changes, and it ignores changedOptions.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class SetAvailablePowerSupplyTypes : AsiTriggeredAction
    {
        #region variables
        /// <summary>
        /// All the power supply types that are available for an ASi system.
        /// </summary>
        private readonly IEnumerable<string> _availableValues = new[]
        {
            "AsiConfigurator.PowerSupplyType.AsiPower", "AsiConfigurator.PowerSupplyType.Power24V", "AsiConfigurator.PowerSupplyType.None"
        };
        #endregion
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAvailablePowerSupplyTypes"/> class.
        /// </summary>
        /// <param name="host"></param>
        public SetAvailablePowerSupplyTypes(IAsiConfiguratorHost host) : base(host)
        {

        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                // The triggers are yielded lazily from the host each time the engine enumerates
                // them.
                yield return Host.RootName;
                foreach (var trigger in Host.GetAsiSystemCompositionListTriggers)
                {
                    yield return trigger;
                }
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var asiPowerSupply = AsiStructureHelper.GetPowerSupplyTypeOption(model, composition);
                SetAvailableValuesAndSelectValue(asiPowerSupply, _availableValues);
            }

            
        }
        #endregion
    }
}
