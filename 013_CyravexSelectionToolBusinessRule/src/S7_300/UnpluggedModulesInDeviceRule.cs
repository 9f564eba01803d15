/*
 * Warning form of the unplugged-modules check for S7_300 devices. It gets its checking from
 * BaseUnpluggedModulesInDeviceRule and only narrows When to devices whose DeviceTypeId is S7_300.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        #region Constructor

        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        #endregion
        #region Methods

        /// <summary>
        /// This class derives from BaseUnpluggedModulesInDeviceRule and not from
        /// BaseDeviceRuleS7300, so it does not get the AllAutoRulesCompletedRule gate from that
        /// class.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId); 
        }
        #endregion
    }
}
