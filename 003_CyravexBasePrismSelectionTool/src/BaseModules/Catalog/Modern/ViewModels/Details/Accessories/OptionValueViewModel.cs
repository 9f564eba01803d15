/*
 * One selectable value under an accessory option; it keeps the parent option's type so that its
 * display name can depend on it.
 */
using Cyravex.Base.Services;
using Cyravex.Business.Model;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using Cyravex.Base.ValueObjects.ModuleAccessories;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Accessories
{
    class OptionValueViewModel : AccessoryItemViewModel
    {
        #region Members

        private readonly string _parentOptionType;

        #endregion Members

        #region Constructor

        public OptionValueViewModel(IBusinessObject optionValue, AccessoryTypeItem accessoryTypeItem, string parentOptionType)
            : base(optionValue, accessoryTypeItem)
        {
            _parentOptionType = parentOptionType;
        }

        #endregion Constructor

        #region Properties

        public override string Name
        {
            get
            {
                // Values of an "Article" option take their name from the article text of the
                // accessory type item; all other values use the localized name from the accessory
                // type service.
                if (_parentOptionType == "Article")
                {
                    return AccessoryTypeItem.GetArticleText(AccessoryItem);
                }

                return AccessoryTypeService.GetLocaleText(AccessoryItem, TextTypes.Name);
            }
        }

        #endregion Properties
    }
}
