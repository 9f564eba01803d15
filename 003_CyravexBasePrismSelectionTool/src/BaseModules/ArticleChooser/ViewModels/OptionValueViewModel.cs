/*
 * Wraps one selectable accessory option value. At construction it captures a display text taken
 * either from the article or from the localized name. Visibility is asked of the shared
 * AccessoryTypeItem on every read.
 */
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels {
    public class OptionValueViewModel : ViewModelBase {
        public OptionValueViewModel(AccessoryTypeItem accessoryTypeItem, IBusinessObject optionValue, string optionType, IAccessoryTypeService accessoryTypeService) {
            _accessoryTypeItem = accessoryTypeItem;
            OptionValue = optionValue;

            // The check is an exact, case-sensitive match. Only one of ArticleText and
            // ListOptionValueText is set, and the other stays null.
            if (optionType == "Article")
                ArticleText = accessoryTypeItem.GetArticleText(optionValue);
            else
                ListOptionValueText = accessoryTypeService.GetLocaleText(optionValue, TextTypes.Name);
        }


        public string ArticleText { get; private set; }

        public string ListOptionValueText { get; private set; }

        internal IBusinessObject OptionValue { get; private set; }

        /// <summary>
        /// Not cached, so it reflects the item's current state when bindings re-read it.
        /// </summary>
        public bool Visible {
            get { return _accessoryTypeItem.IsVisible(OptionValue); }
        }

        private readonly AccessoryTypeItem _accessoryTypeItem;
    }
}
