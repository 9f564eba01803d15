/*
 * Viewer built on C1RichTextBox that can open clicked hyperlinks and restyle them. OnApplyTemplate
 * hooks RequestNavigate. When AutoOpenHypenlink is true and the link is an absolute http, https or
 * mailto URI, OnRequestNavigate starts it through Process.Start. The NavigationMode dependency
 * property is forwarded to the inherited property of the same name, and the static
 * Get/SetNavigationMode pair exchanges it as a string. Whenever visual children change, the
 * setters of HyperlinkStyle are copied by reflection onto every C1Hyperlink in the document.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using C1.WPF.RichTextBox;
using C1.WPF.RichTextBox.Documents;
using Cyravex.Collections;

namespace Cyravex.Windows.Extensions.ComponentOne.Controls.RichTextBox
{
    public class HtmlViewer : C1RichTextBox
    {
        #region Constructors

        /// <summary>
        /// Points the default style key at this type, so a theme style keyed to HtmlViewer is used
        /// instead of the base control's.
        /// </summary>
        static HtmlViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HtmlViewer), new FrameworkPropertyMetadata(typeof(HtmlViewer)));
        }

        #endregion Constructors

        #region Class constants

        /// <summary>
        /// Off by default, so links are not opened unless this is set to true.
        /// </summary>
        public static readonly DependencyProperty AutoOpenHypenlinkProperty = DependencyProperty.Register("AutoOpenHypenlink", typeof(bool), typeof(HtmlViewer), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Defaults to OnControlKey, and each change runs OnNavigationModePropertyChnaged.
        /// </summary>
        public static readonly DependencyProperty NavigationModeProperty = DependencyProperty.Register("NavigationMode", typeof(NavigationMode), typeof(HtmlViewer), new FrameworkPropertyMetadata(NavigationMode.OnControlKey, OnNavigationModePropertyChnaged));

        /// <summary>
        /// Null by default, in which case OnVisualChildrenChanged leaves hyperlinks as they are.
        /// </summary>
        public static readonly DependencyProperty HyperlinkStyleProperty = DependencyProperty.Register("HyperlinkStyle", typeof(Style), typeof(HtmlViewer), new FrameworkPropertyMetadata(null));

        #endregion Class constants

        #region Instance methods

        /// <summary>
        /// Returns the navigation mode of the specified object.
        /// </summary>
        /// <param name="obj">
        /// The object for which to retrieve the navigation mode.
        /// </param>
        /// <returns>
        /// The navigation mode of the specified object.
        /// </returns>
        public static string GetNavigationMode(DependencyObject obj)
        {
            // Returns the enum name as text, for example "OnControlKey"; obj must not be null.
            return obj.GetValue(NavigationModeProperty).ToString();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The handler casts the event args with as, so args of any other type reach
            // OnRequestNavigate as null.
            this.RegistControlEvent("RequestNavigate", (sender, args) => OnRequestNavigate(args as RequestNavigateEventArgs), true);
        }

        private static void OnNavigationModePropertyChnaged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var richTextBox = depObject as HtmlViewer;
            if (richTextBox == null)
            {
                return;
            }

            NavigationMode desiredMode;
            // The new value goes through ToString and TryParse so that it is read as a
            // NavigationMode. A value that cannot be parsed is ignored.
            if (!Enum.TryParse(args.NewValue.ToString(), out desiredMode))
            {
                return;
            }

            // NavigationMode here is the inherited property, so the value of this dependency
            // property is pushed onto it.
            richTextBox.NavigationMode = desiredMode;
        }

        private void OnRequestNavigate(RequestNavigateEventArgs args)
        {
            if (!AutoOpenHypenlink)
            {
                return;
            }

            var targetUri = args.Hyperlink.NavigateUri;
            // Other schemes, relative URIs and a null URI are ignored, so a file: link is never
            // started.
            if (!IsBrowsableUri(targetUri))
            {
                return;
            }

            var targetUrl = targetUri.ToString();
            try
            {
                // Process.Start with a URL string lets the shell open it with the registered
                // browser or mail program.
                Process.Start(targetUrl);
            }
            catch (Exception ex)
            {
                // Any failure to start is rethrown as ComponentOneException carrying the URL and
                // the original exception.
                throw new ComponentOneException(string.Format("Open standard browser with url failed. (URL:'{0}'). Details: {1}", targetUrl, ex), ex);
            }
        }

        private static bool IsBrowsableUri(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri)
            {
                return false;
            }

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            if (HyperlinkStyle != null)
            {
                // OfType keeps only Setter entries, so entries of other types such as EventSetter
                // are dropped.
                var styling = HyperlinkStyle.Setters.OfType<Setter>().ToList();
                // This runs on every visual child change and walks the whole document each time,
                // applying the setters to each hyperlink found.
                if (styling.Any())
                {
                    ((C1TextElement)Document).EnumerateSubtree().Where(el => el is C1Hyperlink).ForEach(hyperlink => SetStylingProperties(hyperlink, styling));
                }
            }

            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        /// <summary>
        /// Sets the navigation mode of the specified object.
        /// </summary>
        /// <param name="obj">
        /// The object for which to specify the navigation mode.
        /// </param>
        /// <param name="value">
        /// The navigation mode of the specified object.
        /// </param>
        public static void SetNavigationMode(DependencyObject obj, string value)
        {
            NavigationMode mode;
            // An unparsable string leaves the current value untouched.
            if (Enum.TryParse(value, out mode))
            {
                obj.SetValue(NavigationModeProperty, mode);
            }
        }

        private void SetStylingProperties<T>(T textElement, IEnumerable<Setter> styling) where T : C1TextElement
        {
            foreach (var setter in styling)
            {
                try
                {
                    // The dependency property's name is looked up as a CLR property on the
                    // element's runtime type; for example, a Foreground setter writes the
                    // hyperlink's Foreground property.
                    textElement.GetType().GetProperty(setter.Property.Name).SetValue(textElement, setter.Value);
                }
                catch (Exception)
                {
                    // A missing property, where GetProperty gives null, or a value of the wrong
                    // type throws; that setter is skipped and the rest are still applied.
                    continue;
                }
            }
        }

        #endregion Instance methods

        #region Instance properties

        public bool AutoOpenHypenlink
        {
            get { return (bool)GetValue(AutoOpenHypenlinkProperty); }
            set { SetValue(AutoOpenHypenlinkProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hyperlink style (<see cref="Style"/> using <see cref="Setter"/>).
        /// </summary>
        public Style HyperlinkStyle
        {
            get { return (Style)GetValue(HyperlinkStyleProperty); }
            set { SetValue(HyperlinkStyleProperty, value); }
        }

        #endregion Instance properties
    }
}
