/*
 * After sub-graphs are added, converts the Mlfbs in the solution graph through the command
 * context, then returns the base result.
 */
using System.Collections.Generic;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <inheritdoc />
    public class ImportDevicesCommand : AddSubGraphsCommand
    {
        /// <inheritdoc />
        protected override IEnumerable<IIdentifiable<string>> OnSubGraphsAdded()
        {
            ServiceLocator.GetInstance<ICommandContext>().ConvertMlfbs(SolutionGraph);
            return base.OnSubGraphsAdded();
        }
    }
}
