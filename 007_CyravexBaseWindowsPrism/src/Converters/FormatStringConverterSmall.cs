/*
 * Formats bound values the same way as FormatStringConverter but knows only one kind, ProgramText,
 * whose ids are looked up in the LocaleTextService. Every other kind passes its id through
 * unchanged. Values are read as (kind, id) pairs, and each pair becomes one argument of the format
 * string passed as the converter parameter. For example, ["ProgramText", "X", "Raw", "42"] with
 * "{0} {1}" gives the text for X, then 42. There is no newline substitution here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Globalization;
using Cyravex.ServiceLocation;



namespace Cyravex.Base.Windows.Prism.Converters
{
	public class FormatStringConverterSmall : IMultiValueConverter
	{
		private static string ConvertByType(string type, string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return string.Empty;
			}

			if (!ServiceLocator.HasCurrent)
			{
				return id;
			}

			CultureInfo culture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
			ILocaleTextService localeTextService = ServiceLocator.Current.GetInstance<ILocaleTextService>();
			// Both services are resolved even when the kind is not ProgramText.
			return type == "ProgramText"
				? localeTextService.GetText(id, culture, EditionsFilterMode.Material)
				: id;
		}

		/// <summary>
		///     Converts the specified values.
		/// </summary>
		/// <param name="values">The values to convert.</param>
		/// <param name="targetType">Not used.</param>
		/// <param name="parameter">The format string.</param>
		/// <param name="culture">Not used.</param>
		/// <returns>The formatted text.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			string format = parameter as string;
			// An odd value count or a non-string parameter gives empty text.
			if (values.Length % 2 != 0 || format == null)
			{
				return string.Empty;
			}

			List<string> types =
				values.Select(value => value == null ? string.Empty : value.ToString()).ToList();
			List<string> convertedArgs = new List<string>();
			for (int i = 0; i < types.Count; i += 2)
			{
				string type = types[i];
				string id = types[i + 1];

				string convertedArg = ConvertByType(type, id);

				convertedArgs.Add(convertedArg);
			}

			object[] args = convertedArgs.OfType<object>().ToArray();

			return string.Format(format, args);
		}


		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
