/*
 * Keeps the ordered list of IoLink item view models for one port, where the first item stands for
 * the port directly connected to the device. When a child reports a change, the article chosen in
 * the first item decides how many extra items follow it: the slot count from IoLinkBusinessHelper
 * minus one. Child Choose, ItemChanged and ItemRemoved events are relayed as ItemSelected,
 * ItemChanged and ItemRemoved. AddIoLinkItemDevices creates the collection, so it must run before
 * SetAvailableAddressSpace or any child event, because those read IoLinkDevices directly. Dispose
 * unsubscribes from and disposes every item still in the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoLink;
using Cyravex.Collections;
using Cyravex.Logging;
using Cyravex.Units;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IoLinkConfigurator.ViewModels
{
    public class IoLinkListViewModel : ViewModelBase
    {
        #region Events

        public event Action ItemChanged;
        public event Action ItemRemoved;
        public event Action<IoLinkItemViewModel> ItemSelected;

        #endregion

        #region Properties

        public string FirstItemMlfb
        {
            get
            {
                // Returns an empty string when the list is null or empty. When the first item has
                // no article chosen, it returns that item's ChosenItem, which may be null.
                var firstItem = this.IoLinkDevices?.FirstOrDefault();

                return firstItem != null ? firstItem.ChosenItem : string.Empty;
            }
        }

        /// <summary>
        /// True while the flag is set or the list already holds more than one item. It reads Count,
        /// so the list must exist.
        /// </summary>
        public bool HasAdditionalPorts => _hasAdditionalPorts || IoLinkDevices.Count > 1;

        public ObservableCollection<IoLinkItemViewModel> IoLinkDevices
        {
            get { return _ioLinkDevices; }
            set
            {
                if (Equals(value, _ioLinkDevices))
                {
                    return;
                }

                _ioLinkDevices = value;

                RaisePropertyChanged(() => IoLinkDevices);
            }
        }

        #endregion

        #region Fields

        private bool _hasAdditionalPorts;
        private ObservableCollection<IoLinkItemViewModel> _ioLinkDevices;

        private readonly ILogger _logger;
        private readonly IProductService _productService;

        #endregion

        #region Constructor

        public IoLinkListViewModel(ILogger logger, IProductService productService)
        {
            _logger = logger;
            _productService = productService;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adds additional items to the end of the list. The second parameter holds information about them.
        /// </summary>
        private void AddAdditionalItems(int additionalPortCount, IoLinkPortInfos ports)
        {
            // Numbering starts at 2 because the first item holds port 1. For example, a count of 3
            // creates items with 2, 3 and 4 as the third port argument, and all of them share the
            // first item's DeviceInRackPort and IoLinkListPort.
            for (int i = 1; i <= additionalPortCount; i++)
            {
                var portInfos = new IoLinkPortInfos(ports.DeviceInRackPort, ports.IoLinkListPort, i + 1);
                var item = new IoLinkItemViewModel(_logger, _productService, portInfos);

                item.Choose += OnItemChoose;
                item.ItemChanged += OnItemChanged;
                item.ItemRemoved += OnItemRemoved;

                IoLinkDevices.Add(item);
            }
        }

        /// <summary>
        /// Adds an IoLink device to the end of the list.
        /// </summary>
        /// <param name="ports"></param>
        /// <param name="module">Only if an IoLink device is attached to the device already.</param>
        public void AddIoLinkItemDevices(IoLinkPortInfos ports, Module module = null)
        {
            // With a module, ChosenItem is set in the initializer before the handlers below are
            // attached. Its ItemChanged therefore reaches no one, and UpdateAdditionalPorts does
            // not run for this initial assignment.
            var item = module != null
                ? new IoLinkItemViewModel(_logger, _productService, ports) { ChosenItem = module.Mlfb, ChosenModule = module }
                : new IoLinkItemViewModel(_logger, _productService, ports);

            item.Choose += OnItemChoose;
            item.ItemChanged += OnItemChanged;
            item.ItemRemoved += OnItemRemoved;

            // The first call creates the collection through the setter, which raises the property
            // change. Later calls append to it.
            if (IoLinkDevices == null)
            {
                IoLinkDevices = new ObservableCollection<IoLinkItemViewModel> { item };
            }
            else
            {
                IoLinkDevices.Add(item);
            }
        }

        /// <summary>
        /// Dispose method.
        /// We need to unregist the Event Handlers of all items here, as it is a list of child viewModels that are created and added to the list here!
        /// </summary>
        public override void Dispose()
        {
            // Unregistering items
            IoLinkDevices.ForEach(item => { item.Choose -= OnItemChoose; });
            // Detaches all three handlers before disposing the items, so a disposing item cannot
            // call back into this list.
            IoLinkDevices.ForEach(item => { item.ItemChanged -= OnItemChanged; });
            IoLinkDevices.ForEach(item => { item.ItemRemoved -= OnItemRemoved; });

            IoLinkDevices.ForEach(item => { item.Dispose();});

            // After this point any member that reads IoLinkDevices without a null check would
            // throw.
            IoLinkDevices = null;

            base.Dispose();
        }

        private void OnItemChanged()
        {
            // Rebuilds the extra items first, so listeners of ItemChanged see the updated list.
            this.UpdateAdditionalPorts();

            ItemChanged?.Invoke();
        }

        private void OnItemChoose(IoLinkItemViewModel selectedItem)
        {
            OnItemSelected(selectedItem);
        }

        protected virtual void OnItemRemoved()
        {
            ItemRemoved?.Invoke();
        }

        private void OnItemSelected(IoLinkItemViewModel selectedItem)
        {
            ItemSelected?.Invoke(selectedItem);
        }

        /// <summary>
        /// Removes all ports that are not directly connected to the device.
        /// </summary>
        private void RemoveAdditionalItems()
        {
            // Enumerates a snapshot taken with ToList, because removing from the collection while
            // enumerating it would throw. Skip(1) keeps the first item.
            foreach (var item in this.IoLinkDevices.ToList().Skip(1))
            {
                IoLinkDevices.Remove(item);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Applies the value to the items present now. Items added later by AddAdditionalItems
        /// start at the item's initial zero bits until this is called again.
        /// </summary>
        public void SetAvailableAddressSpace(ValueWithUnit value)
        {
            foreach (var currentIoLinkDevice in IoLinkDevices)
            {
                currentIoLinkDevice.SetAvailableAddressSpace(value);
            }
        }

        /// <summary>
        /// Updates the additional ports behind the first port which has an IoLink device connected!
        /// </summary>
        private void UpdateAdditionalPorts()
        {
            var firstItem = this.IoLinkDevices.FirstOrDefault();

            // An empty first item, or an empty list, leaves no room for extra ports, so the extras
            // are dropped.
            if (string.IsNullOrEmpty(firstItem?.ChosenItem))
            {
                if (IoLinkDevices.Count > 1)
                {
                    this.RemoveAdditionalItems();
                }

                _hasAdditionalPorts = false;

                return;
            }

            // Subtracts one for the slot taken by the first item. For example, a possible slot
            // count of 4 gives 3. A list that already holds 4 items is kept as it is; otherwise
            // the extras are rebuilt as 3 new items. A possible slot count of 1 gives 0, and the
            // extras are removed.
            var slotCount = IoLinkBusinessHelper.GetPossibleSlotCount(firstItem.ChosenItem, _productService) - 1;

            if (slotCount == 0)
            {
                if (IoLinkDevices.Count > 1)
                {
                    this.RemoveAdditionalItems();
                }

                _hasAdditionalPorts = false;
            }
            else
            {
                // If extra items already exist in the count the article needs, they are kept as
                // they are; otherwise they are rebuilt.
                if (IoLinkDevices.Count - 1 == slotCount)
                {
                    _hasAdditionalPorts = true;

                    return;
                }

                if (IoLinkDevices.Count > 1)
                {
                    this.RemoveAdditionalItems();
                }

                // Builds the new extras from the first item's port infos, so they inherit its rack
                // and list ports.
                this.AddAdditionalItems(slotCount, firstItem.PortInfos);

                _hasAdditionalPorts = true;
            }
        }

        #endregion
    }
}
