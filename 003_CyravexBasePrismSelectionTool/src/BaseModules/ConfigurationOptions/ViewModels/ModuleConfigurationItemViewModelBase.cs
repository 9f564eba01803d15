/*
 * Wraps one ConfigurationOption for display; name, note and base flag are read from the option on
 * every access, so they show later changes but raise no notification themselves.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Mvvm;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ConfigurationOptions.ViewModels
{
	public class ModuleConfigurationItemViewModelBase : ViewModelBase
	{
		#region Construction and Destruction

		public ModuleConfigurationItemViewModelBase(ConfigurationOption option)
		{
			Option = option;
		}

		#endregion

		#region Public properties

		public bool IsBaseOption => Option.IsBaseOption;

		public ConfigurationOption Option { get; }

		public string OptionName => Option.Name;
		public string OptionNote => Option.Note;
		#endregion
	}
}
