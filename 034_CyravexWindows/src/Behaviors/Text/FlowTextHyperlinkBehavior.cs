/*
 * Fills a TextBlock with runs and clickable hyperlinks found in a plain string. Whenever the
 * attached Text changes, the inlines are cleared and the text is scanned with a URL pattern. Text
 * between matches becomes runs, and each match becomes a Hyperlink whose click starts a process
 * with its URI.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Cyravex.Windows.Behaviors.Text
{
    public class FlowTextHyperlinkBehavior
    {
        /// <summary>
        /// Matches 2 to 256 host-like characters, a dot, a 2 to 4 lowercase letter suffix at a word
        /// boundary, and an optional path; e.g. in 'visit example.com/a now' the match is
        /// 'example.com/a', since spaces are outside the class.
        /// </summary>
        private static readonly Regex UrlExpression =
            new Regex(@"([-a-zA-Z0-9@:%_\+.~#?&//=]{2,256}\.[a-z]{2,4}\b(\/[-a-zA-Z0-9@:%_\+.~#?&//=]*)?)");

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text",
                typeof (string),
                typeof (FlowTextHyperlinkBehavior), new PropertyMetadata(null, OnTextPropertyChanged));

        private static void CheckHyperlinkStatus(TextBlock target, string flowText)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            if (string.IsNullOrEmpty(flowText))
            {
                throw new ArgumentNullException("flowText");
            }
            // urlIndex marks the end of the last consumed match, and starting at 0 lets leading
            // text before the first URL become a run.
            var urlIndex = 0;
            var matches = UrlExpression.Matches(flowText);
            foreach (Match match in matches)
            {
                // Handle normal text from the previous index and and before the founded URL.
                if (match.Index != urlIndex)
                {
                    // For 'see a.com' the match starts at index 4, so the run is 'see ' with
                    // length 4 - 0.
                    var strRangeBefore = flowText.Substring(urlIndex, (match.Index - urlIndex));
                    target.Inlines.Add(new Run(strRangeBefore));
                }
                // Handle the URL.
                target.Inlines.Add(CreateHyperlink(match.Value));
                urlIndex = match.Index + match.Length;
            }
            // Handle a rest text, if exist.
            if (urlIndex < flowText.Length)
            {
                target.Inlines.Add(new Run(flowText.Substring(urlIndex)));
            }
        }

        private static Hyperlink CreateHyperlink(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            // Matched text without a scheme is not an absolute URI, so it is read as an http address.
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) && !Uri.TryCreate("http://" + url, UriKind.Absolute, out uri))
            {
                uri = new Uri(url, UriKind.RelativeOrAbsolute);
            }
            var hyperlink = new Hyperlink(new Run(url))
            {
                NavigateUri = uri
            };
            hyperlink.RegistEvent(Hyperlink.ClickEvent, () => OnClickHyperlink(hyperlink), true);

            return hyperlink;
        }

        public static string GetText(DependencyObject obj)
        {
            return (string) obj.GetValue(TextProperty);
        }

        private static void OnClickHyperlink(Hyperlink hyperlink)
        {
            if (hyperlink == null)
            {
                throw new ArgumentNullException("hyperlink");
            }
            // A relative NavigateUri reaches Process.Start as its original text.
            Process.Start(hyperlink.NavigateUri.ToString());
        }

        private static void OnTextPropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var textBlock = depObject as TextBlock;
            if (textBlock == null)
            {
                return;
            }
            // Clearing before the empty check means a null or empty value leaves the TextBlock
            // empty instead of showing old content.
            textBlock.Inlines.Clear();
            var flowText = args.NewValue as string;
            if (string.IsNullOrEmpty(flowText))
            {
                return;
            }
            CheckHyperlinkStatus(textBlock, flowText);
        }

        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }
    }
}
