/*
 * Shared base for the wizard's area view models. It holds a label, an icon file name that is
 * resolved into a resource path, and enabled and description flags that notify bindings only when
 * their value really changes.
 */
using System;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Product.MigrationWizard.ViewModels
{
	public class MigrationAreaViewModelBase : ViewModelBase
	{
		public const string IconPathPrefix = "/Product.MigrationWizard;component/Views/Icons/";
		private bool _isEnabled;
		private bool _showDescription;

		protected string Icon { get; set; }

		public string IconPath
		{
			// Icon is appended as it is, so a null Icon gives just the prefix.
			get { return IconPathPrefix + Icon; }
		}

		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (value.Equals(_isEnabled))
				{
					return;
				}
				_isEnabled = value;
				RaisePropertyChanged(() => IsEnabled);
			}
		}

		public string Label { get; set; }

		public bool ShowDescription
		{
			get { return _showDescription; }
			set
			{
				if (_showDescription.Equals(value))
				{
					return;
				}
				_showDescription = value;
				RaisePropertyChanged(() => ShowDescription);
			}
		}
	}
}
