using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Specific.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Dialogs
{
    /// <summary>
    /// One side of a cable connection in the connection chooser: the port and the plug the cable
    /// ends in. A plug already on the port that has a free cable entry can take the cable;
    /// otherwise a new plug that suits the port and the chosen cable is selected.
    /// </summary>
    public class PortManagerViewModel : ViewModelBase
    {
        #region fields

        private ConfiguratorCore _configuratorCore;
        private IEnumerable<Plug> _possiblePlugs = new List<Plug>();
        private Plug _selectedPlug;
        private bool _useExistingPlug;

        #endregion

        #region constructors

        /// <summary>
        /// Side of a new connection at the given port.
        /// </summary>
        public PortManagerViewModel(ConfiguratorCore configuratorCore, Port port, string connectionSideTextId)
        {
            if (configuratorCore == null)
            {
                throw new ArgumentNullException(nameof(configuratorCore));
            }
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            _configuratorCore = configuratorCore;
            ConnectionSideTextId = connectionSideTextId;
            CurrentPort = port;
            ExistingConnector = port.Connector;

            // A plug on the port whose cable entry is still free (its connection has no medium)
            // takes the new cable.
            if (null != ExistingConnector)
            {
                CurrentPhysicalConnection = _configuratorCore.SolutionGraph.GetPhysicalConnections(ExistingConnector)
                    .FirstOrDefault(connection => null == connection.TransmissionMedium);
            }
            _useExistingPlug = null != CurrentPhysicalConnection;
        }

        /// <summary>
        /// Side of an existing cable connection, given as the plug and its connection to the cable.
        /// </summary>
        public PortManagerViewModel(ConfiguratorCore configuratorCore, Tuple<IConnector, PhysicalConnection> connector, string connectionSideTextId)
        {
            if (configuratorCore == null)
            {
                throw new ArgumentNullException(nameof(configuratorCore));
            }
            if (connector?.Item1 == null)
            {
                throw new ArgumentNullException(nameof(connector));
            }

            _configuratorCore = configuratorCore;
            ConnectionSideTextId = connectionSideTextId;
            ExistingConnector = connector.Item1;
            CurrentPhysicalConnection = connector.Item2;
            CurrentPort = NetworkHelper.GetPort(_configuratorCore.SolutionGraph, ExistingConnector);

            // A plug that carries further cables cannot be replaced by another one.
            IsBlockedConnector = _configuratorCore.SolutionGraph.GetPhysicalConnections(ExistingConnector)
                .Count(connection => null != connection.TransmissionMedium) > 1;
        }

        #endregion

        #region events

        public event Action<Plug> PlugChanged;

        #endregion

        #region properties

        /// <summary>
        /// Text id naming the side, e.g. "LeftPlugConnectionSide".
        /// </summary>
        public string ConnectionSideTextId { get; }

        public PhysicalConnection CurrentPhysicalConnection { get; }

        public Port CurrentPort { get; }

        public string DeviceName => null == CurrentPort ? null : _configuratorCore?.SolutionGraph.GetParent<Device>(CurrentPort)?.Name;

        public IConnector ExistingConnector { get; }

        public bool IsBlockedConnector { get; }

        public string PortName => CurrentPort?.Name;

        public IEnumerable<Plug> PossiblePlugs
        {
            get { return _possiblePlugs; }
            private set
            {
                _possiblePlugs = value ?? new List<Plug>();
                RaisePropertyChanged(() => PossiblePlugs);
            }
        }

        public Plug SelectedPlug
        {
            get { return _selectedPlug; }
            set
            {
                if (_selectedPlug == value)
                {
                    return;
                }

                _selectedPlug = value;
                RaisePropertyChanged(() => SelectedPlug);
                PlugChanged?.Invoke(_selectedPlug);
            }
        }

        /// <summary>
        /// Only possible where the port's plug has a free cable entry.
        /// </summary>
        public bool UseExistingPlug
        {
            get { return _useExistingPlug; }
            set
            {
                var useExistingPlug = value && null != CurrentPhysicalConnection;
                if (_useExistingPlug == useExistingPlug)
                {
                    return;
                }

                _useExistingPlug = useExistingPlug;
                RaisePropertyChanged(() => UseExistingPlug);
                RaisePropertyChanged(() => UseNewPlug);
                PlugChanged?.Invoke(_selectedPlug);
            }
        }

        public bool UseNewPlug => !UseExistingPlug;

        #endregion

        #region methods

        public override void Dispose()
        {
            base.Dispose();
            PlugChanged = null;
            _selectedPlug = null;
            _possiblePlugs = null;
            _configuratorCore = null;
        }

        /// <summary>
        /// The plug that replaces the existing one, or null when the plug stays as it is (blocked,
        /// nothing chosen, or the same plug type chosen).
        /// </summary>
        public IConnector GetFinalSelectedConnector()
        {
            if (IsBlockedConnector || null == SelectedPlug)
            {
                return null;
            }

            var existingPlug = ExistingConnector as Plug;
            if (null != existingPlug && existingPlug.Mlfb == SelectedPlug.Mlfb)
            {
                return null;
            }

            return SelectedPlug;
        }

        /// <summary>
        /// Offers the plugs that suit the port and the chosen cable and preselects the plug already
        /// on the port, else the first one. A pre-assembled cable brings its plugs, so none is
        /// offered then.
        /// </summary>
        public void SetPredefinedPlug(bool useAssembleCable, Cable cable)
        {
            if (useAssembleCable || null == cable || null == CurrentPort)
            {
                PossiblePlugs = null;
                SelectedPlug = null;
                return;
            }

            var article = _configuratorCore.SolutionGraph.GetParent<Article>(CurrentPort.Source);
            var plugs = PortManagerHelper.GetPossiblePlugs(_configuratorCore.ProductService, _configuratorCore.SolutionGraph, _configuratorCore.GroupService,
                article, cable.Mlfb, CurrentPort.PlugTypeGroup, null != ExistingConnector).ToList();
            PossiblePlugs = plugs;

            var existingPlug = ExistingConnector as Plug;
            SelectedPlug = plugs.FirstOrDefault(plug => null != existingPlug && plug.Mlfb == existingPlug.Mlfb) ?? plugs.FirstOrDefault();
        }

        #endregion
    }
}
