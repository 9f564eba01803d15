/*
 * Applies position changes of elements in the network view, each given as a tuple holding the
 * component, its device placement and optional X, Y and Z values. CheckExecuteParameter requires a
 * non-empty list in which at least one component is a device, network or transmission medium.
 * ExecuteInternal walks the tuples and compares each component's stored position with the tuple.
 * When any compared value differs, it writes only the tuple values that are set and updates that
 * component's write time. The result holds one transaction context whose two messages are built
 * from the first networking component in the list, and it disables the rule engine.
 */
namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System.Collections.Generic;
    using System.Linq;
    using static Base.SelectionTool.GlobalConstants;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.Business.SelectionTool.Model.ValueObjects;
    using Commands.Exceptions;
    using Commands.Logging;
    using Messaging;
    using Transaction;

    /// <summary>
    ///     This command changes the position of a networking component in the netview.
    /// </summary>
    public class NetworkingPositionChangedCommand : BusinessCommand
    {
        /// <summary>
        ///   This struct represents the data of a tuple used to store the altered position of a networking component in the netview.
        /// </summary>
        public struct PositionTuple
        {
            /// <summary>
            ///   The altered device network position consisting of the following optional parameters: x, y, zOrder (if networkComponent is of type <see cref="Device"/>).
            /// </summary>
            public NetworkPlacement DeviceNetworkProperties { get; set; }
            /// <summary>
            ///   The altered networking component that was moved by user interaction (<see cref="Device"/>, <see cref="Network"/> or <see cref="ITransmissionMedium"/>).
            /// </summary>
            public object NetworkComponent { get; set; }
            /// <summary>
            ///   The altered optional x position in the networkview.
            /// </summary>
            public double? X { get; set; }
            /// <summary>
            ///   The altered optional y position in the networkview.
            /// </summary>
            public double? Y { get; set; }
            /// <summary>
            ///   The altered optional zOrder in the networkview.
            /// </summary>
            public int? ZIndex { get; set; }
        }

        /// <summary>
        /// Used both as the command action context and as the transaction context name.
        /// </summary>
        private const string PositionChanged = "SGA.Networking.PositionChanged";

        private IList<PositionTuple> _postionTuples;

        /// <inheritdoc />
        protected override string CommandActionContext
        {
            get { return PositionChanged; }
        }

        /// <summary>
        ///     Position changes of networking components in the networkview.
        /// </summary>
        /// <value>A list of all tuples of <see cref="PositionTuple"/>s.</value>
        public IList<PositionTuple> PositionTuples { get { return _postionTuples ?? (_postionTuples = new List<PositionTuple>()); } }

        /// <inheritdoc />
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <inheritdoc />
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        protected override bool CheckExecuteParameter()
        {
            // An empty list fails first; after that only one entry needs to be a device, network
            // or transmission medium, and entries of any other type are skipped during execution.
            if (!PositionTuples.Any())
            {
                throw new CommandException("parameters not set as command property");
            }

            if (!(from tuple in PositionTuples
                  select tuple.NetworkComponent).Any(IsNetworkingComponent))
            {
                throw new CommandException("transaction has no context");
            }
            return true;
        }

        /// <inheritdoc />
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // Iterates over a copy of the property list.
            var positionTuples = PositionTuples.ToList();

            foreach (var positionTuple in positionTuples)
            {
                bool changed = false;
                // Types are tested in the order device, network, transmission medium; a component
                // matching none of them is left untouched and its write time is not updated.
                var device = positionTuple.NetworkComponent as Device;
                if (device != null)
                {
                    NetworkPlacement netDevice = positionTuple.DeviceNetworkProperties;

                    if (!netDevice.X.Equals(positionTuple.X) || !netDevice.Y.Equals(positionTuple.Y) || !netDevice.Z.Equals(positionTuple.ZIndex))
                    {
                        changed = true;

                        if (positionTuple.X.HasValue)
                        {
                            netDevice.X = positionTuple.X.Value;
                        }
                        if (positionTuple.Y.HasValue)
                        {
                            netDevice.Y = positionTuple.Y.Value;
                        }
                        if (positionTuple.ZIndex.HasValue)
                        {
                            netDevice.Z = positionTuple.ZIndex.Value;
                        }
                    }
                }
                else
                {
                    var network = positionTuple.NetworkComponent as Network;
                    if (network != null)
                    {
                        // Networks compare and take only Y and Z; the tuple's X is ignored for
                        // them.
                        if (!network.NetworkingPositionY.Equals(positionTuple.Y) || !network.NetworkingPositionZ.Equals(positionTuple.ZIndex))
                        {
                            changed = true;
                            if (positionTuple.Y.HasValue)
                            {
                                network.NetworkingPositionY = positionTuple.Y.Value;
                            }
                            if (positionTuple.ZIndex.HasValue)
                            {
                                network.NetworkingPositionZ = positionTuple.ZIndex.Value;
                            }
                        }
                    }
                    else
                    {
                        var transmissionMedium = positionTuple.NetworkComponent as ITransmissionMedium;
                        if (transmissionMedium != null)
                        {
                            // Transmission media compare and take only Y.
                            if (!transmissionMedium.NetworkingPositionY.Equals(positionTuple.Y))
                            {
                                changed = true;
                                if (positionTuple.Y.HasValue)
                                {
                                    transmissionMedium.NetworkingPositionY = positionTuple.Y.Value;
                                }
                            }
                        }
                    }
                }
                // The write time is updated only for components where a difference was found.
                if (changed)
                {
                    BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, positionTuple.NetworkComponent as Identifiable);
                }
            }

            // The fact is the first component that is a string-keyed identifiable and also a
            // device, network or transmission medium; it is null if none qualifies.
            var fact = (from item in positionTuples.Select(tuple => tuple.NetworkComponent).OfType<IIdentifiable<string>>()
                        where item is Device || item is Network || item is ITransmissionMedium
                        select item).FirstOrDefault();

            // Both the forward and the reverse message are the same message type, built from the
            // same fact.
            var context =
                new TransactionContext(PositionChanged,
                                new NetworkdingPositionChangedMessage(this, fact),
                                new NetworkdingPositionChangedMessage(this, fact));

            return new CommandResult
            {
                TransactionContext = context,
                DisableRuleEngine = true
            };
        }

        private static bool IsNetworkingComponent(object component)
        {
            // Checks the same three types that ExecuteInternal dispatches on.
            return (component is Device) || (component is Network) || (component is ITransmissionMedium);
        }
    }
}
