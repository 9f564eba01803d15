/*
 * Base view model for accessory groups, options and option values, wrapping a business object and
 * its AccessoryTypeItem. Names, descriptions and the Active and Visible flags are read from the
 * business object on every get, so Refresh only raises change notifications to make bindings read
 * them again. Services are resolved in a virtual DefineServices called by the constructor, so
 * derived overrides resolve their services before their own constructor bodies run.
 */
using System.Linq.Expressions;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.Model;
using Cyravex.Business.Model.Helper;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using System.Diagnostics;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Details.Accessories
{
    [DebuggerDisplay("Name={Name}, IsActiv={IsActiv}, IsVisible={IsVisible}")]
    class AccessoryItemViewModel : ViewModelBase
    {
        #region Constructor

        protected AccessoryItemViewModel(IBusinessObject accessoryItem, AccessoryTypeItem accessoryTypeItem)
        {
            AccessoryItem = accessoryItem;
            AccessoryTypeItem = accessoryTypeItem;

            DefineServices();
        }

        #endregion Constructor

        #region Properties

        public virtual string Description
        {
            get { return AccessoryTypeService.GetLocaleText(AccessoryItem, TextTypes.Description); }
        }

        public bool IsActiv
        {
            get { return AccessoryItem.GetPropertyValue<bool>("Active"); }
        }

        public bool IsVisible
        {
            get { return AccessoryItem.GetPropertyValue<bool>("Visible"); }
        }

        public virtual string Name
        {
            get { return AccessoryTypeService.GetLocaleText(AccessoryItem, TextTypes.Name); }
        }

        #endregion Properties

        #region Members

        internal IAccessoryTypeService AccessoryTypeService;
        internal IBusinessObject AccessoryItem;
        internal AccessoryTypeItem AccessoryTypeItem;

        #endregion Members

        #region Methods

        /// <summary>
        /// With no current locator, AccessoryTypeService is left null.
        /// </summary>
        protected virtual void DefineServices()
        {
            var locator = ServiceLocation.ServiceLocator.Current;
            if (locator == null)
            {
                return;
            }

            AccessoryTypeService = locator.GetInstance<IAccessoryTypeService>();
        }

        /// <summary>
        /// Releases the wrapped business object and type item after the base cleanup; the flag and
        /// text getters depend on them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            AccessoryItem = null;
            AccessoryTypeItem = null;
        }

        public override void Refresh()
        {
            base.Refresh();

            RaisePropertyChanged(() => IsActiv);
            RaisePropertyChanged(() => IsVisible);
            RaisePropertyChanged(() => Description);
            RaisePropertyChanged(() => Name);
        }

        #endregion Methods
    }
}
