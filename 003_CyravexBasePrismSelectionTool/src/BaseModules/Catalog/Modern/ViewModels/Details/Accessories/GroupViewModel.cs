/*
 * Accessory group view model that owns a list of option view models; Dispose and Refresh handle
 * the group first, then cascade to every option.
 */
using System.Collections.ObjectModel;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Collections;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Accessories
{
    class GroupViewModel : AccessoryItemViewModel
    {
        #region Members

        private ObservableCollection<OptionViewModel> _options;

        #endregion Members

        #region Constructor

        public GroupViewModel(IBusinessObject group, AccessoryTypeItem accessoryTypeItem)
            : base(group, accessoryTypeItem)
        {}

        #endregion Constructor

        #region Properties

        public ObservableCollection<OptionViewModel> Options
        {
            // Created on first access, so the list is never null for bindings or for the cascades
            // below.
            get { return _options ?? (_options = new ObservableCollection<OptionViewModel>()); }
        }

        #endregion Properties

        #region Methods

        public override void Dispose()
        {
            base.Dispose();

            // Each option is disposed before the list is cleared; _options is non-null here
            // because the Options access just above creates it if needed.
            Options.ForEach(option => option.Dispose());
            _options.Clear();
        }

        public override void Refresh()
        {
            base.Refresh();

            Options.ForEach(option => option.Refresh());
        }

        #endregion Methods
    }
}
