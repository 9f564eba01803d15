/*
 * Shows the id, name and kind (wireless LAN or cable) of a transmission medium in a properties
 * panel. Refresh rebinds to another medium only when the ids differ, and RefreshIfSameObject
 * forwards only updates that concern the medium already shown. Reset clears the binding until the
 * next Refresh.
 */
namespace Cyravex.SelectionTool.Product.NetworkConfigurator.ViewModels.AdditionalInformation.Properties
{
    using Cyravex.Base.Prism.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model.Network;
    using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;

    public class TransmissionMediumPropertiesViewModel : InformationBaseViewModel
    {
        #region fields
        private ITransmissionMedium _transmissionMedium;
        #endregion

        #region constructors
        public TransmissionMediumPropertiesViewModel(ConfiguratorCore configuratorCore, ITransmissionMedium transmissionMedium) : base(configuratorCore, string.Empty)
        {
            _transmissionMedium = transmissionMedium;
        }
        #endregion

        #region properties
        public string MediumId => _transmissionMedium.Id;

        public string MediumName
        {
            get
            {
                return _transmissionMedium.Name;
            }
            set
            {
                // The name is written without any check, and the change notification is raised
                // even if the value did not change.
                _transmissionMedium.Name = value;
                RaisePropertyChanged(() => MediumName);
            }
        }

        public TransmissionMediumTypes MediumType
        {
            get
            {
                // WirelessLan maps to Wireless and Cable to Cable. Any other implementation of
                // ITransmissionMedium throws, so reading MediumType fails for it rather than
                // returning a default.
                if (_transmissionMedium is WirelessLan)
                {
                    return TransmissionMediumTypes.Wireless;
                }
                if (_transmissionMedium is Cable)
                {
                    return TransmissionMediumTypes.Cable;
                }

                throw new NetworkConfiguratorException("unknown type of transmission medium.");
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Sets the properties view model to a new transmission medium.
        /// </summary>
        /// <param name="newObject">
        /// The new data object.
        /// </param>
        public override void Refresh(object newObject)
        {
            base.Refresh(newObject);

            // A medium with the same id keeps the existing instance; the notifications below still
            // fire so type and name are re-read.
            if (newObject is ITransmissionMedium && (_transmissionMedium == null || ((ITransmissionMedium)newObject).Id != _transmissionMedium.Id))
            {
                _transmissionMedium = newObject as ITransmissionMedium;
            }

            RaisePropertyChanged(() => MediumType);
            RaisePropertyChanged(() => MediumName);
        }

        /// <summary>
        /// Refreshes the properties, if the underlying data has changed.
        /// </summary>
        /// <param name="newObject">
        /// The new identifiable.
        /// </param>
        public override void RefreshIfSameObject(object newObject)
        {
            var newTransmissionMedium = newObject as ITransmissionMedium;
            // Objects of other types or with another id are ignored. Unlike the device panels,
            // this never calls OnDeleteMe.
            if (null != newTransmissionMedium && MediumId == newTransmissionMedium.Id)
            {
                Refresh(newTransmissionMedium);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _transmissionMedium = null;
        }
        #endregion
    }
}
