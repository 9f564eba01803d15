/*
 * Reports as an info, which can be acknowledged, whether each Contactor device is configured
 * symmetrically. It reads the device's "IsSymmetric" property and records either a conformity or a
 * constraint violation. The violation lists the device as its involved object.
 */
using System;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Contactor
{
    public class AsymmetricConfigurationRule : BaseDeviceRule, IAcknowledgebalRule
    {
        #region Constructors
        public AsymmetricConfigurationRule()
        {
            RuleType = "Info";
        }
        #endregion

        #region Public Methods
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            var result = IterateDevices(d => "Contactor" == d.DeviceTypeId);
            // The rule is marked done inside When, before its result is returned, whether or not
            // any Contactor device was found.
            MarkAsDone<AsymmetricConfigurationRule>();
            return result;
        }
        #endregion

        #region Protected Methods
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // A missing property (null) counts as symmetric. A stored value that converts to
            // false, such as the string "False", leads to the violation branch.
            var isSymmetric = Convert.ToBoolean(device.GetProperty("IsSymmetric") ?? true);
            if (isSymmetric)
            {
                Conformities.Add(new RuleConformity { Object = device, Rule = this });
            }
            else
            {
                RuleConstraintViolation ruleConstraintViolation = new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device }
                };
                ConstraintViolations.Add(ruleConstraintViolation);
            }
        }
        #endregion
    }
}
