/*
 * For each selected controller or IO-system device, brings the article property
 * "InfeedBySeparateDc24VoltPowerSupply" into line with the calculation service. Articles that need
 * a separate infeed get it set to true. Articles for which it is neither mandatory nor optional
 * have it removed, and optional ones are left as they are. When collects the devices and marks the
 * rule done, and Then makes the per-device update. The device subgraph is replaced only when some
 * article actually changed.
 */
namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Collections;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using System.Linq;

    public class SetMandatoryInfeedAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// The service is fetched from the locator on every access, so Then resolves it twice for
        /// each device.
        /// </summary>
        private IDc24VoltCalculationService Dc24VoltCalculationService
        {
            get
            {
                return CalculationServiceLocator.GetDc24VoltCalculationService(ProductService);
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var isDone = false;
                var device = GetDevice(deviceGraph);

                if (null == device)
                {
                    throw new RuleException(this, "No Device in DeviceGraph.");
                }

                var everyMandatorySeparateInfeedArticle = Dc24VoltCalculationService.GetArticlesWithMandatorySeparateInfeed(deviceGraph, device).ToList();
                var everyOptionalSeparateInfeedArticle = Dc24VoltCalculationService.GetArticlesWithOptionalSeparateInfeed(deviceGraph, device).ToList();

                foreach (var article in deviceGraph.GetChildren<Article>(device))
                {
                    if (everyMandatorySeparateInfeedArticle.Contains(article))
                    {
                        // The |= keeps isDone true once any SetProperty or RemoveProperty call
                        // returns true, so the subgraph is replaced once per device rather than
                        // once per article.
                        isDone |= article.SetProperty("InfeedBySeparateDc24VoltPowerSupply", bool.TrueString, true);
                    }
                    else if (!everyOptionalSeparateInfeedArticle.Contains(article))
                    {
                        isDone |= article.RemoveProperty("InfeedBySeparateDc24VoltPowerSupply");
                    }
                }

                if (isDone)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
                }
            }
        }

        public override bool When()
        {
            // Every controller and IO-system type except "S7_1500" qualifies.
            var deviceTypes = DeviceTypes.Controller.All.Concat(DeviceTypes.IoSystems.All).Except("S7_1500".Yield());

            if (base.When())
            {
                IterateDevices(d => deviceTypes.Contains(d.DeviceTypeId));
            }

            // The rule is marked done and When returns true whether or not base.When passed; if
            // base.When failed, no device graphs are collected for Then.
            this.MarkAsDone<SetMandatoryInfeedAutoRule>();
            return true;
        }
    }
}
