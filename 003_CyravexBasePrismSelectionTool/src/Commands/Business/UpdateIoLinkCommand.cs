/*
 * Links an IO-Link slave device to a master module on a given port. It finds the master module by
 * id and the slave's first article of device type "IoLink". It reuses the master's first "IoLink"
 * network or creates one with a unique localized name. It records an "IoLinkDevice" connection
 * carrying the port number. It then connects each article's first unconnected "IoLink" interface
 * to that network. The slave interface's running mode is set to "IoLinkDevice", and both articles
 * are returned as facts.
 */
using System.Collections.Generic;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Transaction;

using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateIoLinkCommand : BusinessCommand
    {
        /// <summary>
        /// The same string serves as the command action context and as the transaction context
        /// name.
        /// </summary>
        private const string UpdateIoLinkDevices = "SGA.UpdateIoLink";

        private const string UniqueFormat = "{0}_{1}";
        

        /// <summary>
        /// Assigned in ExecuteInternal before either ConnectArticleToMasterNetwork call, which both
        /// read it; calling them earlier would pass a null network.
        /// </summary>
        private Network _masterNetwork;

        protected override string CommandActionContext
        {
            get { return UpdateIoLinkDevices; }
        }

        /// <summary>
        /// The getter is private, so callers can only supply the id.
        /// </summary>
        public string IoLinkMasterId
        {
            private get; set;
        }

        public string IoLinkPort { get; set; }
        
        public Device IoLinkSlaveDevice
        {
            private get; set;
        }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Only a missing slave device is rejected, by returning false. The master id and the port
        /// are not checked here.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (IoLinkSlaveDevice == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns without change when the article has no unconnected "IoLink" interface. Both
        /// calls in ExecuteInternal omit slotPosition, so they take the second path and leave
        /// Address untouched.
        /// </summary>
        private void ConnectArticleToMasterNetwork(Article article, bool isSlave, string slotPosition = null)
        {
            var ioLinkMasterInterface = NetworkHelper.GetNetworkInterfaces(SolutionGraph, article, NetworkHelper.ConnectionMode.Unconnected).FirstOrDefault(networkInterface => networkInterface.NetworkType == "IoLink");

            if (ioLinkMasterInterface == null)
            {
                return;
            }

            if (slotPosition != null)
            {
                ioLinkMasterInterface.Address = slotPosition;
                if (isSlave)
                {
                    ioLinkMasterInterface.RunningMode = "IoLinkDevice";
                }

                NetworkHelper.Connect(SolutionGraph, ioLinkMasterInterface, _masterNetwork);

                return;
            }

            if (isSlave)
            {
                ioLinkMasterInterface.RunningMode = "IoLinkDevice";
            }

            NetworkHelper.Connect(SolutionGraph, ioLinkMasterInterface, _masterNetwork);
        }

        private void CreateBusinessConnection(Module ioLinkMasterArticle, string ioLinkPort, Device ioLinkSlaveDevice, ISolutionGraph solutionGraph)
        {
            // The port number is stored as a connection property under "IoLinkPortNumber", and the
            // connection is added between the master module and the slave device.
            var connection = SolutionFactory.CreateConnection();
            connection.ConnectionType = "IoLinkDevice";
            connection.Properties.Add("IoLinkPortNumber", ioLinkPort);

            ConnectionHelper.Add(solutionGraph, connection, ioLinkMasterArticle, ioLinkSlaveDevice);
        }

        private string CreateIoLinkUniqueName(IEnumerable<string> existingNames, IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            // The localized "IoLink" text is combined through UniqueFormat, two values joined by
            // an underscore, and checked against the existing names.
            return NameHelper.CreateUniqueName(productService.GetText("IoLink", localeAppComponent.CurrentCulture), UniqueFormat, existingNames, true);
        }

        private Network CreateMasterNetwork(ISolutionGraph solutionGraph)
        {
            var network = SolutionFactory.CreateNetwork("IoLink");
            // Select is deferred, so the names are read during CreateUniqueName, before AddNetwork
            // inserts the new network. The new name is therefore never compared with itself.
            var existingNetworkNames = solutionGraph.GetNetworks("IoLink").Select(item => item.Name);
            var networkName = CreateIoLinkUniqueName(existingNetworkNames, ProductService, LocaleAppComponent);
            network.Name = networkName;

            SolutionHelper.AddNetwork(solutionGraph, solutionGraph.GetSolution(), network);
            return network;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
             var ioLinkArticle =SolutionGraph.GetIdentifiable<Module>(IoLinkMasterId);

            // Of several matching articles, only the first is linked.
            var ioLinkSlaveArticle =
                SolutionGraph.GetArticles(IoLinkSlaveDevice)
                    .FirstOrDefault(article => ProductService.IsMemberOfDeviceType(article.Mlfb, "IoLink"));

            var networks = SolutionGraph.GetNetworks(ioLinkArticle);

            // A network is created only when none of the master module's networks has type
            // "IoLink".
            _masterNetwork = networks.FirstOrDefault(network => network.NetworkType == "IoLink") ?? CreateMasterNetwork(SolutionGraph);

            CreateBusinessConnection(ioLinkArticle, IoLinkPort, IoLinkSlaveDevice, SolutionGraph);

            // The master connects with isSlave false, so its interface keeps its running mode.
            // Only the slave's interface gets "IoLinkDevice".
            ConnectArticleToMasterNetwork(ioLinkArticle, false);
            ConnectArticleToMasterNetwork(ioLinkSlaveArticle, true);

            var transactionContext = new TransactionContext(UpdateIoLinkDevices, null, null);
            return new CommandResult
                   {
                       TransactionContext = transactionContext,
                       Facts = new Article[] {ioLinkArticle, ioLinkSlaveArticle}
                   };
        }
    }
}
