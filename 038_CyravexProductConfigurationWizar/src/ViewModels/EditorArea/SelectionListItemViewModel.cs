/*
 * Represents one chosen selection option in the selection list. Its display label is built once in
 * the constructor from the group and category text ids. Its delete command hands the option back
 * through the DeleteSelectionGroup delegate. Reset, which Dispose calls, clears the command,
 * option and texts, so the item is unusable afterwards.
 */
using System;
using System.Windows.Input;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea
{
    public class SelectionListItemViewModel : ViewModelBase
    {
        /// <summary>
        /// Both text ids are resolved under these fixed program and family names, whatever family
        /// the model currently holds.
        /// </summary>
        private const string IpcFamily = "Ipc";

        private const string ConfigurationWizard = "ConfigurationWizard";

        private bool _isSelected;

        /// <summary>
        /// Delegates the delete selection group.
        /// </summary>
        public Action<SelectionOption> DeleteSelectionGroup;

        public SelectionListItemViewModel(string groupTextId, string categoryTextId, SelectionOption option)
        {
            GroupTextId = groupTextId;
            CategoryTextId = categoryTextId;
            Option = option;
            // Must follow the two id assignments, since the label is built from them.
            AssembleGroupCategoryName();

            DeleteButtonClickCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnDeleteButtonClickCommandExecute, OnDeleteButtonClickCommandCanExecute);
        }

        public string CategoryTextId { get; private set; }

        public ICommand DeleteButtonClickCommand { get; private set; }

        public string GroupCategoryName { get; private set; }

        public string GroupTextId { get; private set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public SelectionOption Option { get; private set; }

        private void AssembleGroupCategoryName()
        {
            // Each id is normalized with an empty third part and false, then translated. If the
            // group text is "Memory" and the category text is "Storage", the label is "Memory >
            // Storage".
            var groupTextName = TextIdHelper.NormalizedTextsProgramId(ConfigurationWizard, IpcFamily, string.Empty, GroupTextId, false);
            var groupTextTranslate = ServiceHelper.TextProvider.GetText(groupTextName);

            var categoryTextName = TextIdHelper.NormalizedTextsProgramId(ConfigurationWizard, IpcFamily, string.Empty, CategoryTextId, false);
            var categoryTextTranslate = ServiceHelper.TextProvider.GetText(categoryTextName);

            GroupCategoryName = groupTextTranslate + " > " + categoryTextTranslate;
        }

        #region Dispose/Reset

        public override void Dispose()
        {
            Reset();
        }

        private bool OnDeleteButtonClickCommandCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Does nothing when no handler is attached; SelectionListViewModel attaches its relay
        /// after building its list.
        /// </summary>
        private void OnDeleteButtonClickCommandExecute()
        {
            if (DeleteSelectionGroup != null)
                DeleteSelectionGroup(Option);
        }

        /// <summary>
        /// DeleteSelectionGroup and IsSelected are left as they are, and no PropertyChanged is
        /// raised for the cleared properties.
        /// </summary>
        public override void Reset()
        {
            DeleteButtonClickCommand = null;
            Option = null;
            CategoryTextId = null;
            GroupTextId = null;
            GroupCategoryName = null;
        }

        #endregion Dispose/Reset
    }
}
