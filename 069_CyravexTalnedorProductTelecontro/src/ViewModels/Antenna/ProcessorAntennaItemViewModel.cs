using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.Antenna
{
    /// <summary>
    /// ViewModel for an antenna entry which is case of <see cref="ProcessorViewModel"/>.
    /// </summary>
    public sealed class ProcessorAntennaItemViewModel :AntennaItemViewModelBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="core">Core of the configurators.</param>
        /// <param name="listElementModel">Model of the antenna item.</param>
        /// <param name="serviceWrapper">Wrapper around required services.</param>
        public ProcessorAntennaItemViewModel( IUserSelectionConfiguratorCore core,
                                              UserSelectionConfiguratorListElement listElementModel,
                                              ServiceWrapper serviceWrapper )
                : base( core,
                        listElementModel,
                        serviceWrapper )
        {
        }

        /// <summary>
        /// Text of the component.
        /// </summary>
        public override string ComponentText
        {
            get
            {
                // Every processor antenna gets this same fixed label whatever its list position,
                // so unlike the network component label this resource text takes no placeholder.
                // The text is fetched again on each read and not cached here.
                return Core.TextAppComponent.GetText( "TelecontrolConfigurator.System.CommunicationProcessor.Text" );
            }
        }
    }
}
