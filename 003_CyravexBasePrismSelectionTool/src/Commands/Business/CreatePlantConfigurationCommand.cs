/*
 * Creates a plant configuration device under the Target project and hands it back as a
 * transaction. ExecuteInternal builds a unique name from localized default text, creates the
 * device, links it to itself with an association edge, updates its last write time and returns a
 * result carrying created and removed messages. ActionAfterTransactionContextAction then reads the
 * stored device to optionally switch the view and report it as selected. That method relies on
 * ExecuteInternal having set the field first.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cyravex.Base.Prism.SelectionTool.Messages;
using Cyravex.Base.SelectionTool.States;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Text;
using Cyravex.Transaction;
using Cyravex.State;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Creates a plant configuration device in the target project
    /// </summary>
    [Obsolete("Anlagenkonfiguration kann regulär in Portalansicht konfiguriert werden.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "The command has to execute many steps for different devices and article types")]
    public class CreatePlantConfigurationCommand : BusinessCommand
    {
        #region fields

        /// <summary>
        /// The same key serves as the command action context and as the transaction context name.
        /// </summary>
        private const string Create = "SGA.PlantConfigurationCreate";
        private const string DefaultNameTextId = "NAVI.SN.PlantConfigurationDefaultName";

        /// <summary>
        /// Set by ExecuteInternal and read later by ActionAfterTransactionContextAction; it stays
        /// null until the command has executed.
        /// </summary>
        private Device _plantConfiguration;

        #endregion fields

        #region properties


        protected override string CommandActionContext
        {
            get { return Create; }
        }

        /// <summary>
        ///   The Project to which the plant configuration is added
        /// </summary>
        public Project Target { get; set; }

        #endregion properties

        #region methods

        protected override void ActionAfterTransactionContextAction()
        {
            var currentState = StateMachineClientApplication.GetCurrentState();
            // The view switch message is published only in the two portal module states; every
            // other state goes straight to the selection step.
            if(currentState is ModuleInPortalSelectedState || currentState is ModuleInPortalWizardSelectedState)
            {
                Messenger.Publish(new SwitchViewTechMessage(this));
            }

            StateMachineClientBusiness.Process<DevicesSelectedMessage>(new DevicesSelectedMessage(this, _plantConfiguration));
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // A FinalState blocks the command even when Target is set.
            if (StateMachineClientBusiness.GetCurrentState() is FinalState) return false;
            return (null != Target);
        }

        protected override bool CheckExecuteParameter()
        {
            // A missing Target makes this return false rather than throw.
            return (null != Target);
        }

        private string CreatePlantConfigurationName()
        {
            var defaultName = TextAppComponent.GetText(DefaultNameTextId);
            // The name is formed with the "{0}_{1}" pattern from the default text, checked against
            // the existing plant configurations in the graph.
            return ModelHelper.CreateGraphElementName(SolutionGraph.GetPlantConfigurations(), "{0}_{1}", defaultName, true);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var name = CreatePlantConfigurationName();

            // create the device
            _plantConfiguration = SolutionGraph.CreateDevice(Target, name, "PlantConfiguration");

            var association = SolutionFactory.CreateIdentifiableAssociation(_plantConfiguration, _plantConfiguration);
            SolutionGraph.AddEdge(association);

            // update the last changed meta information
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, _plantConfiguration);

            // create the transaction
            var createdMessage = new DevicesCreatedMessage(this, new[] { _plantConfiguration });
            var removedMessage = new DevicesRemovedMessage(this, new[] { _plantConfiguration });
            // The created and removed messages for the same single device are both given to the
            // transaction context.
            var trans = new TransactionContext(Create, createdMessage, removedMessage);

            // The rule engine is disabled, and the new device is the only fact.
            return new CommandResult
            {
                TransactionContext = trans,
                Facts = new[] { _plantConfiguration },
                DisableRuleEngine = true
            };
        }
        #endregion methods
    }
}
