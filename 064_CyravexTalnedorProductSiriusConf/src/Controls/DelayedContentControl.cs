/*
 * Shows either its Content or a busy indicator, depending on IsLoading. Changes to either
 * IsLoading or Content recompute the read-only InternalContent, which holds whatever should
 * currently be displayed. A new busy indicator is created each time loading is switched on or
 * Content changes while loading.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Cyravex.Base.Windows.SelectionTool.Controls.ContentControl;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Controls
{
    [ContentProperty("Content")]
    public class DelayedContentControl : Control
    {
        /// <summary>
        /// IsLoading and Content share OnContentChanged, so a change to either one recomputes
        /// InternalContent; the two can be set in any order.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(DelayedContentControl), new PropertyMetadata(false, OnContentChanged));
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(DelayedContentControl), new PropertyMetadata(null, OnContentChanged));
        /// <summary>
        /// Has no change callback, because it is only written by UpdateContent and never drives
        /// anything itself.
        /// </summary>
        public static readonly DependencyProperty InternalContentProperty = DependencyProperty.Register("InternalContent", typeof(object), typeof(DelayedContentControl), new PropertyMetadata(null));

        static DelayedContentControl()
        {
            // Points the default style key at this type, so a style keyed on DelayedContentControl
            // is used as its default look.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (DelayedContentControl), new FrameworkPropertyMetadata(typeof (DelayedContentControl)));
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// The setter is private and the property is marked as not bindable, so it only reflects
        /// state and is not an input for callers.
        /// </summary>
        [System.ComponentModel.Bindable(false)]
        public object InternalContent
        {
            get { return GetValue(InternalContentProperty); }
            private set { SetValue(InternalContentProperty, value); }
        }

        public bool IsLoading
        {
            get { return (bool) GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        private BusyIndicator CreateBusyIndicator()
        {
            // The alignment is copied once, when the indicator is created; later alignment changes
            // on the control do not reach an indicator that already exists.
            return new BusyIndicator
            {
                IsBusy = true,
                HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment
            };
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DelayedContentControl) d).UpdateContent();
        }

        private void UpdateContent()
        {
            // Content is kept while loading and is shown again as soon as IsLoading turns false.
            // For example, Content set to X and IsLoading true gives a busy indicator; setting
            // IsLoading to false then gives X.
            InternalContent = IsLoading ? CreateBusyIndicator() : Content;
        }
    }
}
