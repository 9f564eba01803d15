/*
 * Shared brushes for each network type, each parsed once from an eight-digit hex colour string
 * when the type is first used. Ethernet and ProfiNet are parsed from the same string, so they
 * render alike.
 */
using System.Windows.Media;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Core
{
  public struct NetworkTypeColors
  {
    public static readonly SolidColorBrush AsInterface =
      (SolidColorBrush) new BrushConverter().ConvertFrom("#FFFDBE00");

    public static readonly SolidColorBrush Ethernet = (SolidColorBrush) new BrushConverter().ConvertFrom("#FF05D737");

    public static readonly SolidColorBrush ProfiBus = (SolidColorBrush) new BrushConverter().ConvertFrom("#FFFF00FF");

    public static readonly SolidColorBrush ProfiNet = (SolidColorBrush) new BrushConverter().ConvertFrom("#FF05D737");

    public static readonly SolidColorBrush Dc24Volt = (SolidColorBrush) new BrushConverter().ConvertFrom("#FFFF0000");
    public static readonly SolidColorBrush Wireless = (SolidColorBrush) new BrushConverter().ConvertFrom("#FF00FFFF");
  }
}
