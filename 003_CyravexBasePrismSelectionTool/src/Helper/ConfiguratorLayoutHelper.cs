/*
 * Acts as a static bridge for layout values that this code cannot compute itself. Callers assign
 * the Calculat* delegates, and the getters and the two Find*YPosition methods read them, using 0
 * for any delegate that is not set. The two events let any code ask subscribers to open or refresh
 * an info popup. All state is static, so registrations are shared process-wide until
 * CleanPropierties or a new assignment replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper.PlacementService;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    public static class ConfiguratorLayoutHelper
    {
        public static event Action<BasePopupViewModel> OpenInfoPopup;
        public static event Action RefreshPopup;

        public static Func<object, double> CalculatAbsolutXPosition { get; set; }
        public static Func<object, double> CalculatAbsolutYPosition { get; set; }
        public static Func<object, double> CalculatHeight { get; set; }
        public static Func<object, double> CalculatWidth { get; set; }

        public static Action<object> PositionChanged { get; set; }

        public static Action<object> VisibilityChanged { get; set; }

        /// <summary>
        /// Clears the two position delegates and both change callbacks; CalculatHeight and
        /// CalculatWidth keep whatever was assigned.
        /// </summary>
        public static void CleanPropierties()
        {
            CalculatAbsolutXPosition = null;
            CalculatAbsolutYPosition = null;
            PositionChanged = null;
            VisibilityChanged = null;
        }

        /// <summary>
        /// Raises <see cref="OpenInfoPopup">OpenInfoPopup event.</see>
        /// </summary>
        public static void RaiseOpenInfoPopup(BasePopupViewModel popup)
        {
            // Copying the event into a local first means an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = OpenInfoPopup;
            handler?.Invoke(popup);
        }

        /// <summary>
        /// Raises <see cref="RefreshPopup">RefreshPopup event.</see>
        /// </summary>
        public static void RaiseRefreshPopup()
        {
            var handler = RefreshPopup;
            handler?.Invoke();
        }

        public static double FindNetworkYPosition(ISolutionGraph graph, IEnumerable<NetworkInterface> networkInterfaces)
        {
            // Unset position delegates become functions that return 0 for any element, so the
            // calculation helper always receives callable delegates.
            var getAbsolutXPosition = CalculatAbsolutXPosition ?? (graphElement => 0);
            var getAbsolutYPosition = CalculatAbsolutYPosition ?? (graphElement => 0);

            return NetworkLayoutCalculationHelper.FindNetworkYPosition(graph, networkInterfaces,
                getAbsolutXPosition, getAbsolutYPosition);
        }

        /// <summary>
        /// Finds the y position for a transmission medium, respecting how much
        /// space the transmission medium requires and which interface are
        /// already taken, and which are available.
        /// </summary>
        public static double FindTransmissionMediumYPosition(ISolutionGraph graph, IEnumerable<Port> ports)
        {
            var getAbsolutXPosition = CalculatAbsolutXPosition ?? (graphElement => 0);
            var getAbsolutYPosition = CalculatAbsolutYPosition ?? (graphElement => 0);

            return NetworkLayoutCalculationHelper.FindTransmissionMediumYPosition(graph, ports, getAbsolutXPosition,
                getAbsolutYPosition);
        }

        public static double GetAbsoluteXPosition(object obj)
        {
            return CalculatAbsolutXPosition == null ? 0 : CalculatAbsolutXPosition(obj);
        }

        public static double GetAbsoluteYPosition(object obj)
        {
            return CalculatAbsolutYPosition == null ? 0 : CalculatAbsolutYPosition(obj);
        }

        public static double GetHeight(NetworkInterface networkInterface)
        {
            return CalculatHeight == null ? 0 : CalculatHeight(networkInterface);
        }

        public static double GetHeight(Port port)
        {
            return CalculatHeight == null ? 0 : CalculatHeight(port);
        }

        public static double GetWidth(NetworkInterface networkInterface)
        {
            return CalculatWidth == null ? 0 : CalculatWidth(networkInterface);
        }

        public static double GetXPositionForConnectionSource(ISolutionGraph graph,
                                                             PhysicalConnection physicalConnection)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");
            if (null == physicalConnection)
                throw new ArgumentNullException("physicalConnection");

            var sourcePosition = GetAbsoluteXPosition(physicalConnection.Source);

            List<PhysicalConnection> allConnections = new List<PhysicalConnection>();

            // A network interface contributes the single connection NetworkHelper returns for it,
            // while a connector can contribute several; a source of any other type leaves the list
            // empty and the method returns 0.
            if (physicalConnection.Source is NetworkInterface)
            {
                allConnections.Add(NetworkHelper.GetPhysicalConnection(graph, (NetworkInterface)physicalConnection.Source));
            }
            else if (physicalConnection.Source is IConnector)
            {
                allConnections.AddRange(NetworkHelper.GetPhysicalConnections(graph, (IConnector)physicalConnection.Source));
            }

            // Connections without a transmission medium take no slot in the spacing.
            allConnections = allConnections.Where(conn => conn.TransmissionMedium != null).ToList();

            if (!allConnections.Any())
            {
                // This 0 is an absolute value, not the source position.
                return 0;
            }

            // A fixed width of 16 is split into equal slots, and the connection sits at the centre
            // of its own slot. Example: with 4 connections the offset is 4, so index 2 gives
            // sourcePosition + 2 * 4 + 2 = sourcePosition + 10. If the connection is not among the
            // filtered ones, IndexOf gives -1 and the result is sourcePosition - offset / 2.
            var offset = 16d / allConnections.Count;

            var indexOfConnection = allConnections.IndexOf(physicalConnection);

            return sourcePosition + (indexOfConnection * offset + offset / 2);
        }

    }
}
