/*
 * Hands the Culture property to the locale command context's preview-culture change, leaving the
 * change set untouched, in the same way CultureChangeCommand sets the main culture.
 */
using System.Globalization;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using IpcPromotionTool.Base.IpcPromotionTool.Locale;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class PreviewCultureChangeCommand : BaseCommand
    {
        public CultureInfo Culture { get; set; }

        public override void Execute(object parameter)
        {
            var localeCommandContext = ServiceLocator.Current.GetInstance<ILocaleCommandContext>();
            localeCommandContext.ChangePreviewCulture(Culture);
        }
    }
}
