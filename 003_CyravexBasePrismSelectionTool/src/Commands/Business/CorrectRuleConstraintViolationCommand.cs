/*
 * Applies a rule's own correction to a rule constraint violation and publishes the changes that
 * were recorded. Execute checks that Violation is set, that its rule implements
 * IRuleConstraintViolationCorrection and that the state is a SelectionState, and it finds a
 * device, throwing CommandException when any check fails. It then opens a transaction and calls
 * Correct. When Correct returns false, the transaction is rolled back and the failure is logged.
 * On success, it fires all rules for the device, closes the transaction and sends the violations.
 * Finally it publishes pairs built from the recorded objects.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Services;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.States;
using Cyravex.ComponentModel;
using Cyravex.Rule;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CorrectRuleConstraintViolationCommand : BaseCommand
    {
        private IChangeTrackingService _changeTrackingService;
        private IRuleViolationsInformationService _ruleViolationInformationService;
        private ISolutionGraphAppComponent _solutionGraphAppComponent;

        private IChangeTrackingService ChangeTrackingService
        {
            get { return _changeTrackingService ?? (_changeTrackingService = ServiceLocator.GetInstance<IChangeTrackingService>()); }
        }

        private IRuleViolationsInformationService RuleViolationsInformationService
        {
            get { return _ruleViolationInformationService ?? (_ruleViolationInformationService = ServiceLocator.GetInstance<IRuleViolationsInformationService>()); }
        }

        private ISolutionGraphAppComponent SolutionGraphAppComponent
        {
            get { return _solutionGraphAppComponent ?? (_solutionGraphAppComponent = ServiceLocator.GetInstance<ISolutionGraphAppComponent>()); }
        }

        /// <summary>
        /// This must be set before CanExecute or Execute is called. Both read Violation.Rule.
        /// </summary>
        public RuleConstraintViolation Violation { get; set; }
        
        public override bool CanExecute(object parameter)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            return Violation.Rule is IRuleConstraintViolationCorrection;
        }

        // ReSharper disable once FunctionComplexityOverflow
        public override void Execute(object parameter)
        {
            if (null == Violation)
            {
                throw new CommandException("Violation not set as command property!");
            }
            if (!(Violation.Rule is IRuleConstraintViolationCorrection))
            {
                throw new CommandException("The rule in the Violation has no correct method.");
            }
            if (!(StateMachineClientBusiness.GetCurrentState() is SelectionState))
            {
                throw new CommandException("The current state is not of type of SelectionState");
            }
            var device = GetDevice();
            if (null == device)
            {
                throw new CommandException("A device is not set in the current state.");
            }

            // The transaction is opened before Correct so that a failed correction can be rolled
            // back. The failure is logged rather than thrown.
            SolutionGraphAppComponent.OpenTransaction("CorrectRuleConstraintViolation");
            if (!((IRuleConstraintViolationCorrection) Violation.Rule).Correct(Violation))
            {
                SolutionGraphAppComponent.RollbackTransaction();
                Logger.Error(new CommandException("The rule constraint violation correction was not successful."), this);
                return;
            }

            // The rules fire while the transaction is still open. Violations are sent only after
            // it closes.
            SolutionGraphAppComponent.FireAllRules(device);
            SolutionGraphAppComponent.CloseTransaction(new TransactionContext("CorrectRuleConstraintViolation"));
            SolutionGraphAppComponent.SendRuleConstraintViolations(false, device);

            // Each recorded entry becomes a pair of its first two elements. An entry with fewer
            // than two elements makes the list indexing throw ArgumentOutOfRangeException.
            var possibleChanges = ChangeTrackingService.Manager.Transaction.RecordingStrategy.RecordedObjects;
            var recordedChanges = new List<KeyValuePair<object, object>>();
            foreach (var possibleChange in possibleChanges)
            {
                var objects = possibleChange.ToList();
                recordedChanges.Add(new KeyValuePair<object, object>(objects[0], objects[1]));
            }
            Messenger.Publish(new RuleConstraintViolationCorretedMessage(this, recordedChanges));
        }

        /// <summary>
        /// Tries three sources in order: the first selected Device, then the Device parent of the
        /// first selected object, then whatever the violation information service maps Violation
        /// to, if that is a Device. An empty selection makes First() throw
        /// InvalidOperationException.
        /// </summary>
        private Device GetDevice()
        {
            var selectionState = (SelectionState) StateMachineClientBusiness.GetCurrentState();
            var device = selectionState.SelectedObjects.OfType<Device>().FirstOrDefault() ??
                         SolutionGraph.GetParent<Device>(selectionState.SelectedObjects.First());
            if (null == device)
            {
                device = RuleViolationsInformationService.GetIdentifiable(Violation) as Device;
            }
            return device;
        }
    }
}
