/*
 * Applies default device properties to SIPLUS_HCS4300 devices. When passes a DeviceTypeId
 * predicate to IterateDevices. OnDeviceSelected records each selected graph as a RuleConstraint in
 * WhenResults, and Then takes those graphs back out and sets the defaults on each graph's first
 * root node. After the loop, Then always inserts this rule's passed fact, even when no graph was
 * processed, so rules that wait on it can proceed.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Resolved once in the constructor through ServiceLocator, not through FactLocator as the
        /// ET200_AL rules do.
        /// </summary>
        readonly IProductService _productService;

        #region Constructor

        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Nothing is changed here; the graph is only recorded so that Then can work on it.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            base.Then();

            var graphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var graph in graphs)
            {
                // A result that does not implement IGraph is skipped silently.
                var g = graph as IGraph;

                if (g != null)
                {
                    // The device is taken as the graph's first root node. A RuleException is
                    // thrown if there is no root node or if it is not a Device.
                    var device = g.RootNodes.FirstOrDefault() as Device;

                    if (null == device)
                    {
                        throw new RuleException(this, "device is null");
                    }

                    RuleHelper.SetDefaultDeviceProperties(_productService, device);
                }
            }

            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => ("SIPLUS_HCS4300") == d.DeviceTypeId);
        }

        #endregion
    }
}
