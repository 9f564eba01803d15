/*
 * Makes sure that the units list, the outside units list and the ASI units list each hold at least
 * one entry. It does this by growing an empty list to a count of one through the injected model
 * initializer.
 */
using System.Collections.Generic;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CreateDefaultUnit : TriggeredAction
    {
        private readonly IModelInitializer _modelInitializer;

        public CreateDefaultUnit(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper)
        {
            _modelInitializer = modelInitializer;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Units;
                yield return StructureHelper.NodeNames.AsiUnits;
            }
        }

        /// <summary>
        /// Non-empty lists are left untouched, so the action never shrinks a list or adds a second
        /// entry; the initializer is passed through to UpdateCount.
        /// </summary>
        private void CreateDefault(IGraph model, UserSelectionConfiguratorList list)
        {
            if (list.Count == 0)
            {
                UserSelectionConfiguratorListHelper.UpdateCount(model, list, 1, _modelInitializer);
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            CreateDefault(model, StructureHelper.GetUnitsList(model));
            CreateDefault(model, StructureHelper.GetOutsideUnitsList(model));
            CreateDefault(model, StructureHelper.GetAsiUnitsList(model));
        }
    }
}
