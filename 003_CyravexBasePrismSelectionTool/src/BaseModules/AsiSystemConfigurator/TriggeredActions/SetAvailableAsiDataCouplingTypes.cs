/*
 * Fills the data coupling type option of each ASI system composition with two fixed values,
 * DataCoupling and None, through SetAvailableValuesAndSelectValue of the base. It runs again when
 * the power supply type or the data coupling type changes, when the host's root option changes, or
 * on any of the host's composition-list triggers. changedOptions is not read, so every composition
 * is refreshed each time.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class SetAvailableAsiDataCouplingTypes : AsiTriggeredAction
    {
        #region variables

        /// <summary>
        /// All the data coupling types that are available for an AS-Interface system
        /// </summary>
        private readonly IEnumerable<string> _availableValues = new[]
        {
            "AsiConfigurator.DataCouplingType.DataCoupling", "AsiConfigurator.DataCouplingType.None"
        };
        
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAvailableAsiDataCouplingTypes"/> class.
        /// </summary>
        /// <param name="host"></param>
        public SetAvailableAsiDataCouplingTypes(IAsiConfiguratorHost host) : base(host)
        {
        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "AsiPowerSupplyType";
                // The action's own option is among its triggers, so a change of the data coupling
                // type runs this action again.
                yield return "AsiDataCouplingType";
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
                var dataCouplingType = AsiStructureHelper.GetAsiDataCouplingTypesOption(model, composition);

                SetAvailableValuesAndSelectValue(dataCouplingType, _availableValues);
            }
        }


        #endregion
    }
}
