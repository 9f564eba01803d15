using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Logging;
using Cyravex.SelectionTool.Program.Modules.Projects.ViewModels;
using Cyravex.SelectionTool.Program.Modules.Projects.ViewModels.Details;
using Cyravex.ServiceLocation;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Program.Modules.Projects.Views.Converters
{
	/// <summary>
	/// Converter, der einer Eingabeliste von ProjectItems einen GhostItem vorsetzt.
	/// </summary>
	internal class ProjectItemsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any other input, including null, yields a new empty list, so the view never shows
			// the ghost entry for it.
			var viewModels = value as IList<ProjectItemViewModelBase>;

			if (null == viewModels)
			{
				return new List<ProjectItemViewModelBase>();
			}

			var ghostItem = CreateDefaultProjectsItem();

			// The ghost entry is inserted into a copy, so the caller's list stays as it is and
			// converting the same list again still shows a single entry at index 0.
			viewModels = new List<ProjectItemViewModelBase>(viewModels);
			viewModels.Insert(0, ghostItem);
			return viewModels;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private ProjectItemViewModelBase CreateDefaultProjectsItem()
		{
			var textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
			var logger = ServiceLocator.Current.GetInstance<ILogger>();

			try
			{
				var newText = textProvider.GetText("PortView.Projects.New");
				var pasteText = textProvider.GetText("PortView.Paste");

				var description = $"{newText} / {pasteText}";

				return new GhostItemViewModel(description);
			}
			catch (Exception ex)
			{
				logger.Error(ex, this);
				// A failure to read the texts is logged and gives null, which is then inserted as
				// the first element.
				return null;
			}
		}
	}
}
