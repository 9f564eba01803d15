/*
 * Labels each outside IM option with the selected name of its unit. When all outside IMs are
 * equal, the label is removed instead, from the first pair only.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImOutsideUnitNames : TriggeredAction
    {
        public CpuImOutsideUnitNames(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Units;
                yield return StructureHelper.NodeNames.UnitName;
                yield return StructureHelper.NodeNames.EqualOutsideIms;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var unitImPairs = StructureHelper.GetUnitImPairsOutside(model);
            if (StructureHelper.AreAllOutsideImsEqual(model))
            {
                // In the equal case only the first pair's option is shown, so only its label is
                // removed; with no pairs there is no label to remove.
                var firstPair = unitImPairs.FirstOrDefault();
                if (null == firstPair)
                {
                    return;
                }
                var im = firstPair.Im;
                var imMlfbOption = StructureHelper.GetImMlfbOption(model, im);
                imMlfbOption.Properties.TryRemove(StructureHelper.NodeNames.UnitName);
                return;
            }

            // Non-equal case: every pair's option gets its own unit name, which overwrites any
            // earlier label.
            foreach (var unitImPair in unitImPairs)
            {
                var imMlfbOption = StructureHelper.GetImMlfbOption(model, unitImPair.Im);
                var unitName = StructureHelper.GetSelectedUnitName(model, unitImPair.Unit);
                // The indexer sets the property whether or not it exists already, so repeated runs
                // replace the label rather than fail.
                imMlfbOption.Properties[StructureHelper.NodeNames.UnitName] = unitName;
            }
        }
    }
}
