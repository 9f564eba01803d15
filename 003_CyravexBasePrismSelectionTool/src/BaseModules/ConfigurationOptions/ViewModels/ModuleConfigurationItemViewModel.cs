/*
 * Checkbox row for one configuration option. The public constructor sets the initial checked and
 * selectable state before any handler is attached. IsChecked raises PropertyChanged only when the
 * value really changes, and the owning list view model reacts to that.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public class ModuleConfigurationItemViewModel : ModuleConfigurationItemViewModelBase
	{
		#region Construction and Destruction

		public ModuleConfigurationItemViewModel(ConfigurationOption option, bool isConnected, bool isSelectable) : this(option)
		{
			IsChecked = isConnected;
			IsSelectable = isSelectable;
		}

		private ModuleConfigurationItemViewModel(ConfigurationOption option) : base(option)
		{
		}

		#endregion

		#region Public properties

		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				if (value == _isChecked)
				{
					return;
				}
				_isChecked = value;
				RaisePropertyChanged(() => IsChecked);
			}
		}
		
		public bool IsSelectable { get; }
		#endregion

		private bool _isChecked;
	}
}
