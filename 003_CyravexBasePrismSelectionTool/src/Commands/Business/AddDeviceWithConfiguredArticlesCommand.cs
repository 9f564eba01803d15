using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Add a subtgraph only containing a device with a configured article, accessories, ... to solutiongraph.
    /// Just like <see cref="AddSubGraphsCommand"/>. Some additional change set up. 
    /// Used by GenParam of the device.
    /// </summary>
    public class AddDeviceWithConfiguredArticlesCommand : BusinessCommand
    {
        #region Private Consts

        private const string AddWithConfiguredArticles = "SGA.DeviceAddWithConfiguredArticles";

        #endregion //Private Consts

        #region COMMAND

        /// <summary>
        /// This context string differs from the transaction text ID used below.
        /// </summary>
        protected override string CommandActionContext { get { return "Add.DeviceWithConfiguredArticles"; } }

        #endregion //COMMAND

        #region COMMAND PARAMETER

        /// <summary>
        /// The <see cref="Device"/> of this sub graph must be added to this <see cref="Project"/>
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// A sub graph describes an <see cref="Device"/> with configured
        /// <see cref="Article"/>, <see cref="Accessory"/>, ... whose identifiers and versions does not
        /// necessarily exist.
        /// </summary>
        public IGraph SubGraph { get; set; }

        #endregion //COMMAND PARAMETER

        #region OVERRIDES

        protected override void ActionAfterTransactionContextAction()
        {
            // do nothing
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Only the first root node is used, and it must be a device; further roots are ignored.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (null == Project)
                throw new CommandException("Project not set as command parameter");
            if (null == SubGraph)
                throw new CommandException("SubGraph not set as command parameter");
            // the root must be a device and only the first one will be taken
            if (!(SubGraph.RootNodes.FirstOrDefault() is Device))
                throw new CommandException("SubGraph does not have Device as root");

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // create a unique name
            var device = (Device)SubGraph.RootNodes.First();
            // The device name is built from the short type text in the current culture and made
            // unique in the target project, so any name already in the subgraph is overwritten.
            var deviceTypeNameShort = ProductService.GetTextShort(device.DeviceTypeId,
                LocaleAppComponent.CurrentCulture);
            device.Name = BusinessCommandHelper.CreateDeviceName(SolutionGraph, Project, deviceTypeNameShort);

            // set to parent
            var edge = new IdentifiableAssociation { Source = Project, Target = device };

            // add to solution
            SolutionGraph.AddSubGraph(SubGraph, edge);
            // Network interfaces and ports are not carried in the subgraph; they are copied from
            // the product data for each article after it is added.
            foreach (var article in ((ISolutionGraph)SubGraph).GetIdentifiables<Article>())
            {
                //Copy NetworkInterfaces from ProductBase to SolutionGraph manually
                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
            }
            
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, device);

            // create transaction context

            var creatMsg = new DevicesCreatedMessage(this, device);
            var removeMsg = new DevicesRemovedMessage(this, device);

            // The created and removed messages are both given, so undo can tell listeners the
            // device is gone again.
            var transactionContext = new TransactionContext(AddWithConfiguredArticles, creatMsg, removeMsg);

            return new CommandResult { TransactionContext = transactionContext, Facts = new[] { device } };
        }

        #endregion //OVERRIDES
    }
}
