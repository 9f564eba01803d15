/*
 * Attaches a bool flag to a FrameworkElement so that, once it is turned on, every Loaded event of
 * that element forces a layout pass and, for a DataGrid, also refreshes its item view. The
 * property-changed callback only wires up the Loaded handler, and the work happens later, when the
 * element loads.
 */
using System.Windows;
using System.Windows.Controls;
namespace Cyravex.Windows.Behaviors {
    public class ResizeBehavior {
        /// <summary>
        /// 起動後にリサイズが働かない場合に、今のサイズにUpdateする。
        /// </summary>
        public static readonly DependencyProperty ResizeAfterLoadedProperty =
        DependencyProperty.RegisterAttached("ResizeAfterLoaded", typeof(bool), typeof(ResizeBehavior), new PropertyMetadata(OnResizeFired));

        public static bool GetResizeAfterLoaded(DependencyObject obj) {
            return (bool)obj.GetValue(ResizeAfterLoadedProperty);
        }

        public static void SetResizeAfterLoaded(DependencyObject obj, bool value) {
            obj.SetValue(ResizeAfterLoadedProperty, value);
        }

        /// <summary>
        /// Subscribes to Loaded when the value goes from false, which is also the unset default for
        /// a bool, to true. A target that is not a FrameworkElement is ignored.
        /// </summary>
        private static void OnResizeFired(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs) {
            // イベントを起こしたのが目標オブジェクトでなければ何もしない
            var element = dependencyObject as FrameworkElement;
            if (element == null) {
                return;
            }
            // 設定値がなければ登録しない
            if (!GetResizeAfterLoaded(element)) {
                return;
            }
            // 新しい設定値：適応 で、古い設定値：未設定 または、 不適応　の場合　登録
            if (eventArgs.NewValue != null
                && eventArgs.OldValue != null && ((bool)eventArgs.OldValue) == false) {
                // FrameworkElementの設定値の変更を補足する
                element.Loaded += OnElementLoaded;
            }
            // 新し値が登録されていて、新しい値が不適応の場合 設定解除
            else if (eventArgs.NewValue != null
                && eventArgs.NewValue != null &&
                (bool)eventArgs.NewValue == false && eventArgs.OldValue != null) {
                element.Loaded -= OnElementLoaded;
            }
        }
        private static void OnElementLoaded(object sender, RoutedEventArgs e) {
            var targetElement = sender as FrameworkElement;
            if (targetElement == null) {
                return;
            }
            // Forces measure and arrange now, so the element picks up its current size. The
            // handler stays attached, so this repeats on every later Loaded, for example after the
            // element is re-added to the visual tree.
            targetElement.UpdateLayout();

            // もしSenderの値がDataGridだったら
            if (sender is DataGrid) {
                (sender as DataGrid).Items.Refresh();
            }
        }
    }
}
