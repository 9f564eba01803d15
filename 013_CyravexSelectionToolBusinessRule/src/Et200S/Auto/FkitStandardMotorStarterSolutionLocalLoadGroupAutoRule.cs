/*
 * Adds an FKIT accessory to each standard direct starter and standard reverse starter in the
 * solution-local load groups of an ET200_S device, when the starter has none. OnDeviceSelected
 * stores each device graph with its device as a two-element array. Then looks up the ET200S load
 * group fact for that device, picks the FKIT article by starter kind, and adds it to the global
 * solution graph. When something was added the device subgraph is replaced, and a RulePassedFact
 * is inserted once all pairs are handled. When requires at least one ET200S load group fact and an
 * ET200_S device.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    /// Adds an FKIT to every StandardMotorstarter in the solution local loadgroup.
    /// </summary>
    public class FkitStandardMotorStarterSolutionLocalLoadGroupAutoRule : BaseDeviceAutoRule
    {
        #region Constructors

        public FkitStandardMotorStarterSolutionLocalLoadGroupAutoRule()
            : base()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // No constraint is stored for a graph that has no device.
            if (null == device) return;

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        public override void Then()
        {
            base.Then();
            // Set once any FKIT is added, and checked after each device pair.
            bool changed = false;

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in GetWhenResultObjects<object[]>())
            {
                // Only results shaped as a graph followed by a device are processed.
                if (whenResult.Length != 2) continue;

                var deviceGraph = whenResult[0] as ISolutionGraph;
                var device      = whenResult[1] as Device;

                if (deviceGraph == null || null == device) continue;

                // Matches the load group fact to this device by reference; if none is found,
                // nothing is added for this pair.
                var et200SFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).FirstOrDefault(fact => fact.Device == device);

                if (et200SFact != null)
                {
                    foreach (var localLoadGroup in et200SFact.LoadGroupsSolutionLocal)
                    {
                        // A module qualifies when it is in the Standard group and also in either
                        // the DirectStarter or the ReverseStarter group; other modules are left
                        // untouched.
                        foreach (var module in localLoadGroup.Modules.Where(mod => (ProductService.IsMemberOfArticleGroup(mod.Mlfb, Properties.ArticleGroups.DirectStarter) || ProductService.IsMemberOfArticleGroup(mod.Mlfb, Properties.ArticleGroups.ReverseStarter)) && ProductService.IsMemberOfArticleGroup(mod.Mlfb, Properties.ArticleGroups.Standard)))
                        {
                            // Any accessory in the Fkit group counts, so a module that already has
                            // an FKIT of either article does not get a second one.
                            if (!deviceGraph.GetAccessories(module).Any(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, Properties.ArticleGroups.Fkit)))
                            {
                                Accessory fkit;
                                // Direct starters get 3RK1903-1CA00. Every other qualifying
                                // module, which the filter above makes a reverse starter, gets
                                // 3RK1903-1CA01.
                                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, Properties.ArticleGroups.DirectStarter))
                                {
                                    fkit = SolutionFactory.CreateAccessory("3RK1903-1CA00");
                                }
                                else
                                {
                                    fkit = SolutionFactory.CreateAccessory("3RK1903-1CA01");
                                }
                                // Tagged as added by this rule before it is attached to the module
                                // in the global graph.
                                fkit.Properties.Add("CreatedByAutoRule", bool.TrueString);
                                ArticleHelper.AddAccessory(solutionGraph, module, fkit);
                                changed = true;
                            }
                        }
                    }
                }

                if (changed)
                {
                    // The complete device graph will be replaced by the new neighbour (current state).
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<FkitStandardMotorStarterSolutionLocalLoadGroupAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // With no ET200S load group fact there are no load groups to scan, so the rule does
            // not fire.
            var loadGroupFact = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).ToList();
            if (!loadGroupFact.Any()) return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion
    }
}
