/*
 * Reports an error when a device holds articles that do not belong to its device type. For each
 * device graph the rule takes the device's articles and keeps those that fail the membership test.
 * It records a constraint violation for the first such article and retracts the device and its
 * graph from the fact store. When the rule fires, a passed-marker fact for this rule type is
 * inserted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralInitial
{
    public class ArticleInWrongDeviceTypeRule : PureBaseDeviceRule
    {
        public ArticleInWrongDeviceTypeRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// True for drive-technology, IPC and panel types and for five fixed type ids; devices of
        /// these types accept every article in IsModuleAllowedInDevice.
        /// </summary>
        private bool AllowedDevicetype(Device device)
        {
            if (DeviceTypes.DriveTechnology.All.Contains(device.DeviceTypeId))
            {
                return true;
            }

            if(DeviceTypes.Ipc.GetAll().Contains(device.DeviceTypeId))
            {
                return true;
            }

            if(DeviceTypes.Panel.GetAllPanels().Contains(device.DeviceTypeId))
            {
                return true;
            }

            switch (device.DeviceTypeId)
            {
                case "SitopSystem":
                    return true;
                case "UnknownDeviceType":
                    return true;
                case "MoldedCaseCircuitBreakers3Va":
                    return true;
                case "OtherDevice":
                    return true;
                case "SiriusActConfigurator":
                    return true;
                default:
                   return false;
            }
        }

        private void CheckDeviceArticleMembership(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var wrongMlfbArticles = DeviceHelper.GetArticles<Article>(deviceGraph, device, false).Where(article => !IsModuleAllowedInDevice(article, device));
            // Only the first offending article is reported: the loop returns after one violation,
            // once the device and its graph have been retracted.
            foreach (var article in wrongMlfbArticles)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { article, device.Name }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                return;
            }
        }

        private bool IsModuleAllowedInDevice(Article article, Device device)
        {
            if (AllowedDevicetype(device))
            {
                return true;
            }

            // For any other device type, an article passes if its order number belongs to the
            // device type or to NetworkAccessories, or if it carries the CreatedBySizer flag.
            return ProductService.IsMemberOfDeviceType(article.Mlfb, device.DeviceTypeId) 
                || ProductService.IsMemberOfDeviceType(article.Mlfb, "NetworkAccessories") 
                || GraphPropertiesHelper.GetBooleanPropery(article, "CreatedBySizer");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            CheckDeviceArticleMembership(deviceGraph);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<ArticleInWrongDeviceTypeRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // The predicate accepts every device, so no device type is filtered out before the
            // article check.
            return IterateDevices(d => true);
        }
    }
}
