using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.SelectionTool.Helper;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Transaction;
using Cyravex.Units;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// This command replaces the accessories shown in the device configuration by new created accessories.
    /// </summary>
    public class ReplaceAccessoriesCommand : BusinessCommand
    {
        #region Member Vars

        /// <summary>
        /// The name of creation transaction command. 
        /// </summary>
        private const string AccessoryCreate = "SGA.AccessoryCreate";

        /// <summary>
        /// The _article meta infos
        /// </summary>
        private IList<ModuleAccessories> _articleMetaInfos;

        #endregion

        /// <summary>
        /// Gets the accessories.
        /// </summary>
        /// <value>
        /// The accessories.
        /// </value>
        public IList<ModuleAccessories> Accessories
        {
            get { return _articleMetaInfos ?? (_articleMetaInfos = new List<ModuleAccessories>()); }
        }

        protected override string CommandActionContext
        {
            get
            {
                return "Replace.Accessories";
            }
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public Device Device { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {

        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Perform checks of the parameter passed in into the Execute method.
        /// </summary>
        /// <exception cref="CommandException">
        /// The device is null.
        /// </exception>
        /// <returns>
        ///   <newc>true</newc> if the parameter check passes; otherwise false.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == Device)
            {
                throw new CommandException("device is null");
            }
            return true;
        }

        /// <summary>
        /// The internal execution logic.
        /// </summary>
        /// <param name="parameter">The parameter passed in from the Execute method.</param>
        /// <returns>
        /// A result that contains the id of the ETransaction (for Undo/Redo) and the identifiable that
        /// is the result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // ToList forces the removal and creation for every module right here, before the
            // messages are built.
            List<Accessory> newAccessories = Accessories.SelectMany(ReplaceAccessories).ToList();

            AccessoryCreatedMessage createdMessage = new AccessoryCreatedMessage(this, newAccessories);
            // The created and removed messages carry the same new accessories; both are handed to
            // the transaction context.
            AccessoryRemovedMessage removedMessage = new AccessoryRemovedMessage(this, newAccessories);
            TransactionContext transactionContext = new TransactionContext(AccessoryCreate, createdMessage, removedMessage);
            return new CommandResult { TransactionContext = transactionContext, Facts = new[] { Device } };
        }

        /// <summary>
        /// Creates new accessories for the BCG and removes the previous ones.
        /// </summary>
        /// <param name="metaInfo">The meta infos.</param>
        /// <returns>List of new accessories.</returns>
        private IEnumerable<Accessory> ReplaceAccessories(ModuleAccessories metaInfo)
        {
            Module accessoryOwner = metaInfo.Target;
            // Every existing accessory of the module is removed first, so the result holds only
            // the new set, even when that set is empty.
            ModuleHelper.RemoveAllAccessories(SolutionGraph, accessoryOwner);

            List<Accessory> accessories = new List<Accessory>();
            foreach (Accessory accessory in metaInfo.Accessories.Select(SolutionFactory.CreateAccessory))
            {
                // New accessories take the order flag of the command's Device, not of the module
                // they belong to.
                accessory.IsOrder = Device.IsOrder;
                accessories.Add(accessory);
            }

            ArticleHelper.AddAccessory(SolutionGraph, accessoryOwner, accessories.ToArray());

            // Interfaces and ports are only set after the accessories have been added to the
            // graph.
            accessories.ForEach(accessory => SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, SolutionGraph, ProductService));
            foreach (KeyValuePair<string, string> keyValue in metaInfo.Properties)
            {
                accessoryOwner.SetProperty(keyValue.Key, keyValue.Value);
            }

            SetModuleGraphPathValues(metaInfo, accessoryOwner);

            return accessories;
        }

        /// <summary>
        /// Sets the module graph path values if the accessory type of the module requires saving them.
        /// </summary>
        /// <param name="metaInfo">The meta info.</param>
        /// <param name="module">The module.</param>
        private void SetModuleGraphPathValues(ModuleAccessories metaInfo, Module module)
        {
            // The extension is created on demand and always cleared, so stale graph path
            // properties are removed even when nothing new is saved below.
            IdentifiableAssociation extension = ModuleHelper.GetModuleExtension(SolutionGraph, module);
            if (null == extension)
            {
                extension = SolutionFactory.CreateIdentifiableAssociation(module, module);
                ModuleHelper.AddModuleExtension(SolutionGraph, module, extension);
            }
            ModuleHelper.ClearModuleExtensionProperties(SolutionGraph, extension);

            string serializedGraphPathValues = new GraphPathSerializer().Serialize(metaInfo.GraphPathValues);
            ValueWithUnit accessoryTypeValue = ProductService.GetArticlePropertyValue(module.Mlfb, "AccessoryType");
            // A module with no AccessoryType or without the SaveGraphPathValues flag keeps an
            // empty extension and gets no serialized value.
            if (accessoryTypeValue.IsNull)
            {
                return;
            }

            if (!ProductService.GetPropertyValueById(accessoryTypeValue.AsString(), "SaveGraphPathValues").AsBool())
            {
                return;
            }
            // The property is keyed by the accessory type value itself, so each accessory type
            // gets its own stored graph path.
            module.SetProperty(accessoryTypeValue.AsString(), serializedGraphPathValues);
            IdentifiableAssociationHelper.SetGraphPathProperties(extension, metaInfo.GraphPathValues);
        }
    }
}
