/*
 * For each ASI system composition the host returns, shows or hides the data decoupling article
 * option. Execute runs again whenever the data coupling type or the power supply type option
 * changes. The option is visible only when the coupling type is not None and the power supply type
 * is not AsiPower. changedOptions is not read, so every composition is re-evaluated, not only the
 * one that changed.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class DataCouplingMlfbsVisibility : AsiTriggeredAction
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCouplingMlfbsVisibility"/> class.
        /// </summary>
        /// <param name="host"></param>
        public DataCouplingMlfbsVisibility(IAsiConfiguratorHost host) : base(host)
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// These are the option names whose change runs Execute; both inputs of the visibility rule
        /// are listed, so a change of either one refreshes it.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AsiDataCouplingType";
                yield return "AsiPowerSupplyType";
            }
        }

        #endregion

        #region public methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var dataDecoupling = AsiStructureHelper.GetAsiDataCouplingTypesOption(model, composition);
                var dataDecouplingMlfb = AsiStructureHelper.GetAsiDecouplingMlfbOption(model, composition);
                var powerSupplyType = AsiStructureHelper.GetPowerSupplyTypeOption(model, composition);

                // Example: DataCoupling with Power24V shows the option, while a coupling type of
                // None, or a power supply type of AsiPower, hides it.
                dataDecouplingMlfb.Visible = !dataDecoupling.ValueIsEqualTo("AsiConfigurator.DataCouplingType.None")
                                                && !powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.AsiPower");
            }
        }

        #endregion
    }
}
