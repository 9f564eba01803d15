using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.SelectionTool.Business.Rules;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Views.Converters
{
  /// <summary>Text converter for migration issues. Handles special IdentifiableTexts with involved objects.</summary>
  public class IdentifiableTextConverter : IValueConverter
  {
    /// <summary>Converts an <see cref="IIdentifiable" /> to its plain text.</summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
      {
        return string.Empty;
      }

      var identifiable = value as IIdentifiable;
      // With no converter parameter the switch falls to the default branch, which formats the text
      // id with its involved objects.
      var param = parameter != null ? parameter.ToString() : default(string) ?? string.Empty;
      switch (param)
      {
        case "MLFB":
          return GetSingleMlfb(identifiable);

        case "Text":
          return GetArticleTextWithInvolvedObjects(identifiable);

        default:
          // Only reachable when the bound value is a string; an empty string shows nothing, while
          // a non-empty string is not an IIdentifiable and also yields empty text below.
          if (value is string stringValue && string.IsNullOrEmpty(stringValue))
          {
            return string.Empty;
          }
          return GetTextIdWithInvolvedObjects(identifiable);
      }
    }

    /// <summary>Back conversion is not supported.</summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }

    private static object GetArticleTextWithInvolvedObjects(IIdentifiable identifiable)
    {
      // Without an Article among the involved objects, the text id itself is looked up as the
      // order number.
      var mlfb = GetSingleMlfb(identifiable) ?? identifiable.TextId;
      var localeComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
      return ServiceLocator.Current.GetInstance<IProductService>().GetIdText(mlfb, localeComponent.CurrentCulture, false);
    }

    private static string GetSingleMlfb(IIdentifiable identifiable)
    {
      // Only the first Article counts; other involved object types are ignored here.
      var article = identifiable.InvolvedObjects?.OfType<Article>().FirstOrDefault();
      if (article == null)
      {
        return default(string);
      }
      var mlfb = article.Mlfb;
      // A comma-separated Mlfb such as "A,B" is reduced to its first entry "A" so a single product
      // is shown.
      if (article.Mlfb.Contains(","))
      {
        mlfb = article.Mlfb.Split(',').FirstOrDefault();
      }
      return mlfb;
    }

    /// <summary>Gets the text of the passed object</summary>
    /// <param name="obj">The object</param>
    /// <returns>The localized text of an article or text id, otherwise the result of <see cref="object.ToString()" /> on the object</returns>
    public string GetText(object obj)
    {
      // Objects that are neither Article nor TextId are shown through ToString, so numbers and
      // strings pass straight into the format.
      string result = obj.ToString();
      // if the object is an article, we need to format it based on the current culture
      if (obj is Article)
      {
        var article = (Article)obj;
        var localeComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
        return ServiceLocator.Current.GetInstance<IProductService>().GetIdText(article.Mlfb, localeComponent.CurrentCulture, false);
      }
      // if the object is a text, we need to translate it
      if (obj is TextId)
      {
        var txtid = (TextId)obj;
        return ServiceLocator.Current.GetInstance<ITextAppComponent>().GetText(txtid.Id);
      }
      return result;
    }

    /// <summary>Gets the text of the passed identifiable including its involved objects.</summary>
    /// <param name="identifiable">The identifiable</param>
    public string GetTextIdWithInvolvedObjects(IIdentifiable identifiable)
    {
      if (string.IsNullOrEmpty(identifiable?.TextId))
      {
        return string.Empty;
      }
      var textComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
      if (textComponent == null)
      {
        return string.Empty;
      }
      var text = textComponent.GetText(identifiable.TextId);
      // Without involved objects the translation is returned unformatted, so literal braces in it
      // stay untouched.
      if (identifiable.InvolvedObjects == null || !identifiable.InvolvedObjects.Any())
      {
        return text;
      }
      var involvedObjects = TransformInvolvedObjects(identifiable.InvolvedObjects).ToList();
      try
      {
        // Each involved object fills one placeholder in order, so "{0}" takes the first object's
        // text; a placeholder index beyond the object count throws FormatException.
        return string.Format(text, involvedObjects.ToArray());
      }
      catch (Exception e)
      {
        // Sometimes there is a mismatch between expected involved objects and provided involved objects.
        // If such a mismatch occurs, we will log this, but don't harm the client.
        var message = $"Exception occured during formatting text:\n'{text}' [{involvedObjects.Count()}]";
        // A mismatch between placeholders and involved objects is logged as a warning and the
        // untranslated-format text is shown instead of failing the binding.
        ServiceLocator.Current.GetInstance<ILogger>().Warning(new Exception(message, e), this);
        return text;
      }
    }

    private IEnumerable<object> TransformInvolvedObjects(IEnumerable<object> involvedObjects)
    {
      // ToList forces every lookup once, before formatting and the count in the log message.
      return involvedObjects.Select(involvedObject => GetText(involvedObject)).Cast<object>().ToList();
    }
  }
}
