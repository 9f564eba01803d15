/*
 * Passes the Culture property to the locale command context resolved from the service locator.
 * Nothing is recorded in a change-set transaction.
 */
using System.Globalization;

using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using IpcPromotionTool.Base.IpcPromotionTool.Locale;
using IpcPromotionTool.Base.IpcPromotionTool.Services;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class CultureChangeCommand : BaseCommand
    {
        /// <summary>
        /// Handed to ChangeCulture as is, including null.
        /// </summary>
        public CultureInfo Culture { get; set; }

        public override void Execute(object parameter)
        {
            var localeCommandContext = ServiceLocator.Current.GetInstance< ILocaleCommandContext>();
            localeCommandContext.ChangeCulture(Culture);
        }
    }
}
