/*
 * Triggered action that resizes the list of inside interface modules whenever units, the
 * equal-interface-modules flag or the periphery change. It computes the target count and leaves
 * adding or removing entries to UserSelectionConfiguratorListHelper.UpdateCount.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Keeps the number of inside interface modules in line with the inside units, or with one
    /// shared module when all are marked equal.
    /// </summary>
    internal class CpuImImCount : TriggeredAction
    {
        /// <summary>
        /// Passed to UpdateCount along with the model and the target count.
        /// </summary>
        private readonly IModelInitializer _factory;

        public CpuImImCount(ServiceWrapper serviceWrapper, IModelInitializer factory) : base(serviceWrapper)
        {
            _factory = factory;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Units;
                yield return StructureHelper.NodeNames.EqualIms;
                yield return StructureHelper.NodeNames.Periphery;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Example: with 4 units the target is 4, or 1 when all interface modules are marked
            // equal.
            var newImCount = StructureHelper.AreAllImsEqual(model) ? 1 : StructureHelper.GetUnitsList(model).Count;
            UserSelectionConfiguratorListHelper.UpdateCount(model, StructureHelper.GetImsList(model), newImCount, _factory);
        }
    }
}
