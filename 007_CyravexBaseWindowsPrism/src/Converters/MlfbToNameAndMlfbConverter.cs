/*
 * Turns an article string into display text from the product service in the current locale
 * culture; the converter parameter chooses the form. A null or empty value gives an empty string.
 */
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using System;
using System.Globalization;
using System.Windows.Data;
using Cyravex.Base.Locale;

namespace Cyravex.Base.Windows.Prism.Converters
{
   public class MlfbToNameAndMlfbConverter : IValueConverter
   {
      private const string descriptionParameter = "Description";
      private const string withoutMlfbParameter = "WithoutMlfb";
      private const string usDisplayerTextParameter = "DirectText";

      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         var mlfb = value as string;
         //MLFB kann Null sein!
         if (string.IsNullOrEmpty(mlfb))
         {
            return string.Empty;
         }

         var currentCulture = ServiceLocator.Current.GetInstance<ILocaleAppComponent>().CurrentCulture;
         var productService = ServiceLocator.Current.GetInstance<IProductService>();
         if (parameter != null)
         {
            // Description returns the description; WithoutMlfb and DirectText both return only the
            // id text. Any other parameter falls through to the default form.
            switch (parameter as string)
            {
               case descriptionParameter:
                  return productService.GetDescription(mlfb, currentCulture);
               case withoutMlfbParameter:
                  return productService.GetIdText(mlfb, currentCulture);
               case usDisplayerTextParameter:
                  return productService.GetIdText(mlfb, currentCulture);
            }
         }
         var idText = productService.GetIdText(mlfb, currentCulture);
         // Default form puts the article in brackets after its id text, for example "Name (ABC)"
         // for id text "Name" and article "ABC".
         return string.Format("{0} ({1})", idText, mlfb);
      }

      public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
