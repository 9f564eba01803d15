/*
 * View model for one accessory group that exposes the group's localized name and description and a
 * list of option view models built from the group's options. The constructor starts building that
 * list on a worker thread and adds the results on the constructing thread, so the list starts
 * empty and fills in later. Refresh and Dispose pass down to every option view model in the list,
 * and UpdateAccessoriesStructure does so when the given value is one of the group's options.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Prism;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ArticleChooser.ViewModels
{
    public class AccessoryGroupViewModel : ViewModelBase
    {
        #region members

        private ObservableCollection<AccessoryOptionViewModel> _accessoriesOptions;

        private readonly IAccessoryTypeService _accessoryTypeService;

        private readonly IConfigurationWizardService _configurationWizardService;

        private AccessoryTypeItem AccessoryTypeItem { get; set; }

        public string AccessoryGroupDescription
        {
            get { return AccessoryGroup != null 
                ? _accessoryTypeService.GetLocaleText(AccessoryGroup, TextTypes.Description)
                : null; }
        }

        public string AccessoryGroupName
        {
            get { return AccessoryGroup != null 
                ? _accessoryTypeService.GetLocaleText(AccessoryGroup, TextTypes.Name) 
                : null; }
        }

        public ObservableCollection<AccessoryOptionViewModel> AccessoriesOptions
        {
            // Created on first access, so readers get an empty list rather than null while the
            // options are still loading.
            get { return _accessoriesOptions ?? (_accessoriesOptions = new ObservableCollection<AccessoryOptionViewModel>()); }
        }

        public IBusinessObject AccessoryGroup { get; private set; }

        #endregion

        #region Constructor

        public AccessoryGroupViewModel(AccessoryTypeItem accessoryTypeItem, IBusinessObject accessoriesGroup, IAccessoryTypeService accessoryTypeService, IConfigurationWizardService configurationWizardService)
        {
            // The fields are assigned before DefineAccessoryOptionsAsync because the background
            // work reads AccessoryGroup, AccessoryTypeItem and both services.
            this.AccessoryTypeItem = accessoryTypeItem;
            AccessoryGroup = accessoriesGroup;
            _accessoryTypeService = accessoryTypeService;
            _configurationWizardService = configurationWizardService;
            DefineAccessoryOptionsAsync();
        }

        #endregion

        #region overrides

        public override void Dispose()
        {
            base.Dispose();

            AccessoryTypeItem = null;
            AccessoryGroup = null;

            // Each option is disposed before the list is dropped, so its own cleanup runs.
            foreach (var option in AccessoriesOptions)
            {
                option.Dispose();
            }
            _accessoriesOptions = null;
        }

        public override void Refresh()
        {
            base.Refresh();
            foreach (var accOption in AccessoriesOptions)
            {
                accOption.Refresh();
            }
        }

        #endregion

        #region helper methods

        private IEnumerable<AccessoryOptionViewModel> DefineAccessoryOptions()
        {
            List<AccessoryOptionViewModel> result = new List<AccessoryOptionViewModel>();

            // Without a group or a type item there is nothing to ask for options, so an empty list
            // is returned and the continuation adds nothing.
            if (AccessoryGroup == null)
            {
                return result;
            }

            if (AccessoryTypeItem == null)
            {
                return result;
            }

            IEnumerable<IBusinessObject> options = AccessoryTypeItem.GetOptions(AccessoryGroup);
            result.AddRange(options.Select(accessoryOption => new AccessoryOptionViewModel(AccessoryTypeItem, accessoryOption, _accessoryTypeService, _configurationWizardService)));
            return result;
        }

        private void DefineAccessoryOptionsAsync()
        {
            // The scheduler is captured on the calling thread, so the ObservableCollection is
            // changed there and not on the worker thread; FromCurrentSynchronizationContext throws
            // if that thread has no synchronization context.
            TaskScheduler taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            Task.Factory.StartNew(DefineAccessoryOptions)
                .ContinueWith(
                    (taskResult) =>
                    {
                        if (taskResult?.Result == null)
                        {
                            return;
                        }
                        AccessoriesOptions.AddRange(taskResult.Result);
                    },
                    taskScheduler);
        }

        public void UpdateAccessoriesStructure(IBusinessObject accessoryValue)
        {
            if (accessoryValue == null)
            {
                return;
            }

            // The comparison is by reference, since == on the interface type IBusinessObject
            // cannot be overloaded; a value from another group leaves the options untouched.
            AccessoryOptionViewModel item = AccessoriesOptions.FirstOrDefault(e => e.AccessoryOption == accessoryValue);

            if (item == null)
            {
                return;
            }

            // A match refreshes every option in the group, not only the matching one.
            foreach (var option in AccessoriesOptions)
            {
                option.Refresh();
            }
        }

        #endregion
    }
}
