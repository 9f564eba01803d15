/*
 * Attached UpdatePropertySourceWhenEnterPressed names a dependency property whose binding is
 * pushed to its source when Enter is pressed. Setting it subscribes the element to PreviewKeyDown.
 * On Return, the handler finds that property's binding expression on the event source and calls
 * UpdateSource. Unless WithFocusMove is false, it then moves focus in the Right direction.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Cyravex.Windows.Behaviors
{
    public class InputBindingBehavior
    {
        #region 依存関係プロパティ

        /// <summary>
        /// <para>依存関係プロパティです。</para>
        /// <para>値にはUIElementの依存関係プロパティをセットしてください。</para>
        /// </summary>
        public static readonly DependencyProperty UpdatePropertySourceWhenEnterPressedProperty =
            DependencyProperty.RegisterAttached("UpdatePropertySourceWhenEnterPressed", typeof(DependencyProperty),
                typeof(InputBindingBehavior),
                new PropertyMetadata(null, OnUpdatePropertySourceWhenEnterPressedPropertyChanged));

        /// <summary>
        /// <para>依存関係プロパティです。</para>
        /// <para>値にtrue、またはfalseをセットしてください。</para>
        /// </summary>
        public static readonly DependencyProperty WithFocusMoveProperty =
            DependencyProperty.RegisterAttached("WithFocusMove",
                typeof(bool), typeof(InputBindingBehavior), new PropertyMetadata(true));

        #endregion

        #region 依存関系プロパティのGet/Set

        public static DependencyProperty GetUpdatePropertySourceWhenEnterPressed(DependencyObject dp)
        {
            return (DependencyProperty)dp.GetValue(UpdatePropertySourceWhenEnterPressedProperty);
        }

        public static bool GetWithFocusMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(WithFocusMoveProperty);
        }

        #endregion

        #region コールバック

        private static void OnPreviewKeyDown (object sender, KeyEventArgs e)
        {
            // Key.Return is the same key as Key.Enter. The event is not marked handled, so the
            // control still receives the key after the binding update.
            if (e.Key == Key.Return) {
                UpdateSourceOnBinding(e.Source as DependencyObject);
            }
        }

        /// <summary>
        /// Removing before adding means a change from one property to another leaves exactly one
        /// handler, and setting null only removes it.
        /// </summary>
        private static void OnUpdatePropertySourceWhenEnterPressedPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var sourceElement = target as UIElement;

            if (sourceElement == null)
                return;

            if (e.OldValue != null)
                sourceElement.PreviewKeyDown -= OnPreviewKeyDown;

            if (e.NewValue != null)
                sourceElement.PreviewKeyDown += OnPreviewKeyDown;
        }

        #endregion

        #region 依存関係プロパティの操作

        public static void SetUpdatePropertySourceWhenEnterPressed(DependencyObject dp, DependencyProperty value)
        {
            dp.SetValue(UpdatePropertySourceWhenEnterPressedProperty, value);
        }

        public static void SetWithFocusMove(DependencyObject obj, bool value)
        {
            obj.SetValue(WithFocusMoveProperty, value);
        }

        #endregion

        #region その他プロパティの操作

        private static void UpdateSourceOnBinding(DependencyObject source)
        {
            if (source == null)
                return;

            // The property is read from the event source, not from the element that subscribed. A
            // source without the attached value yields null, and nothing happens.
            var dpValue = GetUpdatePropertySourceWhenEnterPressed(source);
            if (dpValue == null)
                return;

            var element = source as UIElement;
            if (element == null)
                return;

            // GetBindingExpression returns null when that property has no Binding on the element;
            // in that case only the focus move can still happen.
            var binding = BindingOperations.GetBindingExpression(element, dpValue);
            if (binding != null)
                binding.UpdateSource();

            // WithFocusMove defaults to true, so focus moves unless it is explicitly set to false.
            if (GetWithFocusMove(source))
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));

        }

        #endregion
    }
}
