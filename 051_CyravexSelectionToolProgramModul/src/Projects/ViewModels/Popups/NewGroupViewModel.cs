/*
 * Backs the popup that asks for a new group's name. The name is prefilled with the localized
 * default group text, and Create is allowed only while the name is not empty.
 */
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Popups
{
	internal class NewGroupViewModel : BasePopupViewModel
	{
		#region Fields

		private string _groupName;

		private ITextProvider<string> _textProvider;

		#endregion Fields

		#region Constructors

		public NewGroupViewModel()
		{
			DefineServices();
			// This is the same text GhostItemViewModel compares against, so keeping the default
			// makes it pass a null name.
			_groupName = _textProvider.GetText("PortView.Group.Group");
		}

		#endregion Constructors

		#region Public Properties

		public string GroupName
		{
			get { return _groupName; }
			set
			{
				_groupName = value;
				RaisePropertyChanged(() => GroupName);
				RefreshCommands();
			}
		}

		#endregion Public Properties

		#region Methods

		private void DefineServices()
		{
			var serviceLocator = ServiceLocator.Current;
			if (null == serviceLocator)
			{
				return;
			}

			_textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
		}

		protected override bool OnCreateCommandCanExecute()
		{
			return !string.IsNullOrEmpty(_groupName);
		}

		#endregion Methods
	}
}
