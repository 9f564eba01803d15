/*
 * An internal list-element view model with the same shape as AccessoriesItemViewModel but only the
 * AccessoryMlfb text option. Its constructor adds no logic, and the option property stays null
 * until assigned.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    internal class AccessoryItemViewModel : ListElementViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AccessoryItemViewModel" /> class.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="listElementModel"></param>
        public AccessoryItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
        }

        #region Attributes

        /// <summary>
        /// Without the Enabled and Ordered options, this type exposes only the accessory text
        /// option.
        /// </summary>
        [UserSelectionTextOption("AccessoryMlfb", OptionStringDisplayTypes.NameAndVisibleValuesList, false)]
        public TextOptionViewModel AccessoryMlfbOption { get; set; }

        #endregion
    }
}
