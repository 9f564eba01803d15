/*
 * Lets a Popup opt into custom placement below its target. When UseCustomPosition is set to true,
 * a Loaded handler is attached. That handler switches the popup to PlacementMode.Custom and
 * installs a callback. The callback places the popup directly under the target and shifts it left
 * when it would overflow the right edge of the host window. The arrow element inside the popup is
 * shifted by the same amount, so it keeps pointing at the target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace Cyravex.Windows.Behaviors.Controls
{
    public class CustomPopupBehavior
    {
        #region Private Methods

        /// <summary>
        /// Works in the window's coordinates. For example, with a window 800 wide, a target at X
        /// 700 and a popup 200 wide, the distance of 100 is less than 200, so the shift is 200 -
        /// 100 + 10 = 110. The popup is then placed at X -110 relative to the target and at Y equal
        /// to the target height.
        /// </summary>
        private static CustomPopupPlacement[] GetPlacementPositions(Popup popup, Size popupsize, Size targetsize, Point offset)
        {
            var window = popup.PlacementTarget.TryFindParent<Window>();
            if (window == null)
            {
                // With no host window, no placement candidates are offered.
                return new CustomPopupPlacement[0];
            }

            var windowSize = new Point(window.ActualWidth, window.ActualHeight);
            var popupPosition = popup.PlacementTarget.TranslatePoint(new Point(0, 0), window);
            var popupPositionShift = new Point();

            if (windowSize.X - popupPosition.X < popupsize.Width)
            {
                var distX = windowSize.X - popupPosition.X;
                popupPositionShift.X = popupsize.Width - distX + 10;
            }

            UpdatePopupArrowPosition(popup, popupPositionShift.X);
            var customPopupPlacement = new CustomPopupPlacement(new Point(-popupPositionShift.X, targetsize.Height), PopupPrimaryAxis.Horizontal);

            return new CustomPopupPlacement[] { customPopupPlacement };
        }

        private static void UpdatePopupArrowPosition(Popup popup, double leftMargin)
        {
            // A StackPanel named PopupArrow is tried first, then a Polygon with that name. The 5
            // subtracted from the shift is applied to whichever one is found.
            FrameworkElement arrowElement = popup.Child.FindChild<StackPanel>("PopupArrow");
            if (arrowElement != null)
            {
                arrowElement.Margin = new Thickness(leftMargin - 5, 0, 0, 0);
                return;
            }

            arrowElement = popup.Child.FindChild<Polygon>("PopupArrow");
            if (arrowElement != null)
            {
                arrowElement.Margin = new Thickness(leftMargin - 5, 0, 0, 0);
            }
        }

        #endregion

        #region UseCustomPosition

        public static readonly DependencyProperty UseCustomPositionProperty =
            DependencyProperty.RegisterAttached("UseCustomPosition", typeof(bool), typeof(CustomPopupBehavior),
                new PropertyMetadata(OnUseCustomPositionChanged));

        public static bool GetUseCustomPosition(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseCustomPositionProperty);
        }

        private static void OnPopupLoaded(object sender, RoutedEventArgs args)
        {
            var popup = sender as Popup;
            if (popup == null)
            {
                return;
            }

            // Unsubscribes itself so the placement setup runs only once per popup.
            popup.Loaded -= OnPopupLoaded;
            popup.Placement = PlacementMode.Custom;
            popup.CustomPopupPlacementCallback = delegate (Size popupsize, Size targetsize, Point offset)
                                {
                                    return GetPlacementPositions(popup, popupsize, targetsize, offset);
                                };
        }

        private static void OnUseCustomPositionChanged(DependencyObject depObject,
                                                       DependencyPropertyChangedEventArgs args)
        {
            var popup = depObject as Popup;
            if (popup == null)
            {
                return;
            }

            if ((bool)args.NewValue)
            {
                popup.Loaded += OnPopupLoaded;
            }
            else
            {
                popup.Loaded -= OnPopupLoaded;
            }
        }

        public static void SetUseCustomPosition(DependencyObject obj, bool value)
        {
            obj.SetValue(UseCustomPositionProperty, value);
        }

        #endregion
    }
}
