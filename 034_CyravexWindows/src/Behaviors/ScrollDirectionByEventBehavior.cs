/*
 * Scrolls a ScrollViewer to one edge whenever a named event fires on an element, with the event
 * name, target viewer and edge all set through attached properties. Setting EventName subscribes
 * to the element's Loaded event. On Loaded, the event is found by reflection, hooked to a shared
 * static handler, and recorded in a static list. On Unloaded that recorded handler is removed
 * again. ScrollViewer and EventName must be set by the time Loaded fires, because registration
 * reads them only then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Behaviors {
    /// <summary>
    /// 対象ViewElementのイベント名、イベント発生時にスクロールする方向、スクロールバーを紐づける。
    /// </summary>
    public class ScrollDirectionByEventBehavior {
        /// <summary>
        /// Top and Bottom scroll vertically and Left and Right scroll horizontally. Top is the
        /// default value of DirectionProperty.
        /// </summary>
        public enum ScrollDirection {
            Top,
            Left,
            Bottom,
            Right,
        }

        /// <summary>
        /// View要素のイベントとそのイベントのハンドラーのリスト
        /// </summary>
        private static readonly IList<Tuple<FrameworkElement, EventInfo, Delegate>> ElementEventDelegate = new List<Tuple<FrameworkElement, EventInfo, Delegate>>();

        /// <summary>
        /// スクロールビュアー
        /// </summary>
        public static readonly DependencyProperty ScrollViewerProperty =
            DependencyProperty.RegisterAttached("ScrollViewer", typeof(ScrollViewer), typeof(ScrollDirectionByEventBehavior), new PropertyMetadata(null));

        /// <summary>
        /// イベント名
        /// </summary>
        public static readonly DependencyProperty EventNameProperty =
            DependencyProperty.RegisterAttached("EventName", typeof(string), typeof(ScrollDirectionByEventBehavior), new PropertyMetadata(OnEventNamePropertyChanged));

        /// <summary>
        /// スクロールの方向
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.RegisterAttached("Direction", typeof(ScrollDirection), typeof(ScrollDirectionByEventBehavior), new PropertyMetadata(ScrollDirection.Top));


        public static string GetEventName(DependencyObject obj) {
            return (string)obj.GetValue(EventNameProperty);
        }

        public static ScrollDirection GetDirection(DependencyObject obj) {
            return (ScrollDirection)obj.GetValue(DirectionProperty);
        }

        public static ScrollViewer GetScrollViewer(DependencyObject obj) {
            return (ScrollViewer)obj.GetValue(ScrollViewerProperty);
        }

        public static void SetEventName(DependencyObject obj, string value) {
            obj.SetValue(EventNameProperty, value);
        }

        public static void SetDirection(DependencyObject obj, ScrollDirection value) {
            obj.SetValue(DirectionProperty, value);
        }

        public static void SetScrollViewer(DependencyObject obj, ScrollViewer value) {
            obj.SetValue(ScrollViewerProperty, value);
        }

        /// <summary>
        /// Only transitions from null and to null matter here: a first name adds the Loaded
        /// handler, and clearing the name removes it. Changing from one name to another does
        /// nothing here, and the new name takes effect at the next Loaded. Clearing the name does
        /// not detach a handler that is already hooked; that happens on Unloaded.
        /// </summary>
        private static void OnEventNamePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
            // 対象がFrameworkElementであること
            FrameworkElement frameworkElement = dependencyObject as FrameworkElement;
            if (frameworkElement == null) {
                return;
            }

            var newElement = args.NewValue;
            var oldElement = args.OldValue;

            // 対象のイベント名をセットした時 イベント登録する
            if (newElement != null && oldElement == null) {
                frameworkElement.Loaded += OnFrameworkElementLoaded;
            }
            // 対象のイベント名を消した時はイベントを解除する
            else if (newElement == null && oldElement != null) {
                frameworkElement.Loaded -= OnFrameworkElementLoaded;
            }
        }

        private static void OnFrameworkElementLoaded(object sender, RoutedEventArgs e) {
            RegistEvents((FrameworkElement)sender);
        }

        private static void OnFrameworkElementUnloaded(object sender, RoutedEventArgs e) {
            UnregistEvents((FrameworkElement)sender);
        }

        /// <summary>
        /// イベントにスクロールする処理を登録する。
        /// </summary>
        /// <param name="frameworkElement">スクロールビュー</param>
        private static void RegistEvents(FrameworkElement frameworkElement) {
            if (frameworkElement == null) {
                throw new ArgumentNullException(nameof(frameworkElement));
            }

            // ScrollViewerプロパティが無ければ何もしない
            var scrollViewer = GetScrollViewer(frameworkElement);
            if (scrollViewer == null) {
                return;
            }

            // イベント名を取得して、どのイベントが対象か調べる
            string targetEventName = GetEventName(frameworkElement);

            // An empty name passes the null check in the callback above but ends the registration
            // here.
            if (string.IsNullOrEmpty(targetEventName)) {
                return;
            }

            // 対象のFrameworkElementに含まれるイベント一覧
            var eventInfos = frameworkElement.GetType().GetEvents();
            if (eventInfos.Any() == false) {
                return;
            }

            // 一致するとろのみ抽出した、１つのイベント情報（により大型）
            EventInfo eventInfo = eventInfos.FirstOrDefault(info => info.Name == targetEventName);
            if (null == eventInfo) {
                return;
            }

            // The handler is looked up by its name as a string, so renaming OnTargetEventFired
            // makes this null and silently turns the behavior off.
            var methodInfo = typeof(ScrollDirectionByEventBehavior).GetMethod("OnTargetEventFired",
                BindingFlags.Static | BindingFlags.NonPublic);

            // プライベートメソッドが見つからないければ何もしない。
            if (null == methodInfo) {
                return;
            }

            try {
                // ビュー要素に指定イベントのデリゲートを設定する
                var eventDelegate = Delegate.CreateDelegate(eventInfo.EventHandlerType, null, methodInfo);
                eventInfo.AddEventHandler(frameworkElement, eventDelegate);
                // The triple stores what UnregistEvents needs to remove exactly this delegate
                // later. The entry, and the element it holds, stay in the static list until that
                // happens.
                ElementEventDelegate.Add(new Tuple<FrameworkElement, EventInfo, Delegate>(frameworkElement, eventInfo, eventDelegate));

                // 非表示になた Viewのイベントを削除する
                // ※画面再生成時にイベントが消えてしまう対策
                frameworkElement.Unloaded += OnFrameworkElementUnloaded;
            } catch (Exception) {
                // 相違があれば、ここで落ちる
            }
        }

        /// <summary>
        /// Reads the viewer and direction at the moment the event fires, so changing either
        /// attached property after load takes effect on the next event without rehooking.
        /// </summary>
        private static void OnTargetEventFired(object sender, EventArgs e) {
            // 対象がFrameworkElementであること
            var frameworkElement = sender as FrameworkElement;
            if (frameworkElement == null) {
                return;
            }

            // スクロールビュアーを取得する
            var scrollViewer = GetScrollViewer(frameworkElement);
            if (scrollViewer == null) {
                return;
            }
            
            var direction = GetDirection(frameworkElement);
            switch (direction) {
                case ScrollDirection.Top:
                    scrollViewer.ScrollToTop();
                    break;

                case ScrollDirection.Left:
                    scrollViewer.ScrollToLeftEnd();
                    break;

                case ScrollDirection.Bottom:
                    scrollViewer.ScrollToBottom();
                    break;

                case ScrollDirection.Right:
                    scrollViewer.ScrollToRightEnd();
                    break;

                default:
                    // Reached only for a value outside the four members, such as an integer cast
                    // to ScrollDirection. The exception is then thrown from inside the event
                    // handler.
                    throw new Exception(string.Format("Unknown value of direction. (Value: {0})", direction));
            }
        }

        /// <summary>
        /// イベント登録を解除する
        /// </summary>
        private static void UnregistEvents(FrameworkElement frameworkElemen) {
            if (frameworkElemen == null) {
                throw new ArgumentNullException(nameof(frameworkElemen));
            }

            // Matches the element by reference and removes only the first entry for it. When there
            // is no entry, there is nothing to detach.
            var item = ElementEventDelegate.FirstOrDefault(entry => entry.Item1 == frameworkElemen);
            if (item == null) {
                return;
            }
            item.Item2.RemoveEventHandler(item.Item1, item.Item3);
            ElementEventDelegate.Remove(item);

            // もう一度、イベント登録を関する
            frameworkElemen.Unloaded -= OnFrameworkElementUnloaded;
        }
    }
}
