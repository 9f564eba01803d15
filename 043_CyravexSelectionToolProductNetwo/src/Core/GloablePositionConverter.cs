using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  /// <summary>
  /// Maps a global position to a Margin (Left, Top) and back; right and bottom are always zero.
  /// </summary>
  public class GloablePositionConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Verify that the value is the correct type.
      if(!(value is GloablePosition)){
        
        //If the value isn't the correct type, to avoid exception we make up a value.
        return new Thickness(0.0, 0.0, 0.0, 0.0);
      }
      
      GloablePosition newPositionValue = (GloablePosition) value;

      // Example: Left 12, Top 30 gives Thickness(12, 30, 0, 0).
      return new Thickness(System.Convert.ToDouble(newPositionValue.Left), System.Convert.ToDouble(newPositionValue.Top), 0.0, 0.0);
    }
    
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if(!(value is Thickness))
      {
        // Input that is not a Thickness maps back to position (0, 0) instead of throwing.
        return new GloablePosition(0.0, 0.0);
      }
      
      Thickness newPositionValue = (Thickness) value;
      
      return new GloablePosition(newPositionValue.Left, newPositionValue.Top);
    }
  }
}
