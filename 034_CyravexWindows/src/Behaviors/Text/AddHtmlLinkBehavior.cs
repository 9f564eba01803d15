/*
 * Turns placeholders like {0} in a TextBlock's text into hyperlinks built from a list of (display
 * text, URI) pairs. Setting Links subscribes a Loaded handler. On load, that handler splits the
 * text around braces. It replaces each numbered placeholder with a Hyperlink built from the list
 * entry at that index and keeps the rest as plain runs. Clicking a link starts a process with its
 * URI, and Unloaded detaches the click handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace Cyravex.Windows.Behaviors.Text
{
    public class AddHtmlLinkBehavior
    {
        public static readonly DependencyProperty LinksProperty =
            DependencyProperty.RegisterAttached("Links",
                typeof (IEnumerable<Tuple<string, string>>),
                typeof (AddHtmlLinkBehavior), new PropertyMetadata(null, OnLinksChanged));

        public static IEnumerable<Tuple<string, string>> GetLinks(DependencyObject obj)
        {
            return (IEnumerable<Tuple<string, string>>) obj.GetValue(LinksProperty);
        }

        private static void LinkOnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        private static void OnLinksChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            var textBlock = depObj as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            // Only a change between null and non-null adds or removes the Loaded handler, so
            // replacing one list with another keeps a single subscription.
            if (args.NewValue != null && args.OldValue == null)
            {
                textBlock.Loaded += OnTextBlockLoaded;
            }
            else if (args.NewValue == null && args.OldValue != null)
            {
                textBlock.Loaded -= OnTextBlockLoaded;
            }
            textBlock.Unloaded += OnTextBlockUnloaded;
        }

        private static void OnTextBlockLoaded(object sender, RoutedEventArgs args)
        {
            var textBlock = sender as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            // The value must be a List, not just any IEnumerable, because placeholders are looked
            // up by index; any other collection type leaves the text unchanged.
            var links = GetLinks(textBlock) as List<Tuple<string, string>>;
            if (links == null)
            {
                return;
            }
            var text = textBlock.Text;
            textBlock.Inlines.Clear();
            // Splits before each '{' and after each '}' without dropping them, e.g. 'See {0} now'
            // gives 'See ', '{0}' and ' now'.
            var substrings = Regex.Split(text, @"(?=\{)|(?<=\})");
            foreach (var substring in substrings)
            {
                // A piece without {digits} yields an empty group value and becomes a plain run; an
                // index beyond the list's end throws.
                var indexAsString = Regex.Match(substring, @"{(\d+)}").Groups[1].Value;
                if (!string.IsNullOrEmpty(indexAsString))
                {
                    // Find replacement link.
                    var link = links[Convert.ToInt32(indexAsString)];
                    var hyperLink = new Hyperlink(new Run(link.Item1));

                    hyperLink.RequestNavigate += LinkOnRequestNavigate;
                    // Item2 must parse as an absolute URI, or the Uri constructor throws.
                    hyperLink.NavigateUri = new Uri(link.Item2);
                    textBlock.Inlines.Add(hyperLink);
                }
                else
                {
                    // Add a default inline.
                    textBlock.Inlines.Add(new Run(substring));
                }
            }
        }

        private static void OnTextBlockUnloaded(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            foreach (var hyperlink in textBlock.Inlines.OfType<Hyperlink>())
            {
                hyperlink.RequestNavigate -= LinkOnRequestNavigate;
            }

            textBlock.Unloaded -= OnTextBlockUnloaded;
        }


        public static void SetLinks(DependencyObject obj, IEnumerable<Tuple<string, string>> value)
        {
            obj.SetValue(LinksProperty, value);
        }
    }
}
