/*
 * Drives the selector's single-page navigation. It builds and refreshes the FirstPage view model
 * from the engine core and composition, and tracks whether the first-page button is checked. Each
 * real change of that flag raises a property change and then SelectionChanged. The select command
 * only sets the flag to true, so repeated clicks notify nothing.
 */
using System;
using System.Linq.Expressions;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.ViewModels
{
	public class MainViewModel : ViewModelBase
	{
		#region Public Properties

		public FirstPageViewModel FirstPage { get; }

		public bool IsFirstPageButtonChecked
		{
			get { return _isFirstPageButtonChecked; }
			set
			{
				if (value == _isFirstPageButtonChecked)
				{
					return;
				}

				_isFirstPageButtonChecked = value;
				RaisePropertyChanged(() => IsFirstPageButtonChecked);

				SelectionChanged?.Invoke();
			}
		}

		public DelegateCommand SelectFirstPageCommand { get; set; }

		public event Action SelectionChanged;

		#endregion Public Properties

		#region Public Constructors

		/// <summary>
		/// The flag is first set inside the constructor, before any handler can subscribe, so that
		/// initial change raises SelectionChanged with no listeners.
		/// </summary>
		public MainViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition compositionModel)
		{
			FirstPage = new FirstPageViewModel(core, compositionModel);
			FirstPage.Refresh();

			//Init Buttons
			IsFirstPageButtonChecked = true;

			SelectFirstPageCommand = new DelegateCommand(OnSelectFirstPageCommandExecute);
		}

		#endregion Public Constructors

		#region Private Fields

		private bool _isFirstPageButtonChecked;

		#endregion Private Fields

		#region Private Methods

		private void OnSelectFirstPageCommandExecute()
		{
			IsFirstPageButtonChecked = true;
		}

		#endregion Private Methods
	}
}
