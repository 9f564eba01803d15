using System;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.Configurator
{
    /// <summary>
    /// The PROFINET IO system line of one IO device connection drawn on an Ethernet network: it
    /// spans the interfaces of the IO controller and the IO device, relative to the network.
    /// </summary>
    public class ProfinetIoSystemViewModel : ViewModelBase
    {
        private readonly Connection _connection;
        private readonly NetworkViewModel _networkViewModel;
        private double _width;
        private double _x;

        public ProfinetIoSystemViewModel(NetworkViewModel networkViewModel, Connection connection)
        {
            _networkViewModel = networkViewModel;
            _connection = connection;
            Refresh();
        }

        public Connection Connection => _connection;

        public double Width
        {
            get { return _width; }
            private set
            {
                _width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        /// <summary>
        /// Left end of the line relative to the network, e.g. interfaces at 120 and 300 on a
        /// network starting at 100 give X 20 and Width 180.
        /// </summary>
        public double X
        {
            get { return _x; }
            private set
            {
                _x = value;
                RaisePropertyChanged(() => X);
            }
        }

        public override void Refresh()
        {
            var sourceX = ConfiguratorLayoutHelper.GetAbsoluteXPosition(_connection.Source as NetworkInterface);
            var targetX = ConfiguratorLayoutHelper.GetAbsoluteXPosition(_connection.Target as NetworkInterface);

            X = Math.Min(sourceX, targetX) - _networkViewModel.X;
            Width = Math.Abs(targetX - sourceX);
        }
    }
}
