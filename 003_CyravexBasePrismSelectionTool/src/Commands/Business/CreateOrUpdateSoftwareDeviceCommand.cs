/*
 * Creates or updates software devices by passing the collected meta infos to an
 * ISoftwareForHardwareUpdater resolved from the service locator. The elements it returns decide
 * the transaction messages. If any of them are devices, device created/removed messages are used;
 * otherwise connection messages built from the returned connections are used. All returned
 * elements are reported as facts.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.DeviceCreation;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateOrUpdateSoftwareDeviceCommand : BusinessCommand
    {
        private const string DeviceCreate = "SGA.DeviceCreate";
        private IList<SoftwareDeviceMetaInfos> _softwareDeviceMetaInfos;

        protected override string CommandActionContext
        {
            get { return "CreateOrUpdate.SoftwareDevice"; }
        }

        /// <summary>
        /// Never returns null: a missing or null-assigned list is replaced by a new empty list on
        /// the next read.
        /// </summary>
        public IList<SoftwareDeviceMetaInfos> SoftwareDeviceMetaInfos
        {
            get
            {
                if (_softwareDeviceMetaInfos == null)
                {
                    _softwareDeviceMetaInfos = new List<SoftwareDeviceMetaInfos>();
                }
                return _softwareDeviceMetaInfos;
            }
            set { _softwareDeviceMetaInfos = value; }
        }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// Disabled while there are no meta infos to process.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            if (!SoftwareDeviceMetaInfos.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false, without throwing, when nothing is queued; throws only if any meta info
        /// lacks a Project.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (!CanExecute(null))
            {
                return false;
            }

            if (SoftwareDeviceMetaInfos.Any(s => null == s.Project))
            {
                throw new CommandException("Project is not set as command parameter.");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // Materialised once so the type filters below and the Facts share one result.
            var updatedElements =
                ServiceLocator.GetInstance<ISoftwareForHardwareUpdater>()
                    .Update(SoftwareDeviceMetaInfos)
                    .ToList();

            IdentifiableCreatedMessage createMessage;
            IdentifiableRemovedMessage removeMessage;

            var createdDevices = updatedElements.OfType<Device>().ToList();
            // E.g. a device plus a connection yields device messages only, though the connection
            // stays in Facts; only connections yields connection messages.
            if (createdDevices.Any())
            {
                createMessage = new DevicesCreatedMessage(this, createdDevices);
                removeMessage = new DevicesRemovedMessage(this, createdDevices);
            }
            else
            {
                createMessage = new ConnectionCreatedMessage(this, updatedElements.OfType<Connection>().ToList());
                removeMessage = new ConnectionRemovedMessage(this, updatedElements.OfType<Connection>().ToList());
            }

            var transactionContext = new TransactionContext(DeviceCreate, createMessage, removeMessage);

            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = updatedElements,
                UnhandleErrors = true
            };
        }
    }
}
