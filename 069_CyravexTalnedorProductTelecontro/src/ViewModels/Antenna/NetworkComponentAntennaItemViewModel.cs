using System;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.Antenna
{
    /// <summary>
    /// ViewModel for an antenna entry which is case of <see cref="NetworkComponentViewModel"/>.
    /// </summary>
    public sealed class NetworkComponentAntennaItemViewModel :AntennaItemViewModelBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="core">Core of the configurators.</param>
        /// <param name="listElementModel">Model of the antenna item.</param>
        /// <param name="serviceWrapper">Wrapper around required services.</param>
        public NetworkComponentAntennaItemViewModel( IUserSelectionConfiguratorCore core,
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
                // A direct cast, so a model of another type throws InvalidCastException here.
                var model = (UserSelectionConfiguratorListElement) CompositionModel;
                // The resource text may use only placeholder {0}; any higher index makes
                // String.Format throw a FormatException.
                string textFormat = Core.TextAppComponent.GetText( "TelecontrolConfigurator.NetworkComponents.NetworkComponent.Text" );
                // The shown number is Sorting plus one, so an element with Sorting 0 fills {0} in
                // the resource text with 1, and Sorting 2 with 3.
                return String.Format( textFormat,
                                      model.Sorting + 1 );
            }
        }
    }
}
