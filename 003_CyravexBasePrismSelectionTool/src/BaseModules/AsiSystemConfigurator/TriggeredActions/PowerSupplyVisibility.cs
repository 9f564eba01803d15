/*
 * Runs when the power supply type changes and, for each ASI system composition, hides the power
 * supply article option when that type is None and shows it otherwise. Execute does not read
 * changedOptions, so every composition from the host is re-evaluated.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class PowerSupplyVisibility : AsiTriggeredAction
    {
        #region constructor

        public PowerSupplyVisibility(IAsiConfiguratorHost host) : base(host)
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
            foreach (var composition in Host.GetAsiSystemCompositions(model))
            {
                var powerSupplyType = AsiStructureHelper.GetPowerSupplyTypeOption(model, composition);

                var powerSupplyMlfb = AsiStructureHelper.GetAsiPowerSupplyMlfbOption(model, composition);
                // Example: Power24V or AsiPower keeps the article option visible, and
                // SetPowerSupplyMlfbs checks that visibility before it lists any articles.
                powerSupplyMlfb.Visible = !powerSupplyType.ValueIsEqualTo("AsiConfigurator.PowerSupplyType.None");
            }
        }

        #endregion
    }
}
