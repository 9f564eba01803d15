using System;
using System.Collections.Generic;
using System.Linq;

using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Command to connect a <see cref="Module"/> (communication module) with a <see cref="Device"/> (reader).
    /// </summary>
    public class ChangeIdentConnectionCommand : BusinessCommand
    {
        private const string ChangeIdentConnection = "Command.ChangeIdentConnection";

        /// <summary>
        /// Gets or sets the communication module.
        /// </summary>
        public Module CommunicationModule { get; set; }

        /// <summary>
        /// Gets or sets the new connection.
        /// </summary>
        public Connection NewConnection { get; set; }

        /// <summary>
        /// Gets or sets the reader.
        /// </summary>
        public Device Reader { get; set; }

        protected override string CommandActionContext => ChangeIdentConnection;

        /// <summary>
        /// Nothing to do since the execution did not create any changes.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
            //Since the execution did not create any changes, there is nothing to do.
        }

        /// <summary>
        /// Creates Connection to Communication Module.
        /// </summary>
        /// <returns>IO-Link port number for reader</returns>
        private string AddIoLinkConnection()
        {
            // The reader article is picked by its device type, not the device itself, because the
            // IO-Link network links articles; if no article matches, null is passed on as the
            // slave article.
            var reader = SolutionGraph.GetArticles(Reader)
                .FirstOrDefault(article => ProductService.IsMemberOfDeviceType(article.Mlfb, "IoLink"));

            // An existing IO-Link network of the master is reused; a new one is created only when
            // the module has none, so repeated connects do not multiply networks.
            var ioLinkNetwork = NetworkHelper.GetNetworks(SolutionGraph, CommunicationModule)
                .FirstOrDefault(network => network.NetworkType == "IoLink") ??
                                CreateMasterIoLinkNetwork(SolutionGraph, ProductService, LocaleAppComponent);
            
            // An empty or null port number means the master has no free port.
            var ioLinkPortNumber = IoLinkCommandAndRuleHelper.GetAvailablePortNumber(CommunicationModule, SolutionGraph);
            if (string.IsNullOrEmpty(ioLinkPortNumber))
            {
                // No connection and no network membership are created then, but a network created
                // just above stays in the solution.
                return null;
            }            

            // The master-slave connection is created first with the chosen port, so the port is
            // taken before both articles join the network.
            IoLinkCommandAndRuleHelper.CreateMasterSlaveIoLinkConnection(CommunicationModule, ioLinkPortNumber, Reader, SolutionGraph);
            // The false and true flags tell master from slave; the module joins as master, the
            // reader article as slave.
            IoLinkCommandAndRuleHelper.ConnectArticleToMasterNetwork(CommunicationModule, false, SolutionGraph, ioLinkNetwork, null);
            IoLinkCommandAndRuleHelper.ConnectArticleToMasterNetwork(reader, true, SolutionGraph, ioLinkNetwork, null);

            return ioLinkPortNumber;
        }

        /// <summary>
        /// Determines whether this instance can execute in its current state.
        /// </summary>
        /// <param name="parameter">Additional parameter for the execute process.</param>
        /// <returns><c>True</c> if the command can be executed, otherwise <c>False</c>.</returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            // Parameters are checked separately in CheckExecuteParameter, which throws instead of
            // returning false.
            return SolutionGraph != null;
        }

        /// <summary>
        /// Checks the parameters.
        /// </summary>
        /// <returns><c>True</c> if the parameters are correct, otherwise an <see cref="CommandException"/> will be thrown.</returns>
        /// <exception cref="CommandException">Will be thrown id some parameters are invalid or missing.</exception>
        protected override bool CheckExecuteParameter()
        {
            if (null == CommunicationModule)
            {
                throw new CommandException("Cannot find the connection target ");
            }

            if (null == Reader)
            {
                throw new CommandException("Cannot find the connection source ");
            }

            return true;
        }

        private static string CreateIoLinkUniqueName(IEnumerable<string> existingNames, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            var ioLink = productService.GetText("IoLink", localeAppComponent.CurrentCulture);
            // Names are formatted as "{0}_{1}" from the localized IO-Link text, so a second
            // network gets a suffix distinct from the names passed in.
            return NameHelper.CreateUniqueName(ioLink, "{0}_{1}", existingNames, true);
        }

        /// <summary> 
        /// This method will create a Master IO-Link network and reuse it for the given device.
        /// </summary>
        private static Network CreateMasterIoLinkNetwork(ISolutionGraph solutionGraph, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            var ioLinkNetwork = SolutionFactory.CreateNetwork("IoLink");
            // Only existing IO-Link network names are considered for uniqueness.
            var networkName = CreateIoLinkUniqueName(NetworkHelper.GetNetworks(solutionGraph, "IoLink").Select(item => item.Name), productService, localeAppComponent);
            ioLinkNetwork.Name = networkName;
            SolutionHelper.AddNetwork(solutionGraph, solutionGraph.GetSolution(), ioLinkNetwork);

            return ioLinkNetwork;
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="parameter">Not in use.</param>
        /// <returns>The result of the execution.</returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            if ((null != Reader) && (null != CommunicationModule))
            {
                // Create Connection object
                NewConnection = SolutionFactory.CreateConnection();
                // The remove command looks for the same user selection keys, so this type and the
                // key names must stay in step with it.
                NewConnection.ConnectionType = "IdentCommunication";

                // Create Connection between Reader and Module
                ConnectionHelper.Add(SolutionGraph, NewConnection, Reader, CommunicationModule);

                // Get UserSelectionProperty
                var userSelections = UserSelectionPersistenceHelper
                    .GetUserSelections(Reader, d => Enumerable.Empty<KeyValuePair<string, string>>())
                    .ToList();

                // Remove old setting about CommunicationDevice
                userSelections.RemoveAll(item => item.Key.EndsWith("IdentCommunicationDevice"));

                // Add new setting about CommunicationDevice
                userSelections.Add(new KeyValuePair<string, string>("RfidConfigurator.CommunicationPage.IdentCommunicationDevice", CommunicationModule.Id));

                // Only IO-Link masters get a port; other modules keep any old IoLinkPort
                // selection.
                if (ProductService.IsMemberOfArticleGroup(CommunicationModule.Mlfb, "IoLinkMaster"))
                {
                    // IO-Link Connection
                    var ioLinkPort = AddIoLinkConnection();

                    // Remove old setting about IoLinkPort
                    userSelections.RemoveAll(item => item.Key.EndsWith("IoLinkPort"));

                    // Add new setting about IoLinkPort
                    if (!string.IsNullOrEmpty(ioLinkPort))
                    {
                        var ipLinkPortNumber = Convert.ToInt32(ioLinkPort) + 1;
                        userSelections.Add(new KeyValuePair<string, string>("RfidConfigurator.CommunicationPage.IoLinkPort", ipLinkPortNumber.ToString()));
                    }
                }

                // Add userselection 
                var formattedUserSelection = UserSelectionPersistenceHelper.GetFormattedUserSelections(userSelections);
                // The selections are written back as one formatted property, so every key must be
                // in the list at this point.
                UserSelectionPersistenceHelper.SetUserSelectionsProperty(Reader, formattedUserSelection);
            }

            // The transaction is recorded even if the guard above skipped all changes.
            var transactionContext = new TransactionContext(ChangeIdentConnection);

            var facts = new List<object>
            {
                Reader,
                CommunicationModule
            };

            return new CommandResult()
            {
                TransactionContext = transactionContext,
                Facts = facts
            };
        }
    }
}
