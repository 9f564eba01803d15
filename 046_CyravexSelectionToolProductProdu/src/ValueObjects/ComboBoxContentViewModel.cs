/*
 * Holds a string-to-string dictionary of combo box entries and the entry currently picked from it,
 * raising a property-change notification whenever either is replaced so a bound view refreshes;
 * the info popup view model passed in is kept in a read-only field.
 */
using System.Collections.Generic;

using Cyravex.SelectionTool.Product.ProductSearch.ViewModels.Popup;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.ProductSearch.ValueObjects
{
    internal class ComboBoxContentViewModel : ViewModelBase
    {
        private readonly InfoPopupViewModel _infoPopupViewModel;

        private Dictionary<string, string> _comboBoxItems;

        /// <summary>
        /// Until a selection is set this is the default pair, with a null key and a null value.
        /// </summary>
        private KeyValuePair<string, string> _selectedComboBoxItem;

        public ComboBoxContentViewModel(
            Dictionary<string, string> comboBoxItems,
            InfoPopupViewModel infoPopupViewModel)
        {
            _infoPopupViewModel = infoPopupViewModel;
            ComboBoxItems = comboBoxItems;
        }

        public Dictionary<string, string> ComboBoxItems
        {
            get { return _comboBoxItems; }
            set
            {
                _comboBoxItems = value;
                RaisePropertyChanged(() => ComboBoxItems);
            }
        }

        public KeyValuePair<string, string> SelectedComboBoxItem
        {
            get { return _selectedComboBoxItem; }
            set
            {
                _selectedComboBoxItem = value;
                RaisePropertyChanged(() => SelectedComboBoxItem);
            }
        }
    }
}
