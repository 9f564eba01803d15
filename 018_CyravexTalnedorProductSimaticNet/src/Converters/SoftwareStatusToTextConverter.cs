/*
 * Maps a status value to localized text through the text provider. Only a string equal to
 * bool.TrueString ("True") under ordinal, case-sensitive comparison gives the selected text; null,
 * "true" and non-string values give the not-selected text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core;
using Cyravex.Text;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Converters
{
  internal class SoftwareStatusToTextConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var statusText = value as string;
      return global::Cyravex.ServiceLocation.ServiceLocator.Current.GetInstance<ITextProvider<string>>().GetText(statusText == bool.TrueString ? Constants.SoftwareStatusSelectedId : Constants.SoftwareStatusNotSelectedId);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
