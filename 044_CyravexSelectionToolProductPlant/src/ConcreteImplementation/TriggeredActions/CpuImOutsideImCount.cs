/*
 * Sets the number of entries in the outside IM list. All outside units share a single entry when
 * their IMs are marked equal; otherwise each outside unit gets its own entry. For example, three
 * outside units with unequal IMs need three entries, but only one when they are equal. The target
 * count is computed from the model on each run and passed, together with the injected initializer,
 * to the list helper that adjusts the container.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImOutsideImCount : TriggeredAction
    {
        /// <summary>
        /// Passed to UpdateCount on every run of AdjustCountTo.
        /// </summary>
        private readonly IModelInitializer _factory;

        public CpuImOutsideImCount(ServiceWrapper serviceWrapper, IModelInitializer factory) : base(serviceWrapper)
        {
            _factory = factory;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Units";
                yield return "EqualOutsideIms";
                yield return "PeripheryOutside";
            }
        }

        private void AdjustCountTo(IGraph model, int newImCount)
        {
            var container = StructureHelper.GetOutsideImsList(model);
            UserSelectionConfiguratorListHelper.UpdateCount(model, container, newImCount, _factory);
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var newImCount = GetNewImCount(model);
            AdjustCountTo(model, newImCount);
        }

        private static int GetNewImCount(IGraph model)
        {
            var areAllOutsideImsEqual = StructureHelper.AreAllOutsideImsEqual(model);
            var outsideUnitsCount = StructureHelper.GetOutsideUnitsList(model).Count;

            // A count of zero outside units with unequal IMs yields a count of zero.
            var newImCount = areAllOutsideImsEqual ? 1 : outsideUnitsCount;
            return newImCount;
        }
    }
}
