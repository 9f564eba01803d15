/*
 * Shows a network interface's 24 V DC interface type and Mlfb, and whether the interface's device
 * is a consumer rather than a power supply. RefreshInternal holds the switching logic: it takes a
 * new interface when none is held or when the Id differs, raises the derived properties, and then
 * looks up the owning device to set IsConsumer. Before refreshing, RefreshIfSameObject clears the
 * held interface, so that an update to the same interface is not skipped by the Id check.
 */
using System.Linq.Expressions;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Core;

    public class Dc24VoltNetworkInterfacePropertiesViewModel : InformationBaseViewModel
    {
        private bool _isConsumer;
        private NetworkInterface _networkInterface;

        public Dc24VoltNetworkInterfacePropertiesViewModel(ConfiguratorCore configuratorCore, NetworkInterface networkInterface) : base(configuratorCore, string.Empty)
        {
            RefreshInternal(networkInterface);
        }

        #region *** Properties ***

        public bool IsConsumer
        {
            get { return _isConsumer; }
            private set
            {
                if (value == _isConsumer)
                    return;
                _isConsumer = value;
                RaisePropertyChanged(() => IsConsumer);
            }
        }

        /// <summary>
        /// Looks up the article through the solution graph on every read; nothing is cached.
        /// </summary>
        public string Mlfb => NetworkHelper.GetArticleForNetworkInterface(ConfiguratorCore.SolutionGraph, _networkInterface).Mlfb;

        public string Dc24VoltType => _networkInterface.GetProperty("Dc24VoltInterfaceType") as string;

        #endregion

        #region *** Refresh ***

        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);

            RefreshInternal(newObject);
        }

        public override void RefreshIfSameObject(object newObject)
        {
            var networkInterface = newObject as NetworkInterface;
            if (null == networkInterface)
                return;
            if (networkInterface.Id != _networkInterface.Id)
                return;

            // With the field cleared, RefreshInternal treats the interface as new and raises its
            // properties again, even though the Id matches.
            _networkInterface = null;
            Refresh(networkInterface);
        }

        /// <summary>
        /// When an interface is already held, a null or non-interface argument and one with the
        /// same Id both leave the state unchanged. When none is held, any argument is stored, null
        /// included.
        /// </summary>
        private void RefreshInternal(object newObject)
        {
            var networkInterface = newObject as NetworkInterface;

            if (null != _networkInterface)
            {
                if (networkInterface == null)
                    return;
                if (networkInterface.Id == _networkInterface.Id)
                    return;
            }

            _networkInterface = networkInterface;
            RaisePropertyChanged(() => Dc24VoltType);
            RaisePropertyChanged(() => Mlfb);

            var device = ConfiguratorCore.SolutionGraph.GetDevice(networkInterface);
            // If no device is found, IsConsumer keeps its previous value.
            if (null == device)
                return;

            IsConsumer = !Dc24VoltNetworkHelper.IsPowerSupply(device);
        }

        #endregion
    }
}
