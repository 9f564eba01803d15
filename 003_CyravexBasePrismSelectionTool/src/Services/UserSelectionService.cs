using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.AppComponents;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.States;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// User selection service of the open solution: the configurators work on the selected device
    /// and save their selections onto it through a business command, so the change can be undone
    /// and the rules run.
    /// </summary>
    public class UserSelectionService : IUserSelectionService
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;

        public UserSelectionService(ISolutionGraph solutionGraph, IStateMachineClientBusiness stateMachineClientBusiness)
        {
            _solutionGraph = solutionGraph;
            _stateMachineClientBusiness = stateMachineClientBusiness;
        }

        public bool Exists(IBusinessObject identifiable)
        {
            return _solutionGraph.ExistsIdentifiable(identifiable);
        }

        /// <summary>
        /// The first object selected in the solution, or null when nothing is selected.
        /// </summary>
        public IBusinessObject GetSelectedBusinessObject()
        {
            var selectionState = _stateMachineClientBusiness.GetCurrentState() as SelectionState;
            return selectionState?.SelectedObjects.FirstOrDefault() as IBusinessObject;
        }

        public ITechnicalCompareArea GetTechnicalCompareArea(bool shouldArticleCompare, IEnumerable<object> additionalInfos, Action<string> itemSelectedAction)
        {
            return TechnicalCompareFactory.GetTechnicalCompareArea(shouldArticleCompare, additionalInfos, itemSelectedAction);
        }

        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections, string propertyKey)
        {
            Save(identifiable, mlfbs, mlfbsToKeep, selections, propertyKey, null);
        }

        /// <summary>
        /// The articles of the device follow the order numbers, the selections are stored under
        /// the property key, and then the actions run, all in one undo step.
        /// </summary>
        public void Save(IBusinessObject identifiable, IEnumerable<Tuple<string, int>> mlfbs, IEnumerable<string> mlfbsToKeep, string selections, string propertyKey, IEnumerable<Action> actions)
        {
            new UpdateUserSelectionArticlesCommand
            {
                Device = (Device)identifiable,
                Mlfbs = mlfbs,
                MlfbsToKeep = mlfbsToKeep,
                UserSelections = selections,
                UserSelectionsKey = propertyKey,
                Actions = actions
            }.Execute(null);
        }
    }
}
