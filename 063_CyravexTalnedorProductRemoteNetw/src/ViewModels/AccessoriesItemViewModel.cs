/*
 * A list-element view model that adds three option properties to ListElementViewModel, each tagged
 * with a user-selection attribute naming a key. The constructor only forwards the configurator
 * core and the list element model to the base class. The properties have public setters and no
 * initializer, so each stays null until something outside this class assigns it.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    public class AccessoriesItemViewModel : ListElementViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AccessoriesItemViewModel" /> class.
        /// </summary>
        /// <param name="core"></param>
        /// <param name="listElementModel"></param>
        public AccessoriesItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel)
            : base(core, listElementModel)
        {
        }

        #region Attributes

        /// <summary>
        /// The attribute names the key "AccessoryMlfb" and the NameAndVisibleValuesList display
        /// type, with false as its third argument; AccessoryItemViewModel uses the same arguments.
        /// </summary>
        [UserSelectionTextOption("AccessoryMlfb", OptionStringDisplayTypes.NameAndVisibleValuesList, false)]
        public TextOptionViewModel AccessoryMlfbOption { get; set; }

        /// <summary>
        /// The Enabled and Ordered options both pair a bool-option attribute with a
        /// YesNoOptionViewModel.
        /// </summary>
        [UserSelectionBoolOption("Enabled")]
        public YesNoOptionViewModel EnabledOption { get; set; }

        [UserSelectionBoolOption("Ordered")]
        public YesNoOptionViewModel OrderedOption { get; set; }

        #endregion
    }
}
