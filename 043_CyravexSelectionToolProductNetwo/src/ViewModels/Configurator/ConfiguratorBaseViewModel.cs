using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    /// <summary>
    /// Base of every element drawn in the network configurator: position, size, selection and
    /// visibility of one network component. It follows the core's selection until disposed.
    /// </summary>
    public abstract class ConfiguratorBaseViewModel : ViewModelBase
    {
        #region fields

        private double _height;
        private bool _isSelected;
        private double _width;
        private double _x;
        private double _y;

        #endregion fields

        #region constructors

        protected ConfiguratorBaseViewModel()
        {
            ConfiguratorCore = ConfiguratorCore.GetInstance();
            ConfiguratorCore.SelectedObjectsChanged += OnSelectedObjectsChanged;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Interfaces may be drawn above their device's frame, so their Y may be negative.
        /// </summary>
        public bool AllowNegativeY { get; set; }

        protected ConfiguratorCore ConfiguratorCore { get; private set; }

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged(() => Height);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// While true, a changed X or Y is reported to the layout helper, so dependent elements
        /// (connections, networks) follow the move.
        /// </summary>
        public bool NotifyPositionChanged { get; set; }

        /// <summary>
        /// While true, a changed visibility is reported to the layout helper.
        /// </summary>
        public bool NotifyVisibilityChanged { get; set; }

        public abstract bool Visibility { get; protected internal set; }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        public double X
        {
            get { return _x; }
            set
            {
                if (_x == value)
                {
                    return;
                }

                _x = value;
                RaisePropertyChanged(() => X);
                OnPositionChanged();
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                if (_y == value)
                {
                    return;
                }

                // A negative Y is moved to the top border, e.g. -12 becomes 0, unless the element
                // may be drawn above it.
                _y = value < 0 && !AllowNegativeY ? 0 : value;
                RaisePropertyChanged(() => Y);
                OnPositionChanged();
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Stops following the selection and drops the commands.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            UnregistCommands();
            if (ConfiguratorCore != null)
            {
                ConfiguratorCore.SelectedObjectsChanged -= OnSelectedObjectsChanged;
            }
        }

        /// <summary>
        /// The business object this element shows (device, network, interface, ...).
        /// </summary>
        public abstract object GetNetworkComponent();

        public abstract void OnSelectedObjectsChanged(IEnumerable<object> selectedObjects);

        private void OnPositionChanged()
        {
            if (!NotifyPositionChanged)
            {
                return;
            }

            ConfiguratorLayoutHelper.PositionChanged?.Invoke(GetNetworkComponent());
        }

        /// <summary>
        /// Raises the position and size again, e.g. after the graphic around the element was
        /// rebuilt.
        /// </summary>
        public void RaisePositionChange()
        {
            RaisePropertyChanged(() => X);
            RaisePropertyChanged(() => Y);
            RaisePropertyChanged(() => Width);
            RaisePropertyChanged(() => Height);
        }

        public override void Refresh()
        {
            RefreshNetworkingProperties();
        }

        /// <summary>
        /// Reads position and visibility again from the business object.
        /// </summary>
        public abstract void RefreshNetworkingProperties();

        public abstract void RegistCommands();

        public abstract void UnregistCommands();

        #endregion methods
    }
}
