/*
 * For each ASI system composition, decides whether the master device type option is shown. When
 * the option is shown, it offers a fixed list of device types through
 * SetAvailableValuesAndSelectValue of the base. Visibility comes from the host's
 * IsAsiMasterIntegrated check of the option's current value. The action runs when the host's root
 * option or any of the host's composition-list triggers change.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.TriggeredActions
{
    internal class SetAsiMasterDeviceTypes : AsiTriggeredAction
    {
        #region variables

        /// <summary>
        /// All the device types that are available as module for an AS-Interface master
        /// </summary>
        private readonly IEnumerable<string> _availableValues = new[]
        {
            "S7_1200", "ET200_SP", "ET200_M", "S7_300", "NetworkTransitions"
        };
        
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAsiMasterDeviceTypes"/> class.
        /// </summary>
        /// <param name="host"></param>
        public SetAsiMasterDeviceTypes(IAsiConfiguratorHost host) : base(host)
        {
        }

        #endregion

        #region properties

        public override IEnumerable<string> Triggers
        {
            get
            {
                // The root name comes first, then every composition-list trigger the host reports;
                // the host is read again each time Triggers is enumerated.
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
                var asiMasterDeviceType = AsiStructureHelper.GetAsiMasterDeviceTypeOption(model, composition);

                //we can't choose the device type from user selection if the master is integrated
                asiMasterDeviceType.Visible = !Host.IsAsiMasterIntegrated(asiMasterDeviceType.HasValue ? asiMasterDeviceType.Value : string.Empty);

                // An unset option is passed to IsAsiMasterIntegrated as an empty string. When that
                // check reports an integrated master, the option is hidden and its available
                // values are left untouched.
                if (asiMasterDeviceType.Visible)
                {
                    SetAvailableValuesAndSelectValue(asiMasterDeviceType, _availableValues);
                }
            }
        }

        #endregion
    }
}
