/*
 * Attached ImageContent stores a FrameworkElement against an element. Its callback hooks Loaded
 * and returns the element itself. The Loaded handler unhooks itself and then writes the element
 * into its own ImageContent, so the value is set again once the element is loaded.
 */
using System.Windows;

namespace Cyravex.Windows.Behaviors
{
    /// <summary>
    /// 縮小表示をしているImageContorolのコピーボタンでクリップボードへのコピーを出来るようにする為の振舞い
    /// </summary>
    public class ImageClipBoardBehavior
    {
        public static readonly DependencyProperty ImageContentProperty =
            DependencyProperty.RegisterAttached("ImageContent", typeof(FrameworkElement), typeof(ImageClipBoardBehavior),
                                                new FrameworkPropertyMetadata(null, ImageContentFired));

        /// <summary>
        /// Returns null for a target that is not a FrameworkElement; otherwise it subscribes the
        /// target to Loaded and returns the target itself.
        /// </summary>
        private static object ImageContentFired(DependencyObject d, object basevalue)
        {
            var control = d as FrameworkElement;
            if (control == null)
                return null;
            control.Loaded += OnDataContextChanged;
            return control;
        }

        private static void OnDataContextChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            //DataContextの設定はVisual.Loadedイベントで実施されないと設定されていないので、
            //一度だけしか通らない様にしてから処理を実施する。
            //実施しないと処理を複数回準用する事になるので、Visual.Loadedを登録解除しておく
            ((FrameworkElement) sender).Loaded -= OnDataContextChanged;
            SetImageContent((FrameworkElement) sender, (FrameworkElement) sender);
        }

        public static FrameworkElement GetImageContent(DependencyObject obj)
        {
            return (FrameworkElement) obj.GetValue(ImageContentProperty);
        }
        public static void SetImageContent(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(ImageContentProperty, value);
        }


    }
}
