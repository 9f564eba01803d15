/*
 * Attached properties that add behavior to popups. Relocate makes an open popup reposition itself
 * whenever its target's layout updates or its window moves. OpenOnButtonClick and
 * CloseOnButtonClick make a Button open or close a given Popup when clicked. AutoOpen opens a
 * popup once it loads, and AutoOpenDelay optionally closes it again after a number of seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Cyravex.Windows.Behaviors.Controls
{
    public class PopupBehavior
    {
        #region Relocate

        public static readonly DependencyProperty RelocateProperty = DependencyProperty.RegisterAttached("Relocate", typeof(bool), typeof(PopupBehavior), new PropertyMetadata(OnRelocateFired));

        public static bool GetRelocate(DependencyObject obj)
        {
            return (bool)obj.GetValue(RelocateProperty);
        }

        public static void SetRelocate(DependencyObject obj, bool value)
        {
            obj.SetValue(RelocateProperty, value);
        }

        /// <summary>
        /// Runs on every change of Relocate. The repositioning handler checks GetRelocate itself,
        /// so setting the value to false stops repositioning without detaching the handler.
        /// </summary>
        private static void OnRelocateFired(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var popUp = depObject as Popup;
            var placementTarget = popUp?.PlacementTarget as FrameworkElement;
            if (placementTarget == null)
            {
                return;
            }

            // A single delegate instance is stored so that the Unloaded handlers can unsubscribe
            // exactly the delegate that was added.
            EventHandler relocateEventHandler = (sender, eventArgs) => OnRelocateLayoutUpdate(popUp);
            placementTarget.LayoutUpdated += relocateEventHandler;
            placementTarget.Unloaded += (sender, eventArgs) =>
            {
                var element = sender as FrameworkElement;
                if (element == null)
                {
                    return;
                }
                element.LayoutUpdated -= relocateEventHandler;
            };

            var window = placementTarget.TryFindParent<Window>();
            if (window == null)
            {
                return;
            }
            window.LocationChanged += relocateEventHandler;
            window.Unloaded += (sender, eventArgs) =>
            {
                var element = sender as FrameworkElement;
                if (element == null)
                {
                    return;
                }
                element.LayoutUpdated -= relocateEventHandler;
            };
        }

        private static void OnRelocateLayoutUpdate(Popup popUp)
        {
            if (popUp == null)
            {
                return;
            }

            if (!popUp.IsOpen)
            {
                return;
            }

            if (!GetRelocate(popUp))
            {
                return;
            }

            var r = new Random();
            // X gets a random fraction below 0.001, so each assignment gives PlacementRectangle a
            // new value. WPF then recomputes where the open popup sits. The 75 by 25 size is
            // fixed.
            popUp.PlacementRectangle = new Rect(new Point(r.NextDouble() / 1000, 0), new Size(75, 25));
        }

        #endregion

        #region OpenOnButtonClick

        public static readonly DependencyProperty OpenOnButtonClickProperty = DependencyProperty.RegisterAttached("OpenOnButtonClick", typeof(Popup), typeof(PopupBehavior), new PropertyMetadata(null, OnOpenOnButtonClickChanged));

        public static Popup GetOpenOnButtonClick(DependencyObject obj)
        {
            return (Popup)obj.GetValue(OpenOnButtonClickProperty);
        }

        public static void SetOpenOnButtonClick(DependencyObject obj, Popup value)
        {
            obj.SetValue(OpenOnButtonClickProperty, value);
        }

        private static void OnOpenOnButtonClickChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var button = depObject as Button;
            if (button == null)
            {
                return;
            }

            // The handler captures this Popup instance; clearing the property returns here without
            // registering anything.
            var popup = args.NewValue as Popup;
            if (popup == null)
            {
                return;
            }
            button.RegistControlEvent(ButtonBase.ClickEvent, () => OnOpenButtonClick(popup), false);
        }

        private static void OnOpenButtonClick(Popup popup)
        {
            if (popup == null)
            {
                return;
            }
            popup.IsOpen = true;
        }

        #endregion

        #region CloseOnButtonClick

        public static readonly DependencyProperty CloseOnButtonClickProperty = DependencyProperty.RegisterAttached("CloseOnButtonClick", typeof(Popup), typeof(PopupBehavior), new PropertyMetadata(null, OnCloseOnButtonClickChanged));

        public static Popup GetCloseOnButtonClick(DependencyObject obj)
        {
            return (Popup)obj.GetValue(CloseOnButtonClickProperty);
        }

        public static void SetCloseOnButtonClick(DependencyObject obj, Popup value)
        {
            obj.SetValue(CloseOnButtonClickProperty, value);
        }

        private static void OnCloseOnButtonClickChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var button = depObject as Button;
            if (button == null)
            {
                return;
            }
            var popup = args.NewValue as Popup;
            if (popup != null)
            {
                button.RegistControlEvent(ButtonBase.ClickEvent, () => OnCloseButtonClick(popup), false);
            }
        }

        private static void OnCloseButtonClick(Popup popup)
        {
            if (popup == null)
            {
                return;
            }
            popup.IsOpen = false;
        }

        #endregion

        #region AutoOpen

        public static readonly DependencyProperty AutoOpenProperty = DependencyProperty.RegisterAttached("AutoOpen", typeof(bool), typeof(PopupBehavior), new PropertyMetadata(false, OnAutoOpenChanged));

        /// <summary>
        /// Seconds after opening before the popup closes again. The default, int.MaxValue, means
        /// the popup never closes automatically.
        /// </summary>
        public static readonly DependencyProperty AutoOpenDelayProperty = DependencyProperty.RegisterAttached("AutoOpenDelay", typeof(int), typeof(PopupBehavior), new PropertyMetadata(int.MaxValue));

        public static bool GetAutoOpen(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoOpenProperty);
        }

        public static void SetAutoOpen(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoOpenProperty, value);
        }

        public static int GetAutoOpenDelay(DependencyObject obj)
        {
            return (int)obj.GetValue(AutoOpenDelayProperty);
        }

        public static void SetAutoOpenDelay(DependencyObject obj, int value)
        {
            obj.SetValue(AutoOpenDelayProperty, value);
        }

        private static void OnAutoOpenChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs args)
        {
            var popup = depObject as Popup;
            if (popup == null)
            {
                return;
            }

            // Only a change to true registers the Loaded handler; setting the value back to false
            // does not remove it.
            if (args.NewValue as bool? == true)
            {
                popup.RegistControlEvent(FrameworkElement.LoadedEvent, () => OnAutoOpen(popup), true);
            }
        }

        private static void OnAutoOpen(Popup popup)
        {
            if (popup == null)
            {
                return;
            }
            // The work runs off the UI thread, so every read or write of the popup goes through
            // Dispatcher.Invoke. For example, with AutoOpenDelay 5 the popup opens, waits 5 s,
            // then closes.
            System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                popup.Dispatcher.Invoke(() => popup.IsOpen = true);
                var delayInSeconds = popup.Dispatcher.Invoke(() => GetAutoOpenDelay(popup));
                if (delayInSeconds >= int.MaxValue)
                {
                    return;
                }
                // The delay is built as a TimeSpan of days, hours, minutes and seconds, so the
                // value is read in whole seconds.
                await System.Threading.Tasks.Task.Delay(new TimeSpan(0, 0, 0, delayInSeconds));
                popup.Dispatcher.Invoke(() => popup.IsOpen = false);
            }
            );
        }

        #endregion
    }
}
