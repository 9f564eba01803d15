using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyravex.Base.Windows.SelectionTool.Controls.ContentControl
{
    /// <summary>
    ///     Displays a busy indicator whenever IsBusy is true.
    /// </summary>
    public class BusyIndicator : System.Windows.Controls.ContentControl
    {
        /// <summary>
        /// Event fired on IsBusy Change value change
        /// </summary>
        public event RoutedEventHandler IsBusyChanged
        {
            // Handlers go through the routed event system, so containers can also listen as the
            // event bubbles up.
            add { AddHandler(IsBusyChangedEvent, value); }
            remove { RemoveHandler(IsBusyChangedEvent, value); }
        }

        #region Constructors

        static BusyIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (BusyIndicator),
                new FrameworkPropertyMetadata(typeof (BusyIndicator)));
        }

        #endregion

        /// <summary>
        /// Default style of the control. Can be set to set another style
        /// </summary>
        public Style IndicatorStyle
        {
            get { return (Style)GetValue(IndicatorStyleProperty); }
            set { SetValue(IndicatorStyleProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool) GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>
        /// Can be set when the indicator can become hidden when busy
        /// </summary>
        [Bindable(true)]
        public bool IsBusyIndicatorEnabled
        {
            get { return (bool) GetValue(IsBusyIndicatorEnabledProperty); }
            set { SetValue(IsBusyIndicatorEnabledProperty, value); }
        }

        /// <summary>
        /// Is used to check if the content is busy
        /// </summary>
        public static bool GetIsBusy(DependencyObject element)
        {
            // Static accessors in attached-property style. A null element throws
            // ArgumentNullException.
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            return (bool) element.GetValue(IsBusyProperty);
        }

        /// <summary>
        /// Is used to check, if the content of the busyindicator should react on the isbusy property
        /// </summary>
        public static bool GetIsBusyIndicatorEnabled(DependencyObject element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            return (bool) element.GetValue(IsBusyIndicatorEnabledProperty);
        }

        /// <summary>
        /// SetIsBusy can store the value on any element, but only a BusyIndicator raises
        /// IsBusyChanged. The event fires for changes from bindings and styles as well as direct
        /// sets.
        /// </summary>
        private static void OnIsBusyPropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var bi = depObject as BusyIndicator;
            bi?.RaiseIsBusyChangedEvent();
        }

        private void RaiseIsBusyChangedEvent()
        {
            var newArgs = new RoutedEventArgs(IsBusyChangedEvent);
            RaiseEvent(newArgs);
        }

        /// <summary>
        /// Set the isbusycontentbeeingbusy
        /// </summary>
        public static void SetIsBusy(DependencyObject element, bool isBusy)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            element.SetValue(IsBusyProperty, isBusy);
        }

        public static void SetIsBusyIndicatorEnabled(DependencyObject element, bool isBusyIndicatorEnabled)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }
            element.SetValue(IsBusyIndicatorEnabledProperty, isBusyIndicatorEnabled);
        }
        #region Dependency properties

        /// <summary>
        /// On by default, so the busy state shows unless this is switched off.
        /// </summary>
        public static readonly DependencyProperty IsBusyIndicatorEnabledProperty =
            DependencyProperty.Register("IsBusyIndicatorEnabled", typeof (bool), typeof (BusyIndicator),
                new PropertyMetadata(true));

        /// <summary>
        /// Starts as false. The callback runs only when the value actually changes, so setting the
        /// same value again raises no event.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof (bool), typeof (BusyIndicator),
                new PropertyMetadata(false, OnIsBusyPropertyChanged));

        /// <summary>
        /// No indicator style by default.
        /// </summary>
        public static readonly DependencyProperty IndicatorStyleProperty =
            DependencyProperty.Register("IndicatorStyle", typeof(Style),
                typeof(BusyIndicator), new FrameworkPropertyMetadata(null));

        #endregion //Dependency properties

        /// <summary>
        /// Value change of ISBusy property, (RoutedEvent)
        /// </summary>
        public static readonly RoutedEvent IsBusyChangedEvent = EventManager.RegisterRoutedEvent(
     "IsBusyChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BusyIndicator));

    }
}
