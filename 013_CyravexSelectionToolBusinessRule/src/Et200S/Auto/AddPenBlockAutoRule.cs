/*
 * Keeps pen blocks on the modules of each 400 V load group of an ET200_S device in step with the
 * AddPenBlock property of that group's supply module. When decides whether the rule may fire.
 * OnDeviceSelected stores the device graph and the device as separate constraints. Then reads them
 * back, removes or adds pen block accessories in the global solution graph, and replaces the
 * device subgraph if anything changed. GetPenBlock picks the article from the module's width and
 * from whether the module is the group's supply module. A RulePassedFact is inserted on every run
 * of Then, whether or not anything changed.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class AddPenBlockAutoRule : BaseDeviceAutoRule
    {
        private const string ProfibusImSlotName       = "2";
        private const string ProfinetImSlotName       = "0";

        #region Constructors

        public AddPenBlockAutoRule()
		    : base()
        {
            RuleType = "Auto";
        }


        #endregion

        #region Methods

        private void CreateAndAddPenBlocksToModule(Module module, LoadGroupModule loadGroup400V, ISolutionGraph solutionGraph)
        {
            // Reverse starters take two pen blocks and any other module takes one. The loop adds
            // one pen block per pass and breaks after the first pass unless the module is in the
            // ReverseStarter group.
            var isStarter = ProductService.IsMemberOfArticleGroup(module.Mlfb, "ReverseStarter");

            for (int i = 0; i < 2; i++)
            {
                // A new accessory is created on each pass, so a reverse starter gets two separate
                // pen block objects.
                var penBlock = GetPenBlock(module, loadGroup400V);

                ArticleHelper.AddAccessory(solutionGraph, module, penBlock);

                if (!isStarter)
                {
                    break;
                }
            }
        }

        private Accessory CreatePenBlock(Article module, LoadGroupModule loadGroup400V)
        {
            var penBlock = module == loadGroup400V.ModuleWithSupply ? SolutionFactory.CreateAccessory("3RK1903-2AA00") : SolutionFactory.CreateAccessory("3RK1903-2AA10");
            var width    = ProductService.GetArticlePropertyValue(module.Mlfb, "Width").ReplaceNullValue(45d);
            if (width > ValueWithUnit.Create("45", width.Unit, null))
            {
                penBlock = module == loadGroup400V.ModuleWithSupply ? SolutionFactory.CreateAccessory("3RK1903-2AC00") : SolutionFactory.CreateAccessory("3RK1903-2AC10");
            }

            return penBlock;
        }

        private Accessory GetPenBlock(Module module, LoadGroupModule loadGroup400V)
        {
            // The narrow variant is chosen first and is replaced by the wide one only for modules
            // wider than 45. A module with no Width value counts as 45 and keeps the narrow
            // variant. For example, width 60 gives the wide variant, while width 45 stays narrow.
            var penBlock = GetShorterPenBlock(module, loadGroup400V);
            var width    = ProductService.GetArticlePropertyValue(module.Mlfb, "Width").ReplaceNullValue(45d);
            if (width > ValueWithUnit.Create("45", width.Unit, null))
            {
                penBlock = GetWiderPenBlock(module, loadGroup400V);
            }
            // Marks the accessory as added by this rule.
            penBlock.Properties.Add("CreatedByAutoRule", bool.TrueString);

            return penBlock;
        }

        private static Accessory GetShorterPenBlock(Module module, LoadGroupModule loadGroup400V)
        {
            // The load group's supply module gets a different article from the other modules in
            // the group; GetWiderPenBlock makes the same split.
            if (module == loadGroup400V.ModuleWithSupply)
            {
                return SolutionFactory.CreateAccessory("3RK1903-2AA00");
            }
            return SolutionFactory.CreateAccessory("3RK1903-2AA10");
        }

        private static Accessory GetWiderPenBlock(Module module, LoadGroupModule loadGroup400V)
        {
            if (module == loadGroup400V.ModuleWithSupply)
            {
                return SolutionFactory.CreateAccessory("3RK1903-2AC00");
            }
            return SolutionFactory.CreateAccessory("3RK1903-2AC10");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // These are stored as two constraints so that Then can fetch each one by type, using
            // GetWhenResultObjects followed by First.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
            WhenResults.Add(new RuleConstraint(device, this));
        }

        #endregion

        #region Overrides

        public override void Then()
        {
            base.Then();

            bool changed = false;

            // Pen blocks are added to and removed from the global graph. The device graph is only
            // read, to see which pen blocks a module already has.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceGraph   = GetWhenResultObjects<ISolutionGraph>().First();
            var device        = GetWhenResultObjects<Device>().First();

            foreach (var loadGroup400V in FactLocator.Resolve<ILoadGroupsEt200SFact>(this)
                                                .FirstOrDefault(fact => fact.Device == device)
                                                .LoadGroups400V.ToList())
            {
                // Only an explicit false string on the supply module leads to removal. A missing
                // value or any other value falls through to the adding branch.
                if (loadGroup400V.ModuleWithSupply.Properties.GetKeyValue("AddPenBlock") as string == bool.FalseString)
                {
                    foreach (var module in loadGroup400V.Modules)
                    {
                        if (deviceGraph.GetAccessories(module).Any(accessory => Mlfbs.Et200S.GetAllPenBlocks.Contains(accessory.Mlfb)))
                        {
                            // Removes the first matching pen block of the module and marks the
                            // module as having none.
                            var penBlock = deviceGraph.GetAccessories(module).First(accessory => Mlfbs.Et200S.GetAllPenBlocks.Contains(accessory.Mlfb));
                            solutionGraph.Remove(penBlock);
                            module.Properties.SetKeyValue("AddPenBlock", bool.FalseString);
                            changed = true;
                        }
                    }
                }
                else
                {
                    foreach (var module in loadGroup400V.Modules)
                    {
                        // Modules that already carry any known pen block are left alone, so a
                        // repeat run adds nothing and leaves changed false.
                        if (!deviceGraph.GetAccessories(module).Any(accessory => Mlfbs.Et200S.GetAllPenBlocks.Contains(accessory.Mlfb)))
                        {
                            CreateAndAddPenBlocksToModule(module, loadGroup400V, solutionGraph);
                            module.Properties.SetKeyValue("AddPenBlock", bool.TrueString);
                            changed = true;
                        }
                    }
                }
            }

            // The device subgraph is rebuilt only after a change, so a run that changes nothing
            // leaves it as it is.
            if (changed)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<AddPenBlockAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // The rule fires only when at least one ET200S load group fact exists and a device of
            // type ET200_S is found.
            var loadGroupModule400V = FactLocator.Resolve<ILoadGroupsEt200SFact>(this).ToList();
            if (!loadGroupModule400V.Any()) return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion
    }
}
