/*
 * Business command that applies position changes to networking devices. Callers fill
 * PlacementTuples and supply SetPlacementInformation, the delegate that writes each tuple's values
 * onto its device. The command itself walks the tuples, stamps each device's last write time and
 * collects the devices as facts. It returns a transaction context under the PlacementChanged name,
 * with a position-changed message for the first tuple's device used on both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class NetworkingPlacementChangedCommand : BusinessCommand
    {
        private const string PlacementChanged = "SGA.Networking.PlacementChanged";
        /// <summary>
        /// Created on first read of PlacementTuples, so the property never returns null.
        /// </summary>
        private IList<PlacementTuple> _placementTuples;

        public IList<PlacementTuple> PlacementTuples
        {
            get { return _placementTuples ?? (_placementTuples = new List<PlacementTuple>()); }
        }

        /// <summary>
        /// Required before execution, because ExecuteInternal calls it once for every tuple.
        /// </summary>
        public Action<PlacementTuple> SetPlacementInformation { get; set; }

        #region methods
        protected override string CommandActionContext
        {
            get { return PlacementChanged; }
        }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // An empty tuple list is rejected with a CommandException.
            if (!PlacementTuples.Any())
            {
                throw new CommandException("parameters not set as command property");
            }
            if (PlacementTuples.Count == 0)
            {
                throw new CommandException("transaction has no context");
            }
            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var facts = new List<Device>();
            // Tuples are applied in list order, and each device is added to the facts once per
            // tuple.
            foreach (PlacementTuple placementTuple in PlacementTuples)
            {
                SetPlacementInformation(placementTuple);
                BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, placementTuple.Device);
                facts.Add(placementTuple.Device);
            }
            // Only the first tuple's device is named in the messages, although every device is
            // recorded as a fact.
            Device firstNetworkingDevice = PlacementTuples.First().Device;
            var transactionContext = new TransactionContext(
                PlacementChanged,
                new NetworkdingPositionChangedMessage(this, firstNetworkingDevice),
                new NetworkdingPositionChangedMessage(this, firstNetworkingDevice));
            return new CommandResult { TransactionContext = transactionContext, Facts = facts };
        }
        #endregion

        #region inner classes
        /// <summary>
        /// X, Y and ZIndex are nullable, so a tuple can carry only some position values; how nulls
        /// are applied is left to SetPlacementInformation.
        /// </summary>
        public struct PlacementTuple
        {
            public Device Device { get; set; }
            public double? X { get; set; }
            public double? Y { get; set; }
            public int? ZIndex { get; set; }
        }
        #endregion
    }
}
