namespace Cyravex.Product.ConfigurationWizard.ViewModels
{
	#region namespaces

	using System.Collections.ObjectModel;
	using System.Linq;

	using Cyravex.Business.Model;
	using Cyravex.Collections;
	using Cyravex.Product.ConfigurationWizard.Core;
	using Cyravex.Windows.Prism;

	using Microsoft.Practices.Prism.Commands;

	#endregion

	/// <summary>
	/// One group of the wizard with its options and child groups; the tree below it is built at
	/// once. The master tells each selected group its neighbours in wizard order.
	/// </summary>
	public class GroupViewModel : ViewModelBase
	{
		#region fields

		private readonly ConfigurationWizardModel _configurationWizardModel;
		private ObservableCollection<GroupViewModel> _groups;
		private bool _isSelected;
		private ObservableCollection<OptionViewModel> _options;

		#endregion

		#region constructor...

		public GroupViewModel(ConfigurationWizardModel configurationWizardModel, IBusinessObject group, GroupViewModel parentGroupViewModel)
		{
			this._configurationWizardModel = configurationWizardModel;
			this.Group = group;
			this.ParentGroupViewModel = parentGroupViewModel;
			this.GoNextGroupAreaCommand = new DelegateCommand(this.OnGoNextGroupAreaCommandExecute,
			                                                  this.OnGoNextGroupAreaCommandCanExecute);

			this.FindChildren();
		}

		#endregion

		#region properties

		/// <summary>
		/// The group before this one in wizard order, as last told by the master.
		/// </summary>
		public GroupViewModel BackSelectableGroup { get; private set; }

		public DelegateCommand GoNextGroupAreaCommand { get; private set; }

		public IBusinessObject Group { get; private set; }

		public ObservableCollection<GroupViewModel> Groups
		{
			get { return this._groups ?? (this._groups = new ObservableCollection<GroupViewModel>()); }
		}

		public bool IsGroupActiv
		{
			get { return ConfigurationWizardHelper.GetActivStatus(this.Group); }
		}

		public bool IsGroupVisible
		{
			get { return ConfigurationWizardHelper.GetVisibleStatus(this.Group); }
		}

		/// <summary>
		/// True when a group above this one is an assistent group.
		/// </summary>
		public bool IsParentAssistentGroup
		{
			get
			{
				return this.ParentGroupViewModel != null
				       && (ConfigurationWizardHelper.PropertyBoolValue(this.ParentGroupViewModel.Group,
				                                                       ConfigurationWizardConstants.GroupProperties.Keys.IsAssistentType)
				           || this.ParentGroupViewModel.IsParentAssistentGroup);
			}
		}

		public bool IsSelected
		{
			get { return this._isSelected; }
			set
			{
				this._isSelected = value;
				this.RaisePropertyChanged(() => this.IsSelected);
			}
		}

		/// <summary>
		/// The next group in wizard order, held back while the group's own options are incomplete
		/// (incomplete child groups do not hold back the way into them).
		/// </summary>
		public GroupViewModel NextSelectableGroup
		{
			get
			{
				return ConfigurationWizardHelper.GetStatus(this.Group) == ConfigurationWizardConstants.GeneralProperties.Keys.StatusIncomplete
					       ? null
					       : this.OriginalNextSelectableGroup;
			}
		}

		public ObservableCollection<OptionViewModel> Options
		{
			get { return this._options ?? (this._options = new ObservableCollection<OptionViewModel>()); }
		}

		/// <summary>
		/// The group after this one in wizard order, as last told by the master.
		/// </summary>
		public GroupViewModel OriginalNextSelectableGroup { get; private set; }

		public GroupViewModel ParentGroupViewModel { get; private set; }

		#endregion

		#region methods...

		public override void Dispose()
		{
			base.Dispose();
			this.DisposeChildren();
		}

		private void DisposeChildren()
		{
			this.Groups.ForEach(group => group.Dispose());
			this.Groups.Clear();
			this.Options.ForEach(option => option.Dispose());
			this.Options.Clear();
		}

		/// <summary>
		/// Builds the child groups and options anew from the graph.
		/// </summary>
		public void FindChildren()
		{
			this.DisposeChildren();

			foreach (IBusinessObject group in this._configurationWizardModel.ConfigurationWizardService.GetGroups(
				this._configurationWizardModel.ProductDefinitionGraph, this.Group).ToList())
			{
				this.Groups.Add(new GroupViewModel(this._configurationWizardModel, group, this));
			}

			foreach (IBusinessObject option in this._configurationWizardModel.ConfigurationWizardService.GetOptions(
				this._configurationWizardModel.ProductDefinitionGraph, this.Group).ToList())
			{
				this.Options.Add(new OptionViewModel(this._configurationWizardModel, option));
			}
		}

		/// <summary>
		/// The group's own status, or "incomplete" when a visible, active child group is.
		/// </summary>
		public string GetState()
		{
			string status = ConfigurationWizardHelper.GetStatus(this.Group);
			if (status != ConfigurationWizardConstants.GeneralProperties.Keys.StatusIncomplete
			    && this.Groups.Any(group => group.IsGroupVisible && group.IsGroupActiv
			                                && group.GetState() == ConfigurationWizardConstants.GeneralProperties.Keys.StatusIncomplete))
			{
				return ConfigurationWizardConstants.GeneralProperties.Keys.StatusIncomplete;
			}

			return status;
		}

		private bool OnGoNextGroupAreaCommandCanExecute()
		{
			return this.NextSelectableGroup != null;
		}

		private void OnGoNextGroupAreaCommandExecute()
		{
			GroupViewModel nextGroup = this.NextSelectableGroup;
			if (nextGroup == null)
			{
				return;
			}

			this.IsSelected = false;
			nextGroup.IsSelected = true;
		}

		/// <summary>
		/// Announces the group's states again, down the tree; options are left as they are.
		/// </summary>
		public void RefreshOnlyGroup()
		{
			this.RaisePropertyChanged(() => this.IsGroupActiv);
			this.RaisePropertyChanged(() => this.IsGroupVisible);
			this.RaisePropertyChanged(() => this.NextSelectableGroup);
			this.Groups.ForEach(group => group.RefreshOnlyGroup());
		}

		/// <summary>
		/// Takes the neighbours in wizard order and refreshes the options for the group now shown.
		/// </summary>
		public void RefreshSelf(GroupViewModel nextSelectableGroup, GroupViewModel backSelectableGroup)
		{
			this.OriginalNextSelectableGroup = nextSelectableGroup;
			this.BackSelectableGroup = backSelectableGroup;
			this.Options.ForEach(option => option.Refresh());
			this.RaisePropertyChanged(() => this.NextSelectableGroup);
			this.GoNextGroupAreaCommand.RaiseCanExecuteChanged();
		}

		#endregion
	}
}
