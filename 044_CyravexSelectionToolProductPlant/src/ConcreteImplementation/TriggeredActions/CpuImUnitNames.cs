/*
 * Labels interface modules with the names of the inside units they serve. The chosen unit name of
 * each inside unit is written into the UnitName property of the MLFB option of its paired IM. When
 * all IMs are equal, one shared IM serves every unit, so that IM's label is taken away instead.
 * Execute reruns when the unit list, a unit name or the equal-IMs flag changes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Labels each inside interface module option with its unit name, unless one shared module
    /// stands for all units.
    /// </summary>
    internal class CpuImUnitNames : TriggeredAction
    {
        public CpuImUnitNames(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Units;
                yield return StructureHelper.NodeNames.UnitName;
                yield return StructureHelper.NodeNames.EqualIms;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Pairing follows GetUnitImPairsInside: units and IMs by list position, or every unit
            // with the first IM when all IMs are equal.
            var unitImPairs = StructureHelper.GetUnitImPairsInside(model);
            // With equal IMs every pair holds the same first IM, so only that one IM loses its
            // UnitName property.
            if (StructureHelper.AreAllImsEqual(model))
            {
                var firstPair = unitImPairs.FirstOrDefault();
                // No pair exists when the inside page has no unit or the IM list is empty, and
                // then there is no IM to clear.
                if (null == firstPair)
                {
                    return;
                }
                var im = firstPair.Im;
                StructureHelper.GetImMlfbOption(model, im).Properties.TryRemove(StructureHelper.NodeNames.UnitName);
                return;
            }

            // Pairs follow list position; e.g. units named "A" and "B" with IMs im1 and im2 set
            // im1's UnitName to "A" and im2's to "B". A unit without an IM gets no pair and no
            // label.
            foreach (var unitImPair in unitImPairs)
            {
                var imMlfbOption = StructureHelper.GetImMlfbOption(model, unitImPair.Im);
                // A unit with no name writes an empty string, because GetSelectedUnitName never
                // gives null.
                imMlfbOption.Properties[StructureHelper.NodeNames.UnitName] = StructureHelper.GetSelectedUnitName(model, unitImPair.Unit);
            }
        }
    }
}
