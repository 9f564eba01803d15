/*
 * Rejects an Siplus_Hcs4200 device whose interface module is not in the Profinet article group
 * when its racks together provide more than 12 slots. OnDeviceSelected queues each device graph.
 * Then finds the first Interfacemodule in the racks, skips Profinet modules and devices with fewer
 * than two racks, and counts the slots of all racks.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4200
{
    /// <summary>
    /// Prüft ein gegebenes Gerät wie folgt:
    ///  Hole Interfacemodul
    ///  Ist Interfacemodul != NULL und kein Profinet-Modul
    ///   Hole Racks aus Gerät
    ///   Sind mindestens 2 Racks vorhanden
    ///    Ist die Anzahl aller Steckplätze größer 12, Regelverletzung in Gerät
    /// </summary>
    public class WrongRackForCimRule : PureBaseDeviceRule
    {
        /// <summary>
        /// This is the upper limit on the total slot count across all racks for a non-Profinet
        /// interface module. Exactly 12 slots is still accepted.
        /// </summary>
        private const int MaxSlotCountForProfibusCim = 12;
        
        public WrongRackForCimRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Wird ausgeführt, wenn die When-Methode Daten liefert. Also zusammengefasst wenn es ein Gerät gibt.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                // Only the first interface module found in the racks is checked.
                var interfceModule = DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device).FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleGroups.Interfacemodule));
                
                // A device without an interface module, or with a Profinet one, is skipped and not
                // retracted.
                if (interfceModule == null || ProductService.IsMemberOfArticleGroup(interfceModule.Mlfb, ArticleGroups.Profinet))
                {
                    continue;
                }
                
                var racks = DeviceHelper.GetRacks(deviceGraph, device).ToList();
                if (racks.Count < 2)
                {
                    continue;
                }

                // All slots are counted, whether occupied or not. For example, two racks of 7
                // slots give 14, which exceeds 12.
                var countSlots = racks.SelectMany(rack => RackHelper.GetSlots(deviceGraph, rack)).ToList().Count;

                if (countSlots > MaxSlotCountForProfibusCim)
                {
                    // The involved object is a product-text TextId built from the interface
                    // module's article number.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        InvolvedObjects = new object[] { new TextId(interfceModule.Mlfb, TextId.TextTypes.ProductText ) },
                        Rule = this
                    });
                }

                // The retraction runs whenever a non-Profinet interface module and at least two
                // racks exist, whether or not the slot limit was exceeded.
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => DeviceTypes.IoSystems.Siplus_Hcs4200 == d.DeviceTypeId);
        }
    }
}
