/*
 * Base for the configurator's popup view models: the constructor stores the core and registers
 * commands and events, and Dispose undoes both. ClosePopupCommand reports the close by raising
 * PopupClosed with the popup type and the value passed to it.
 */
using System;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
	public abstract class BasePopupViewModel : MdcBaseViewModel
	{
		#region fields

		private readonly PopupTypes _popupType;

		#endregion

		#region properties
		
		public bool CloseAgain { get; set; }

		protected ConfiguratorCore Core;

		#endregion

		#region DelegateCommand

		public DelegateCommand<object> ClosePopupCommand { get; set; }

		#endregion

		#region events

		public event Action<PopupTypes, object> PopupClosed;

		#endregion

		#region constructors and destructors

		protected BasePopupViewModel(ConfiguratorCore core, PopupTypes popupType)
		{
			if (core == null) throw new ArgumentNullException(nameof(core));
			Core = core;
			_popupType = popupType;
			// These virtual calls run the derived overrides before the derived constructor body,
			// so the overrides may use Core but nothing the derived constructor sets.
			RegistCommands();
			RegistEvents();
			CloseAgain = false;
		}

		#endregion

		#region public methods
		public override void Dispose()
		{
			base.Dispose();
			// Unregistering has to come before Core is cleared, because derived UnregistEvents
			// overrides detach their handlers from Core.
			UnregistCommands();
			UnregistEvents();
			Core = null;
			CloseAgain = false;
		}
		#endregion

		#region private methods

		internal virtual bool OnClosePopupCommandCanExecute(object obj)
		{
			return true;
		}

		internal virtual void OnClosePopupCommandExecute(object obj)
		{
			PopupClosed?.Invoke(_popupType, obj);
		}

		#endregion

		#region init and regist methods

		internal override void RegistCommands()
		{
			ClosePopupCommand = new DelegateCommand<object>(OnClosePopupCommandExecute, OnClosePopupCommandCanExecute);
		}

		#endregion

		#region framework

		/// <summary>
		/// The argument is ignored here; overrides read it themselves.
		/// </summary>
		public virtual void Refresh(object additionalInfos)
		{
			Refresh();
		}

		internal override void RefreshCommand()
		{
			ClosePopupCommand?.RaiseCanExecuteChanged();
		}

		internal override void UnregistCommands()
		{
			ClosePopupCommand = null;
		}
		#endregion
	}
}
