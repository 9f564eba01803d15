/*
 * Applies default device properties to every LOGO device. For each collected device graph, Then
 * takes the first root node as the Device and calls RuleHelper.SetDefaultDeviceProperties with the
 * product service that the constructor resolved. A passed fact is inserted afterwards.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO.Auto
{
    /// <summary>
    /// Regel SetDevicePropertiesAutoRule
    /// </summary>
    public class SetDevicePropertiesAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Resolved once in the constructor and reused for every device in Then.
        /// </summary>
        private readonly IProductService _productService;

        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SetDevicePropertiesAutoRule()
        {
            RuleType = "Auto";
            // Requires a registered ServiceLocator.Current when the rule is constructed.
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
        }
        #endregion

        #region Methods


        /// <summary>
        /// Regel auslösen wenn im Projekt das Device LOGO existiert
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }

        /// <summary>
        /// Methode um mehrfach Constraints zu sammeln
        /// </summary>
        /// <param name="deviceGraph"></param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // The whole device graph is stored; Then reads it back through
            // GetWhenResultObjects<ISolutionGraph>.
            WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }

        /// <summary>
        /// Standard-Geräteeigenschaften setzen und Fakt anlegen
        /// </summary>
        public override void Then()
        {
            base.Then();

            foreach (var solutionGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                // A graph that does not implement IGraph is skipped without an error.
                var graph = solutionGraph as IGraph;
                if (graph == null)
                    continue;

                // Only the first root node is used. Then throws a RuleException if it is missing
                // or is not a Device.
                var device = ((IGraph<IGraph, INode, IEdge>)graph).RootNodes.FirstOrDefault() as Device;
                if (null == device)
                    throw new RuleException(this, "device is null");

                RuleHelper.SetDefaultDeviceProperties(_productService, device);
            }

            // Inserted after all graphs, including ones that were skipped.
            FactLocator.Insert(new RulePassedFact<SetDevicePropertiesAutoRule>(), this);
        }
        #endregion
    }
}
