/*
 * Builds an editable two-level tree for one edition: device families with their device types
 * beneath them. Load asks the product service for every family and its types. It seeds each node's
 * IsHidden from the edition's stored entries, then swaps the new tree in, moving IsHiddenChanged
 * handlers from the old nodes to the new ones. HasChanges compares the flattened tree with the
 * edition's flat list. Save clears that list and rewrites it in the same family-then-types order.
 * The constructor calls Load, so the tree is filled as soon as the object exists.
 */
namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
    using System.Collections.Generic;
    using System.Linq;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Business.SelectionTool.Services.Editions;
    using Microsoft.Practices.Prism.Commands;
    using Editions.ValueObject;
    using ServiceLocation;
    using Windows.Prism;

    internal sealed class DeviceTypesViewModel : EditionEditViewModelBase
    {
        public DeviceTypesViewModel(Edition edition) : base(edition)
        {
            ExpandAllCommand = new DelegateCommand(OnExpandAllCommandExecute);
            CollapseAllCommand = new DelegateCommand(OnCollapseAllCommandExecute);

            // Starting with an empty list lets the first Load run its handler-detaching loop
            // without a null check.
            DeviceTypes = new List<Editions.ValueObject.DeviceType>();
            Load();

        }

        public DelegateCommand CollapseAllCommand { get; private set; }

        public IEnumerable<Editions.ValueObject.DeviceType> DeviceTypes
        {
            get { return _deviceTypes; }
            set
            {
                if (Equals(value, _deviceTypes)) return;
                _deviceTypes = value;
                RaisePropertyChanged(() => DeviceTypes);
            }
        }

        public DelegateCommand ExpandAllCommand { get; private set; }

        public bool HasUndefinedDeviceTypes
        {
            get
            {
                // Only nodes that found no stored entry in a named edition have IsHidden null. The
                // view is told to re-read this through RaiseHasUndefinedDeviceTypesChanged
                // whenever any node's IsHidden changes.
                return DeviceTypes.Any(df => df.IsHidden == null || df.SummaryItems.Any(dt => dt.IsHidden == null));
            }
        }

        public bool IsDeviceTypeHiddenDefault
        {
            get
            {
                return _isDeviceTypeHiddenDefault;
            }
            set
            {
                if (value == _isDeviceTypeHiddenDefault)
                    return;

                _isDeviceTypeHiddenDefault = value;
                RaisePropertyChanged(() => IsDeviceTypeHiddenDefault);
            }
        }

        public override string ViewTextId
        {
            get { return DeviceTypesTextId; }
        }

        public override bool HasChanges()
        {
            // The edition stores families and types in one flat list. The count check below is a
            // cheap first test: for example, 2 families with 3 and 4 types must match 2+3+4=9
            // stored entries, or something changed.
            if (Edition.IsDeviceTypeHiddenDefault != IsDeviceTypeHiddenDefault)
                return true;

            if (DeviceTypes.Count() + DeviceTypes.Sum(deviceFamily => deviceFamily.SummaryItems.Count) != Edition.DeviceTypes.Count)
                return true;

            foreach (var deviceFamily in DeviceTypes)
            {
                // Each node is looked up as a name/hidden pair, so a changed hidden state or a
                // renamed node both count as a change.
                if (!Edition.DeviceTypes.Contains(new HideableBusinessObject(deviceFamily.Name, deviceFamily.IsHidden)))
                    return true;
                foreach (var deviceType in deviceFamily.SummaryItems)
                {
                    if (!Edition.DeviceTypes.Contains(new HideableBusinessObject(deviceType.Name, deviceType.IsHidden)))
                        return true;
                }
            }

            return false;
        }

        private bool _isDeviceTypeHiddenDefault;
        private IEnumerable<Editions.ValueObject.DeviceType> _deviceTypes;

        private static bool? IsDeviceTypeHidden(Edition edition, string deviceType)
        {
            // An edition with no name marks every node as shown (false). A named edition with no
            // entry for the node yields null, which HasUndefinedDeviceTypes reports.
            if (string.IsNullOrEmpty(edition.Name))
                return false;

            bool? isHidden = null;
            // If the list holds several entries with the same name, the first one decides.
            var dt = edition.DeviceTypes.FirstOrDefault(hideableDeviceType => hideableDeviceType.Object == deviceType);
            if (dt != null)
                isHidden = dt.IsHidden;

            return isHidden;
        }


        public override void Load()
        {
            // The default flag is copied before the tree is rebuilt, so HasChanges starts from the
            // stored value.
            IsDeviceTypeHiddenDefault = Edition.IsDeviceTypeHiddenDefault;

            List<Editions.ValueObject.DeviceType> devices = new List<Editions.ValueObject.DeviceType>();

            var productService = ServiceLocator.Current.GetInstance<IProductService>();
            foreach (var deviceFamily in productService.GetDeviceFamilies(EditionsFilterMode.IgnoreDeviceTypes))
            {
                // Families and their child types both go through IsDeviceTypeHidden, so a family
                // and a type with the same name share one stored entry's state.
                Editions.ValueObject.DeviceType familyDevice = new Editions.ValueObject.DeviceType(deviceFamily.Name, IsDeviceTypeHidden(Edition, deviceFamily.Name));
                devices.Add(familyDevice);
                foreach (var deviceType in productService.GetDeviceTypes(deviceFamily, EditionsFilterMode.IgnoreDeviceTypes))
                {
                    familyDevice.SummaryItems.Add(new Editions.ValueObject.DeviceType(deviceType.ProductType, IsDeviceTypeHidden(Edition, deviceType.ProductType)));
                }
            }

            // Handlers are detached from the old nodes before the swap. Otherwise replaced nodes
            // would keep raising notifications and stay referenced through the handler.
            foreach (Editions.ValueObject.DeviceType deviceType in DeviceTypes)
            {
                deviceType.IsHiddenChanged -= RaiseHasUndefinedDeviceTypesChanged;
                foreach (Editions.ValueObject.DeviceType childDeviceType in deviceType.SummaryItems)
                {
                    childDeviceType.IsHiddenChanged -= RaiseHasUndefinedDeviceTypesChanged;
                }

            }

            DeviceTypes = devices;

            foreach (Editions.ValueObject.DeviceType deviceType in DeviceTypes)
            {
                deviceType.IsHiddenChanged += RaiseHasUndefinedDeviceTypesChanged;
                foreach (Editions.ValueObject.DeviceType childDeviceType in deviceType.SummaryItems)
                {
                    childDeviceType.IsHiddenChanged += RaiseHasUndefinedDeviceTypesChanged;
                }
            }

            // Raised once explicitly because replacing the whole tree fires no per-node
            // IsHiddenChanged events.
            RaisePropertyChanged(() => HasUndefinedDeviceTypes);
        }

        private void OnCollapseAllCommandExecute()
        {
            // Only top-level family nodes are collapsed; child type nodes keep their own
            // IsExpanded value.
            foreach (var deviceItem in DeviceTypes)
            {
                deviceItem.IsExpanded = false;
            }
        }

        private void OnExpandAllCommandExecute()
        {
            foreach (var deviceItem in DeviceTypes)
            {
                deviceItem.IsExpanded = true;
            }
        }

        private void RaiseHasUndefinedDeviceTypesChanged()
        {
            RaisePropertyChanged(() => HasUndefinedDeviceTypes);
        }

        public override void Save()
        {
            Edition.IsDeviceTypeHiddenDefault = IsDeviceTypeHiddenDefault;
            // The whole list is replaced rather than merged, so entries for names no longer in the
            // tree are dropped.
            Edition.DeviceTypes.Clear();
            foreach (var deviceTypeItem in DeviceTypes)
            {
                Edition.DeviceTypes.Add(new HideableBusinessObject(deviceTypeItem.Name, deviceTypeItem.IsHidden));
                foreach (var deviceSubType in deviceTypeItem.SummaryItems)
                {
                    Edition.DeviceTypes.Add(new HideableBusinessObject(deviceSubType.Name, deviceSubType.IsHidden));
                }
            }
        }
    }
}
