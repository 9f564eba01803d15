using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    /// <summary>
    /// Offers the ways to resolve devices whose names are already in the project, importing into a
    /// new group first; the conflict page is shown only when such names exist.
    /// </summary>
    internal class ConflictRepairValues : TriggeredAction
    {
        public ConflictRepairValues(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return StructureNames.ImportConfigurator.RootName; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            SetAvailableValuesAndSelectValue(StructureHelper.GetConflictRepairOption(model), new[]
            {
                Constants.Import.ConflictPage.ImportInNewGroup,
                Constants.Import.ConflictPage.ImportWithReplace,
                Constants.Import.ConflictPage.NoImport
            });
            UserSelectionStructureHelper.GetPage(model, StructureNames.ImportConfigurator.ConflictPage.Name).Visible =
                ServiceWrapper.SolutionGraph.HasConflictingNamesWith(ServiceWrapper.LocalSolutionGraph);
        }
    }
}
