/*
 * WPF value converter that returns true when the bound value is a sequence of graphic view models
 * containing a NetworkInterfaceViewModel whose NetworkType equals the string given as converter
 * parameter. It supports one-way conversion only.
 */
#region Imports


using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;



#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Converter
{
    /// <summary>
    /// Prüft ob die Operationen einen bestimmten Netzwerktyp enthält
    /// </summary>
    internal class ContainsNetworkTypeConverter : IValueConverter
    {
        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            var operations = value as IEnumerable<GraphicBaseViewModel>;

            // A null value, or one that is not an IEnumerable of GraphicBaseViewModel, yields
            // false instead of an exception.
            if( operations == null )
                return false;

            return operations.OfType<NetworkInterfaceViewModel>()
                            .Any( ni => ni.NetworkType == parameter as string );
        }



        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            // Converting back is not supported, so bindings must be one-way.
            throw new NotSupportedException();
        }
    }
}
