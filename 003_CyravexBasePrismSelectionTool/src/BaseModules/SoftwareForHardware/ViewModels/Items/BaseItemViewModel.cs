/*
 * Wraps a software item for binding and routes selection changes through the shared core's
 * selectors instead of writing the flag directly. The item's change events feed back into
 * property-changed notifications, so the view reflects every flag the selectors change, including
 * on other items.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core.ValueObjects;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels.Items
{
    public abstract class BaseItemViewModel : ViewModelBase
    {
        private readonly SoftwareSelectorCore _core;
        /// <summary>
        /// Exposed to subclasses so that they can build display text from the same item.
        /// </summary>
        protected readonly BaseItem BaseItem;

        protected BaseItemViewModel(SoftwareSelectorCore core, BaseItem baseItem)
        {
            _core = core;
            BaseItem = baseItem;
            // These subscriptions are what refresh the IsSelected and IsEnabled bindings after a
            // selector changes flags.
            RegistEvents();
        }

        public string DeviceTypeId => BaseItem.DeviceType;

        public bool IsEnabled => BaseItem.IsEnabled;

        public bool IsSelected
        {
            get { return BaseItem.IsSelected; }
            // The setter does not assign the flag. The matching selector sets it and applies the
            // group rules, and the bound value updates when the item raises IsSelectedChanged. An
            // item that is neither new nor existing software ignores the set.
            set
            {
                var newSoftware = BaseItem as NewSoftware;
                if (newSoftware != null)
                {
                    _core.NewSoftwareSelector.Select(newSoftware, value);
                }

                var existingSoftware = BaseItem as ExistingSoftware;
                if (existingSoftware != null)
                {
                    _core.ExistingSoftwareSelector.Select(existingSoftware, value);
                }
            }
        }

        public string Message => BaseItem.Message;

        public string Name => BaseItem.Name;

        private void OnBaseItemIsEnabledChanged()
        {
            RaisePropertyChanged(() => IsEnabled);
        }

        private void OnBaseItemIsSelectedChanged()
        {
            RaisePropertyChanged(() => IsSelected);
        }

        private void RegistEvents()
        {
            BaseItem.IsSelectedChanged += OnBaseItemIsSelectedChanged;
            BaseItem.IsEnabledChanged += OnBaseItemIsEnabledChanged;
        }
    }
}
