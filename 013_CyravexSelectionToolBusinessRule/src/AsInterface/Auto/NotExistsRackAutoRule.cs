/*
 * Adds a rack with slots to selected AS-Interface devices. OnDeviceSelected stores each device
 * graph as a RuleConstraint in WhenResults. Then reads those graphs back and asks the global
 * solution graph to create a rack and slots for each device, swapping in the refreshed device
 * subgraph when that call reports true. Then finishes by inserting RackExistsFact and this rule's
 * passed fact, which PlugArticleInRackAutoRule waits on.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterface.Auto
{
    #region Using Directives
    using System;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Facts;
    using Cyravex.Business.SelectionTool.Specific.AsInterface;

    #endregion

    /// <summary>
    /// Rule to check, if there are AS-Interface slaves without a rack and insert a rack if necessary.
    /// </summary>
    /// <seealso cref="PureBaseRule" />
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        #region Methods

        #region Public Methods

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            return this.IterateDevices((d) => "AsInterface" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Then cannot work without the global graph, so it fails with an exception rather than
            // silently skipping every device.
            if(solutionGraph == null)
            {
                throw new NullReferenceException("solutionGraph");
            }

            foreach(var deviceGraph in this.GetWhenResultObjects<ISolutionGraph>())
            {
                Device aSIDevice = this.GetDevice(deviceGraph);

                // The device subgraph is replaced only when CreateRackAndSlots returns true;
                // otherwise the existing subgraph stays as is.
                if(solutionGraph.CreateRackAndSlots(aSIDevice))
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, aSIDevice, this, solutionGraph, FactLocator);
                }
            }

            // Both facts are inserted even when no device needed a rack, so dependent rules can
            // proceed whenever Then has run.
            this.FactLocator.Insert(new RackExistsFact(), this);
            this.FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        #endregion

        /// <summary>
        /// Executed for each device selection.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            this.WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }

        #endregion
    }
}
