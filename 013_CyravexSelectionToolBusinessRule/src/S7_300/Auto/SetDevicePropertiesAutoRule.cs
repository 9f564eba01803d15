using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Dieser Rule setzt die automatischen Eigenschaften des Netzwerks.
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Ruft die Instanz von <see cref="IProductService"/> ab.
        /// </summary>
        private readonly IProductService _productService;


        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            _productService = ServiceLocator.Current.GetInstance<IProductService>();

        }



        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <inheritdoc />
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Every S7-300 device graph is collected; the defaults are applied in Then.
            WhenResults.Add(new RuleConstraint {  Object = deviceGraph, Rule = this});
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            // Alle Selektieren Netzwerke mit deren ID 
            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                IGraph graph = (IGraph)deviceGraph;
                if (null != graph)
                {
                    // Gent aus dem Netzwerk heraus das Gerät.
                    Device device = graph.RootNodes.FirstOrDefault() as Device;
                    // The first root node of the graph must be the device; anything else is a rule
                    // error.
                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }

                    // Setzt die Standardeigenschaften des Gerätes
                    RuleHelper.SetDefaultDeviceProperties(_productService, device);
                }
            }

            // Settet ein Fakt das die Regel komplett ist.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
    }
}
