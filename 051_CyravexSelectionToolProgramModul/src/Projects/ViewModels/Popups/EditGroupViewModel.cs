/*
 * Holds editable copies of a group's name, editor and notes for an edit popup. They are read once
 * from the Project at construction.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Popups
{
	internal class EditGroupViewModel : BasePopupViewModel
	{
		#region Fields

		private readonly Project _group;

		private string _groupEditor;

		private string _groupName;

		private string _groupNotice;

		#endregion Fields

		#region Constructors

		public EditGroupViewModel(Project group)
		{
			_group = group;
			DefineProperties();
		}

		#endregion Constructors

		#region Public Properties

		public string GroupEditor
		{
			get { return _groupEditor; }
			set
			{
				_groupEditor = value;
				RaisePropertyChanged(() => GroupEditor);
			}
		}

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

		public string GroupNotice
		{
			get { return _groupNotice; }
			set
			{
				_groupNotice = value;
				RaisePropertyChanged(() => GroupNotice);
			}
		}

		#endregion Public Properties

		#region Methods

		private void DefineProperties()
		{
			// The fields are set directly, so no change notification or command refresh runs
			// during construction. A missing or non-string entry leaves the editor or the notice
			// null.
			_groupName = _group.Name;
			_groupEditor = _group.Properties.GetKeyValue("Editor") as string;
			_groupNotice = _group.Properties.GetKeyValue("ItemNotes") as string;
		}

		protected override bool OnAcceptCommandCanExecute()
		{
			// The GroupName setter calls RefreshCommands, so this check runs again as the name
			// changes. An empty or null name blocks accept.
			return !string.IsNullOrEmpty(_groupName);
		}

		#endregion Methods
	}
}
