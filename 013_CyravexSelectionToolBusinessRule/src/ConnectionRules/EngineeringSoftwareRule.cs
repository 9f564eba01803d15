/*
 * Checks each device of type S7_1500 in the solution graph for a gap. If any of its articles
 * belongs to the EnergySuiteArticles article group but no EngineeringSoftware connection comes
 * into it, a violation is recorded for that device; otherwise a conformity is recorded. The rule
 * fires only after the S7-1500 AllAutoRulesCompletedRule is done, and when it finishes it marks
 * ConfigurationOptionsReferToTheWholeSetupRule as done. Correct handles a violation by building
 * one SoftwareDeviceMetaInfos entry for the device and passing it to the globally resolved
 * ISoftwareForHardwareUpdater.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralFinal;

namespace Cyravex.SelectionTool.Business.Rules.ConnectionRules
{
    public class EngineeringSoftwareRule : BaseRule, IRuleConstraintViolationCorrection
    {
        public EngineeringSoftwareRule()
        {
            RuleType = "Info";
        }

        public override void Then()
        {
            base.Then();

            foreach (Device device in SolutionGraph.GetIdentifiables<Device>())
            {
                if (device.DeviceTypeId != "S7_1500")
                    continue;

                IEnumerable<Article> articles = SolutionGraph.GetArticles(device);
                // The group member list is fetched again for every S7_1500 device and counts both
                // active and phasing-out editions; its entries are matched against article Mlfb
                // values.
                var energySuiteArticles = ProductService.GetArticleGroupMembers(string.Empty, EditionsFilterMode.IncludeActiveAndPhasingOut, new[] { "EnergySuiteArticles" }).ToList();

                IEnumerable<Article> energyPackageArticles = articles.Where(article => energySuiteArticles.Contains(article.Mlfb));

                // Only direct incoming connections of the device count, filtered by connection
                // type.
                IEnumerable<Connection> connections = ConnectionHelper.GetDirectIncomingConnections(SolutionGraph, device, connection => connection.ConnectionType == "EngineeringSoftware");

                // A device with no energy suite articles conforms whether or not it has such a
                // connection.
                if (energyPackageArticles.Any() && !connections.Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });
                }
                else
                {
                    Conformities.Add(new RuleConformity
                    {
                        Object = device,
                        Rule = this
                    });
                }
            }

            // Runs after the loop, so it is set only once every S7_1500 device has its conformity
            // or violation.
            MarkAsDone<ConfigurationOptionsReferToTheWholeSetupRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<SelectionTool.Business.Rules.S71500.Auto.AllAutoRulesCompletedRule>())
            {
                return false;
            }
            return true;
        }

        public bool Correct(RuleConstraintViolation violation)
        {
                // The violation's Object is cast to Device, so this expects violations produced by
                // Then; the project is looked up from that same device.
                var conStat = new SoftwareDeviceMetaInfos(SolutionGraph.GetProject((Device)violation.Object), ((Device)violation.Object), "STEP7V14", default(Device), SoftwareDeviceMetaInfos.Actions.Installed, "EngineeringSoftware");
            var updater = FactLocator.ResolveGlobal<ISoftwareForHardwareUpdater>();
            // Yield wraps the single entry as a sequence for Update, and Correct reports true
            // without inspecting the update.
            updater.Update(conStat.Yield());
            return true;
        }
    }
}
