using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Product.ConfigurationWizardAssistent.Core;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Product.ConfigurationWizardAssistent.ViewModels.EditorArea
{
    /// <summary>
    /// View model for one group of the assistant, with its selectable options and lazily built
    /// sub-groups.
    /// </summary>
    public class GroupViewModel: ViewModelBase
    {
        private IBusinessObject _group;
        private bool _optionsSelected;
        private ObservableCollection<SelectionOptionViewModel> _selectionOptionList;

        private ObservableCollection<GroupViewModel> _subGroups;

        public GroupViewModel(IBusinessObject group,
            ConfigurationWizardAssistentModel configurationWizardAssistentModel)
        {
            _group = group;
            ConfigurationWizardAssistentModel = configurationWizardAssistentModel;
        }

        private ConfigurationWizardAssistentModel ConfigurationWizardAssistentModel { get; set; }

        /// <summary>
        /// Property handles the group
        /// </summary>
        /// <value>The group.</value>
        public IBusinessObject Group
        {
            get
            {
                return _group;
            }
            set 
            {
                // A null value is always stored, and re-assigning the same group is skipped
                // without raising a change notification.
                if (value != null && _group == value)
                    return;
                _group = value;
            }
        }

        /// <summary>
        /// Property for Name that calls resolver to get the name of group item
        /// </summary>
        /// <value>The name of view model.</value>
        public string Name
        {
            // Resolved on every read, so the displayed name follows the service's current locale
            // text rather than a cached value.
            get { return ConfigurationWizardAssistentModel.ConfigurationWizardService.GetLocaleText(_group, Cyravex.Base.Services.TextTypes.Text); }
        }

        /// <summary>
        /// Gets or sets whether options are selected.
        /// </summary>
        /// <value>The selection state.</value>
        public bool OptionsSelected
        {
            get { return _optionsSelected; }
            set
            {
                _optionsSelected = value;
                RaisePropertyChanged(() => OptionsSelected);
            }
        }

        public ObservableCollection<SelectionOptionViewModel> SelectionOptionList
        {
            // Created on first read, so bindings never see null even before any options are
            // assigned.
            get { return _selectionOptionList ?? (_selectionOptionList = new ObservableCollection<SelectionOptionViewModel>()); }
            set
            {
                _selectionOptionList = value;
                RaisePropertyChanged(()=> SelectionOptionList);
            }
        }

        /// <summary>
        /// Gets the sub groups of this group.
        /// </summary>
        /// <value>The sub group view model list.</value>
        public ObservableCollection<GroupViewModel> SubGroups
        {
            get { return _subGroups ?? (_subGroups = new ObservableCollection<GroupViewModel>()); }
        }

        public override void Refresh()
        {
            base.Refresh();

            // Sub-groups are built only once; a non-empty list is kept as is, while an empty one
            // is rebuilt on each refresh.
            if (_subGroups != null && _subGroups.Count > 0)
                return; // no changes

            var groupsInFolder = ConfigurationWizardAssistentModel.ConfigurationWizardService.GetGroups(ConfigurationWizardAssistentModel.ProductDefinitionGraph, Group);
            // The field is replaced and a property change is raised, so a view already bound to
            // SubGroups picks up the new collection.
            _subGroups = new ObservableCollection<GroupViewModel>(groupsInFolder.Select(grp => new GroupViewModel(grp, ConfigurationWizardAssistentModel)));
            RaisePropertyChanged(() => SubGroups);
        }

    }
}
