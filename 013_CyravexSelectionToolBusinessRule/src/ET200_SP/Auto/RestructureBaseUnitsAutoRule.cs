using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Units;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    /// <summary>
    /// Auto rule for ET200_SP devices that swaps the base unit with infeed on modules created in
    /// bulk, except the first module in the rack list.
    /// </summary>
    public class RestructureBaseUnitsAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Berechnet, ob Schaltelement geändert werden muss.
        /// </summary>
        private bool CheckUpdateBaseUnit(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Module module)
        {
            // Any missing graph or module means no swap, so the caller does not rebuild the device
            // subgraph.
            if (null == solutionGraph || null == deviceGraph || null == module)
            {
                return false;
            }

            //Aktuelle BaseUnit suchen (irgendeine, muss aber der Teilgruppe "BaseUnit" angehören), wenn keine vorhanden, springen
            //Aktuelle BaseUnit hat Eigenschaft Engineering/Einspeisung = Mit
            var baseUnit = deviceGraph.GetArticles<Accessory>(module, false).FirstOrDefault(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "BaseUnit"));
            // Modules without an accessory in the "BaseUnit" group are left alone.
            if (null == baseUnit)
            {
                return false;
            }

            ValueWithUnit einspeisung = ProductService.GetArticlePropertyValue(baseUnit.Mlfb, "Einspeisung");
            // Only base units whose "Einspeisung" property is exactly "Mit" are swapped; a missing
            // value counts as no match.
            if (einspeisung.IsNull || einspeisung.AsString(null, false) != "Mit")
            {
                return false;
            }

            // An empty mapping means there is no counterpart for this base unit, so the old one
            // stays in place.
            string mlfb = Mlfbs.GetMappedBaseUnitMlfbByInfeed(baseUnit.Mlfb);
            if (string.IsNullOrEmpty(mlfb))
            {
                return false;
            }

            //Aktuelle BaseUnit löschen
            solutionGraph.Remove(baseUnit);
            //Neue BaseUnit einfügen
            solutionGraph.AddAccessory(module, new Accessory(mlfb));
            // The old base unit is removed from the global solution graph before the mapped one is
            // added, so the module never carries both.
            return true;
        }

        /// <summary>
        /// Wird aufgerufen, wenn ein neuer Auswahlgraph gewählt wird.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph)
            {
                return;
            }

            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            //Alle Module, die in Racks gesteckt sind, aufnehmen
            var modules = deviceGraph.GetModulesPluggedInRacks(device).ToList();
            if (!modules.Any())
            {
                return;
            }

            //Module, bei denen BaseUnit abgeändert werden muss
            var replaceModules = new List<Module>();
            foreach (var module in modules)
            {
                // Only a value of "GeneratedByMultiplier" that parses as true marks the module.
                object generatedByMultiplier = module.GetProperty("GeneratedByMultiplier");
                if (null != generatedByMultiplier && bool.TryParse(generatedByMultiplier.ToString(), out bool isGenerated) && isGenerated &&
                    deviceGraph.GetArticles<Accessory>(module, false).Any(item => ProductService.IsMemberOfArticleGroup(item.Mlfb, "BaseUnit")))
                {
                    replaceModules.Add(module);
                }
            }

            // No constraint is added when nothing qualifies, so Then gets no entry for this
            // device.
            if (!replaceModules.Any())
            {
                return;
            }

            //Auswahlgraph in WhenResult aufnehmen, wenn er geändert werden muss.
            base.WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, replaceModules }, this));
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Ereignis, auf welches diese Regel reagiert, eingetreten ist.
        /// </summary>
        public override void Then()
        {
            base.Then();
            ISolutionGraph solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (object[] whenResult in GetWhenResultObjects<object[]>())
            {
                if (whenResult.Length == 3)
                {
                    //Graph auswählen, welche sich seit Auswahlbeginn verändert hat
                    if (whenResult[0] is ISolutionGraph deviceGraph && (whenResult[1] is Device device && whenResult[2] is IList<Module> items))
                    {
                        //Besonderheiten
                        bool replaceDeviceSubGraph = false;

                        // Index 0 is skipped for the swap, but the marker property is still
                        // removed from every module, so a later run does not pick them up again.
                        for (int index = 0; index < items.Count; index++)
                        {
                            //Ersten Eintrag auslassen, da für diesen keine BaseUnit benötigt wird
                            if (0 != index && CheckUpdateBaseUnit(solutionGraph, deviceGraph, items[index]))
                            {
                                replaceDeviceSubGraph = true;
                            }

                            //Eigenschaft auf jeden Fall löschen
                            items[index].RemoveProperty("GeneratedByMultiplier");
                        }

                        if (replaceDeviceSubGraph)
                        {
                            // The device subgraph is rebuilt once per device, after all swaps, and
                            // only if at least one swap happened.
                            RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
                        }
                    }
                }
            }

            // The passed fact is inserted even when nothing changed, because
            // AllAutoRulesCompletedRule waits for it.
            this.FactLocator.Insert(new RulePassedFact<RestructureBaseUnitsAutoRule>(), this);
        }

        /// <summary>
        /// Wird aufgerufen, bevor die Regel ausgeführt wird.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
