using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    /// <summary>
    /// Auto rule that adds labels matching each module's colour code when the device property
    /// "ColorCodeLabel" is "True", and otherwise removes the labels this rule created.
    /// </summary>
    public class ColorCodeLabelAutoRule : BaseDeviceAutoRule
    {
        public ColorCodeLabelAutoRule()
        {
            base.RuleType = "Auto";
        }

        /// <summary>
        /// FarbcodekartenBeschriftungen anlegen.
        /// </summary>
        private bool AddColorCodeLabels(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, IEnumerable<Module> modules)
        {
            //Beschriftungsschilder speichern, die zu den Farbcodekarten passen
            bool ret = false;

            foreach (Module module in modules)
            {
                //Pruefen, dass es sich nicht um ein Interfacemodul handelt, welche bereits eine farbcodekarte hat
                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    continue;
                }

                // An existing label, whether added by hand or by this rule, blocks a second one,
                // so repeat runs do not add duplicates.
                if (deviceGraph.GetAccessories(module).Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "ColorCodeLabel")))
                {
                    continue;
                }

                //Aktuelle Farbcodekarte ermitteln
                ValueWithUnit colorCode = ProductService.GetArticlePropertyValue(module.Mlfb, "ColourCode");

                //Beschriftungsschild für diese Farbcodekarte suchen
                if (!colorCode.IsNull)
                {
                    // Colour codes without a matching label article are skipped without any error.
                    string labelMlfb = ProductService.GetColorCodeLabel(colorCode.AsString(null, false));
                    if (!string.IsNullOrEmpty(labelMlfb))
                    {
                        //Beschriftungsschild für Farbcodekarte ermitteln und anlegen
                        solutionGraph.CreateAccessory(module, labelMlfb).Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ret = true;
                    }
                }
            }

            // True when at least one label was added, which triggers a subgraph rebuild.
            return ret;
        }

        /// <summary>
        /// Wird aufgerufen, wenn ein neuer Auswahlgraph gewählt wird.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Every selected device is queued with no filtering; Then decides whether to add or
            // remove.
            base.WhenResults.Add(new RuleConstraint() {Object = deviceGraph, Rule = this});
        }

        /// <summary>
        /// Farbcodekartenbeschriftungen entfernen, welche von dieser Regel angelegt wurden.
        /// </summary>
        private bool RemoveColorCodeLabels(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, IEnumerable<Module> modules)
        {
            //Beschriftungsschilder speichern, die zu den nicht (mehr) benötigten Farbcodekarten passen
            bool ret = false;

            foreach (Module module in modules)
            {
                //Alle Labelschilder zum Farbcodekartenbeschriftungsschild ermitteln
                foreach (Accessory accessory in deviceGraph.GetAccessories(module).
                    Where(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "ColorCodeLabel") && accessory.Properties.GetKeyValue("CreatedByAutoRule") as string == bool.TrueString))
                {
                    //Beschriftungsschild wieder loeschen, wenn es durch diese Regel eingefuegt wurden
                    solutionGraph.Remove(accessory);
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Wird aufgerufen, wenn das Ereignis, auf welches diese Regel reagiert, eingetreten ist.
        /// </summary>
        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device device = GetDevice(deviceGraph);
                if (null == device)
                {
                    // A queued graph without a device is treated as an error and aborts the rule.
                    throw new RuleException(this, "missing device");
                }

                // Modules are read from the global solution graph, while existing accessories are
                // looked up in the device graph.
                IEnumerable<Module> modules = solutionGraph.GetModules(device, false);
                bool ret;

                object chk = device.GetProperty("ColorCodeLabel");
                // Anything other than the exact string "True", including a missing property, leads
                // to removal.
                if (null != chk && chk.ToString() == bool.TrueString)
                {
                    ret = AddColorCodeLabels(solutionGraph, deviceGraph, modules);
                }
                else
                {
                    ret = RemoveColorCodeLabels(solutionGraph, deviceGraph, modules);
                }

                //Baugruppen einfuegen oder loeschen, wenn in If Aenderungen stattgefunden haben
                if (ret)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, this.FactLocator);
                }
            }

            // The fact is inserted once after all devices, even if nothing changed.
            this.FactLocator.Insert(new RulePassedFact<ColorCodeLabelAutoRule>(), this);
        }

        /// <summary>
        /// Wird aufgerufen, bevor die Regel ausgeführt wird.
        /// </summary>
        public override bool When()
        {
            bool ret = base.When();
            if (ret)
            {
                ret = IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
            }
            return ret;
        }
    }
}
