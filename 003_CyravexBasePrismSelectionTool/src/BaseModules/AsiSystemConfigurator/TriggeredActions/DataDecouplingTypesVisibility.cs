/*
 * Shows or hides the data coupling type option of each ASI system composition from the host, and
 * runs again whenever the power supply type changes. The option is visible when the power supply
 * type is Power24V or None, and hidden otherwise.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class DataDecouplingTypesVisibility : AsiTriggeredAction
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataDecouplingTypesVisibility"/> class.
        /// </summary>
        /// <param name="host"></param>
        public DataDecouplingTypesVisibility(IAsiConfiguratorHost host) : base(host)
        {
        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AsiPowerSupplyType";
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // changedOptions is not read, so every composition is re-evaluated on each trigger,
            // each one on its own values.
            foreach (UserSelectionConfiguratorComposition asiSystem in Host.GetAsiSystemCompositions(model))
            {
                var powerSupplyType = AsiStructureHelper.GetPowerSupplyTypeOption(model, asiSystem);
                var dataDecouplingType = AsiStructureHelper.GetAsiDataCouplingTypesOption(model, asiSystem);

                // Example: Power24V sets visible to true and, not being AsiPower, keeps the option
                // shown; AsiPower fails both comparisons and hides it.
                bool visible = powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.Power24V") ||
                                 powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.None");


                dataDecouplingType.Visible = visible && !powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.AsiPower");
            }
        }

        #endregion
    }
}
