/*
 * Moves IoDevice to NewController. Both CanExecuteInternal and CheckExecuteParameter refuse when
 * the current controller that IoControllerHelper finds is already NewController, so a no-op
 * reassignment never runs. NetsHelper makes the change and fills the facts set, which becomes the
 * command result together with a transaction named by CommandActionContext.
 */
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateConnectionCommand : BusinessCommand
    {
        protected override string CommandActionContext
        {
            get { return "SGA.SetIoController"; }
        }

        public Device IoDevice { get; set; }

        public Device NewController { get; set; }
        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return IoControllerHelper.GetCurrentIoController(SolutionGraph, ProductService, IoDevice) != NewController;
        }

        protected override bool CheckExecuteParameter()
        {
            return IoControllerHelper.GetCurrentIoController(SolutionGraph, ProductService, IoDevice) != NewController;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // A HashSet keeps a single entry for equal objects, so an object the helper adds more
            // than once is reported only once.
            var facts = new HashSet<object>();
            NetsHelper.UpdateIoDeviceControllerRelation(IoDevice, NewController, SolutionGraph, ProductService,
                LocaleAppComponent, facts);
            return new CommandResult
            {
                TransactionContext = new TransactionContext(CommandActionContext),
                Facts = facts
            };
        }
    }
}
