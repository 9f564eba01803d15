/*
 * List element view model for one accessory, exposing the accessory's order number as a text
 * option bound to the model by name.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels.BaseViewModels;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    /// <summary>
    /// One accessory of an antenna; it shows the accessory's order number.
    /// </summary>
    public class AccessoryItemViewModel : TelecontrolListElementViewModelBase
    {
        public AccessoryItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
        }

        /// <summary>
        /// The attribute names the model text option this property stands for, so the name must
        /// match that option in the model.
        /// </summary>
        [UserSelectionTextOption("AccessoryMlfb")]
        public TextOptionViewModel AccessoryMlfbOption { get; set; }
    }
}
