/*
 * Keeps the InfeedBySeparateDc24VoltPowerSupply flag on the articles of S7-1500 devices in line
 * with the DC 24 V calculation service. When collects the matching device graphs and always
 * returns true. Then compares each device's articles against the mandatory and optional
 * separate-infeed lists. It sets or removes the flag, and replaces the subgraph only when
 * something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    ///  checks if additional power supply is needed
    /// </summary>
    public class SetMandatoryInfeedAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// The service is fetched from the locator again on each access; Then reads it twice per
        /// device graph.
        /// </summary>
        private IDc24VoltCalculationService Dc24VoltCalculationService
        {
            get { return CalculationServiceLocator.GetDc24VoltCalculationService(ProductService); }
        }

        /// <summary>
        /// collect the selected deviceGraph for checking the infeed
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);

            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        /// <summary>
        /// apply to devices with device type id S71500
        /// </summary>
        public override bool When()
        {
            if (base.When())
            {
                // Is a S7_1500 in the List of Devices

                IterateDevices(device => device.DeviceTypeId == DeviceTypes.Controller.S1500);
            }

            // The rule is marked done and When returns true even when base.When fails or no
            // S7-1500 is present.
            MarkAsDone<SetMandatoryInfeedAutoRule>();
            return true;
        }

        /// <summary>
        /// set property "InfeedBySeparateDc24VoltPowerSupply" if additional power supply is needed
        /// </summary>
        public override void Then()
        {
            base.Then();

            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();
            foreach (var deviceGraph in deviceGraphs)
            {
                var deviceChanged = false;
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    throw new RuleException(this, "No Device in DeviceGraph.");
                }

                var withMandatory = Dc24VoltCalculationService.GetArticlesWithMandatorySeparateInfeed(deviceGraph, device).ToList();
                var withOptional = Dc24VoltCalculationService.GetArticlesWithOptionalSeparateInfeed(deviceGraph, device).ToList();

                // Mandatory articles get the flag set to "True". Articles in neither list lose it.
                // Optional-only articles keep whatever value they had, so a user choice survives.
                foreach (var article in deviceGraph.GetChildren<Article>(device))
                {
                    if (withMandatory.Contains(article))
                    {
                        deviceChanged |= article.SetProperty(ArticleProperties.Keys.InfeedBySeparateDc24VoltPowerSupply, bool.TrueString);
                    }
                    else if (!withOptional.Contains(article))
                    {
                        deviceChanged |= article.RemoveProperty(ArticleProperties.Keys.InfeedBySeparateDc24VoltPowerSupply);
                    }
                }

                // deviceChanged collects the results of SetProperty and RemoveProperty with |=, so
                // the subgraph is replaced once per device if any article reported a change.
                if (deviceChanged)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
                }
            }
        }
    }
}
