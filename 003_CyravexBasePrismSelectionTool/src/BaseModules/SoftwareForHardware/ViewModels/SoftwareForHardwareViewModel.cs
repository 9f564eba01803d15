/*
 * Runs the popup in which a user picks software for one device. It builds item view models from
 * the core's new and existing lists. It relays the core's can-execute changes to the create
 * command. Running the create command makes the core create the software and then closes the popup
 * with a Yes result. Selection logic stays in the core and its selectors, and this class only
 * shapes the lists for display and forwards commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels.Items;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Base.Windows.Prism;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SoftwareForHardware.ViewModels
{
    public class SoftwareForHardwareViewModel : BasePopupViewModel, ISoftwareForHardwareArea
    {
        private readonly SoftwareSelectorCore _core;
        private readonly ILocaleAppComponent _localeAppComponent;
        private readonly IProductService _productService;
        private readonly ITextAppComponent _textAppComponent;

        private ObservableCollection<ExistingSoftwareViewModel> _existingSoftwareViewModels;
        private ObservableCollection<NewSoftwareViewModel> _newSoftwareViewModels;

        public SoftwareForHardwareViewModel(SoftwareSelectorCore core) : base(String.Empty)
        {
            _core = core;
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            // Subscribes to the core before the lists are built, so can-execute changes are
            // relayed from construction on.
            RegistEventsInternal();
            CreateViewModels();
        }

        public DelegateCommand CreateSoftwareCommand { get; private set; }

        public string CreateSoftwareTextId => _core.CreateSoftwareTextId;

        public string ExistingSoftwareTextId => _core.ExistingSoftwareTextId;

        public ObservableCollection<ExistingSoftwareViewModel> ExistingSoftwareViewModels
        {
            get { return _existingSoftwareViewModels; }
            private set
            {
                _existingSoftwareViewModels = value;
                RaisePropertyChanged(() => ExistingSoftwareViewModels);
            }
        }

        public ObservableCollection<NewSoftwareViewModel> NewSoftwareViewModels
        {
            get { return _newSoftwareViewModels; }
            private set
            {
                _newSoftwareViewModels = value;
                RaisePropertyChanged(() => NewSoftwareViewModels);
            }
        }

        /// <summary>
        /// Reads the collection directly, so it requires CreateViewModels to have run first, which
        /// the constructor ensures.
        /// </summary>
        public bool ShowExistingSoftware => ExistingSoftwareViewModels.Any();

        /// <summary>
        /// Shows the hint only when the core's selector type matches this exact string.
        /// </summary>
        public bool ShowSystemRequirementsHint => _core.SoftwareSelectorType == "AutomationSoftware";

        /// <summary>
        /// Combines the localized title, the device name and the localized device type text in
        /// parentheses.
        /// </summary>
        public string TitleText
        {
            get
            {
                return
                    _textAppComponent.GetText(_core.TitleTextId) + " " + _core.Device.Name + " (" +
                    _productService.GetIdText(_core.Device.DeviceTypeId, _localeAppComponent.CurrentCulture, false) + ")";
            }
        }

        private void CreateViewModels()
        {
            var newSoftwareViewModels = _core.NewSoftwareList.Select(software => new NewSoftwareViewModel(_core, software));
            NewSoftwareViewModels = new ObservableCollection<NewSoftwareViewModel>(newSoftwareViewModels);

            // Removes only the first view model with this type id, and only from the view. The
            // core list still holds the item, so the selectors still apply group rules to it.
            var removedItem = NewSoftwareViewModels.FirstOrDefault(item => item.DeviceTypeId == "FieldPgM5WithStep7V14");
            if (removedItem != null)
            {
                NewSoftwareViewModels.Remove(removedItem);
            }

            var existingSoftwareViewModels =
                _core.ExistingSoftwareList.Select(software => new ExistingSoftwareViewModel(_core, software));
            ExistingSoftwareViewModels = new ObservableCollection<ExistingSoftwareViewModel>(existingSoftwareViewModels);
        }

        /// <summary>
        /// Base disposal runs before Reset.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Reset();
        }

        public bool OnCreateSoftwareCommandCanExecute()
        {
            return _core.OnCreateSoftwareCommandCanExecute();
        }

        /// <summary>
        /// After the core creates the software, the close state is set to Yes before closing, so
        /// PopupClosed listeners get that state. If ClosePopupCommand is null, the whole chain is
        /// skipped and nothing waits. Otherwise the call blocks until the close task finishes.
        /// </summary>
        public void OnCreateSoftwareCommandExecute()
        {
            _core.OnCreateSoftwareCommandExecute();
            PopupCloseState = PopupCloseStates.Yes;
            ClosePopupCommand?.Execute(null)
                .Wait();
        }

        private void RaiseCanExecuteChangedForCreateSoftwareCommand()
        {
            CreateSoftwareCommand.RaiseCanExecuteChanged();
        }

        protected override void RegistCommands()
        {
            base.RegistCommands();
            // Can-execute is delegated to the core and is re-queried when the core raises its
            // change event.
            CreateSoftwareCommand = new DelegateCommand(OnCreateSoftwareCommandExecute, OnCreateSoftwareCommandCanExecute);
        }

        /// <summary>
        /// Left empty. The core subscription is made in the constructor through
        /// RegistEventsInternal instead.
        /// </summary>
        public override void RegistEvents()
        {
        }

        private void RegistEventsInternal()
        {
            _core.CreateSoftwareCommandCanExecuteChanged += RaiseCanExecuteChangedForCreateSoftwareCommand;
        }

        /// <summary>
        /// Explicit interface event that forwards subscribers to the base PopupClosed event.
        /// </summary>
        event Action<PopupCloseStates, object> ISoftwareForHardwareArea.PopupClosed
        {
            add { PopupClosed += value; }
            remove { PopupClosed -= value; }
        }

        /// <summary>
        /// Removes the constructor's core subscription, so the core no longer calls into this view
        /// model.
        /// </summary>
        public override void UnregistEvents()
        {
            _core.CreateSoftwareCommandCanExecuteChanged -= RaiseCanExecuteChangedForCreateSoftwareCommand;
        }
    }
}
