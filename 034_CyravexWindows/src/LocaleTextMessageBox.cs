/*
 * Shows WPF message boxes whose message and caption are looked up by id through an ITextProvider,
 * so callers pass ids rather than literal strings.
 */
namespace Cyravex.Windows
{
    using Cyravex.Text;
    using System.Windows;

    public static class LocaleTextMessageBox
    {
        /// <summary>
        /// localeIndependentText is appended straight after the looked-up message with no
        /// separator, so a message of "Saved to " plus "a.txt" shows "Saved to a.txt". The caption
        /// always comes from captionId.
        /// </summary>
        public static MessageBoxResult Show<T>(ITextProvider<T> provider, T messageBoxTextId, T captionId, string localeIndependentText, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(provider.GetText(messageBoxTextId) + localeIndependentText, provider.GetText(captionId), button, icon);
        }

        public static MessageBoxResult Show<T>(ITextProvider<T> provider, T messageBoxTextId, T captionId, MessageBoxButton button, MessageBoxImage icon)
        {
            return MessageBox.Show(provider.GetText(messageBoxTextId), provider.GetText(captionId), button, icon);
        }

        /// <summary>
        /// The string overloads only forward to the generic ones, with T fixed to string.
        /// </summary>
        public static MessageBoxResult Show(ITextProvider<string> provider, string messageBoxTextId, string captionId, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show<string>(provider, messageBoxTextId, captionId, button, icon);
        }

        public static MessageBoxResult Show(ITextProvider<string> provider, string messageBoxTextId, string captionId, string localeIndependentText, MessageBoxButton button, MessageBoxImage icon)
        {
            return Show<string>(provider, messageBoxTextId, captionId, localeIndependentText, button, icon);
        }
    }
}
