/*
 * Applies a power-supply replacement to one device of a Dc24 volt network. The caller sets the
 * device and its new name, type id, Mlfb and properties. CheckExecuteParameter validates these
 * values and reports whether any of them differs from the device. ExecuteInternal then writes the
 * values onto the device and its power-supply articles, removes manually created redundancy
 * modules and runs PowerSupplyConverter with the new Mlfb. The result lists only the device as a
 * fact, inside a transaction named by the Update constant.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Specific.SitopPsu8600;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// Service for replacing a power supply in a Dc24 volt network
    /// </summary>
    public class ReplacePowerSupplyCommand : BusinessCommand
    {
        /// <summary>
        /// Transaction name that ExecuteInternal passes to TransactionContext.
        /// </summary>
        private const string Update = "SGA.DeviceUpdated";
        protected override string CommandActionContext => "Replace PowerSupply";

        /// <summary>
        /// Network device
        /// </summary>
        public Device Device { get; set; }

        /// <summary>
        /// Name of the device
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Type id of the device
        /// </summary>
        public string DeviceTypeId { get; set; }

        /// <summary>
        /// Mlfb of accessory - power supply of device
        /// </summary>
        public string Mlfb { get; set; }

        /// <summary>
        /// New properties
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Properties { get; set; }
        
        protected override void ActionAfterTransactionContextAction()
        { }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// A missing parameter throws CommandException, and an empty string counts as missing.
        /// After that the method returns true at the first value that differs from the device. It
        /// returns false only when the name, the type id, every power-supply accessory and every
        /// given property already match.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (string.IsNullOrEmpty(Mlfb))
            {
                throw new CommandException("Mlfb is not set as command parameter");
            }

            if (string.IsNullOrEmpty(DeviceTypeId))
            {
                throw new CommandException("DeviceTypeId is not set as command parameter");
            }

            if (string.IsNullOrEmpty(DeviceName))
            {
                throw new CommandException("DeviceName is not set as command parameter");
            }

            if (null == Device)
            {
                throw new CommandException("Device is not set as command parameter");
            }

            if (Properties == null)
            {
                throw new CommandException("Properties is not set as command parameter");
            }

            if (Device.Name != DeviceName)
            {
                return true;
            }

            if (Device.DeviceTypeId != DeviceTypeId)
            {
                return true;
            }

            // A device with no power-supply accessory passes this loop. An accessory whose IsOrder
            // is false counts as a difference even when its Mlfb matches.
            foreach (var accessory in SolutionGraph.GetArticles<Accessory>(Device).Where(Dc24VoltNetworkHelper.IsPowerSupply))
            {
                if (accessory.Mlfb != Mlfb)
                {
                    return true;
                }

                if (accessory.IsOrder == false)
                {
                    return true;
                }
            }

            // Only keys present in Properties are compared, and device keys absent from it are
            // ignored.
            foreach (var keyValuePair in Properties)
            {
                if (Device.Properties.ContainsKey(keyValuePair.Key) == false)
                {
                    return true;
                }

                // A stored value that is not a string counts as different, so the cast below only
                // ever sees strings.
                if (Device.Properties[keyValuePair.Key] is string == false)
                {
                    return true;
                }

                if ((string) Device.Properties[keyValuePair.Key] != keyValuePair.Value)
                {
                    return true;
                }
            }

            return false;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            Device.Name = DeviceName;
            Device.DeviceTypeId = DeviceTypeId;
            // Every power-supply article gets the new Mlfb and copies the device's own IsOrder
            // flag rather than a fixed value.
            foreach (Article article in SolutionGraph.GetArticles<Article>(Device).Where(Dc24VoltNetworkHelper.IsPowerSupply))
            {
                article.Mlfb = Mlfb;
                article.IsOrder = Device.IsOrder;
            }
            foreach (var keyValuePair in Properties)
            {
                Device.Properties[keyValuePair.Key] = keyValuePair.Value;
            }
            

            //Just remove the redundancy module here
            SolutionGraph.Remove(Dc24VoltNetworkHelper.GetManuallyCreatedRedundancyModules(SolutionGraph, Device));

            // Runs after the redundancy modules are removed and after the same Mlfb has been
            // written to the articles.
            var converter = new PowerSupplyConverter(SolutionGraph, ProductService);
            converter.Convert(Device, Mlfb);
            

            List<IIdentifiable<string>> identifiables = new List<IIdentifiable<string>>
            {
                Device
            };
            IdentifiableChangedMessage identifiableChangedMessage = new IdentifiableChangedMessage(this, identifiables);
            // The same message instance is passed as both message arguments.
            TransactionContext transactionContext = new TransactionContext(Update, identifiableChangedMessage, identifiableChangedMessage);

            return new CommandResult
            {
                Facts = identifiables,
                TransactionContext = transactionContext
            };
        }
    }
}
