/*
 * Renders a XAML fragment string as the inlines of a TextBlock. When FormattedText changes, the
 * string is wrapped in a TextBlock element with the WPF XAML namespaces, unless it already starts
 * with one. It is then parsed with XamlReader, and the parsed inlines replace the target's
 * inlines. A parse failure yields no inlines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Cyravex.Windows.Behaviors.Text
{
    public class InlineTextBehavior
    {
        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.RegisterAttached("FormattedText", typeof (string), typeof (InlineTextBehavior),
                new UIPropertyMetadata("", FormattedTextChanged));

        private static void FormattedTextChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var formattedText = e.NewValue as string;
            var textBlock = sender as TextBlock;

            if (textBlock != null)
            {
                textBlock.Inlines.Clear();
                // A null value is treated as empty, which clears the TextBlock.
                textBlock.Inlines.AddRange(ConvertToInlines(formattedText ?? ""));
            }
        }

        public static string GetFormattedText(DependencyObject obj)
        {
            return (string) obj.GetValue(FormattedTextProperty);
        }

        public static void SetFormattedText(DependencyObject obj, string value)
        {
            obj.SetValue(FormattedTextProperty, value);
        }

        private static IEnumerable<Inline> ConvertToInlines(string value)
        {
            // Text that already starts with '<TextBlock>' is parsed as is, so it must declare the
            // namespaces itself; e.g. 'Hello <Bold>you</Bold>' gets wrapped.
            if (!value.StartsWith("<TextBlock>"))
            {
                value =
                    string.Format(
                        "<TextBlock xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>{0}</TextBlock>",
                        value);
            }
            var result = new List<Inline>();
            try
            {
                var textBlock = XamlReader.Parse(value) as TextBlock;
                if (textBlock != null)
                {
                    result = textBlock.Inlines.ToList();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
