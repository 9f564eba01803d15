// Stand-in for ComponentOne's C1RichTextBox (not served by any registry): shows its C1Document in a text block and
// raises RequestNavigate for a clicked hyperlink, always or only with the Ctrl key, as NavigationMode says.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using C1.WPF.RichTextBox.Documents;

namespace C1.WPF.RichTextBox
{
    public enum NavigationMode
    {
        Always,
        OnControlKey
    }

    public class RequestNavigateEventArgs : EventArgs
    {
        public RequestNavigateEventArgs(C1Hyperlink hyperlink)
        {
            Hyperlink = hyperlink;
        }

        public C1Hyperlink Hyperlink { get; }
    }

    public class C1RichTextBox : Control
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(C1Document), typeof(C1RichTextBox),
            new PropertyMetadata(null, OnDocumentChanged));

        public static readonly DependencyProperty NavigationModeProperty = DependencyProperty.Register("NavigationMode", typeof(NavigationMode), typeof(C1RichTextBox),
            new PropertyMetadata(NavigationMode.OnControlKey));

        /// <summary>
        /// The document is only shown in a read-only text block in this stub, while ComponentOne's
        /// C1RichTextBox lets the user edit it.
        /// </summary>
        private readonly TextBlock _view = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public C1RichTextBox()
        {
            AddVisualChild(_view);
            AddLogicalChild(_view);
            Document = new C1Document();
        }

        public event EventHandler<RequestNavigateEventArgs> RequestNavigate;

        public C1Document Document
        {
            get { return (C1Document)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public NavigationMode NavigationMode
        {
            get { return (NavigationMode)GetValue(NavigationModeProperty); }
            set { SetValue(NavigationModeProperty, value); }
        }

        protected override IEnumerator LogicalChildren => new object[] { _view }.GetEnumerator();

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _view;

        internal bool Navigate(C1Hyperlink hyperlink)
        {
            if (NavigationMode == NavigationMode.OnControlKey && (Keyboard.Modifiers & ModifierKeys.Control) == 0)
            {
                return false;
            }
            RequestNavigate?.Invoke(this, new RequestNavigateEventArgs(hyperlink));
            return true;
        }

        private static void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = ((C1RichTextBox)d)._view;
            view.Inlines.Clear();
            if (e.NewValue != null)
            {
                view.Inlines.Add((C1Document)e.NewValue);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _view.Measure(constraint);
            return _view.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _view.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
