using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Cyravex.Windows.DragAndDrop
{
    /// <summary>
    /// Drag and drop service of a control (XamlRenderer creates one on its first render and keeps it; the network
    /// and modular device configurators attach one to their view). An element whose data context is an IDataSender
    /// is dragged with its data; the nearest element under the pointer whose data context is an IDataReceiver that
    /// can receive the data takes the drop.
    /// </summary>
    public class DragAndDropService
    {
        private const string DataFormat = "Cyravex.Windows.DragAndDrop.Data";

        private UIElement _view;

        private Point _pressedAt;

        /// <summary>
        /// Lets the view start drags and take drops.
        /// </summary>
        public void Attach(UIElement view)
        {
            _view = view;
            view.AllowDrop = true;
            view.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            view.PreviewMouseMove += OnPreviewMouseMove;
            view.DragOver += OnDragOver;
            view.Drop += OnDrop;
        }

        /// <summary>
        /// The data contexts of the element and of its parents, nearest first.
        /// </summary>
        private static IEnumerable<object> DataContexts(object source)
        {
            var element = source as DependencyObject;
            while (null != element)
            {
                var dataContext = (element as FrameworkElement)?.DataContext;
                if (null != dataContext)
                {
                    yield return dataContext;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
        }

        private static T FindAncestor<T>(object source) where T : DependencyObject
        {
            var element = source as Visual;
            while (null != element && !(element is T))
            {
                element = VisualTreeHelper.GetParent(element) as Visual;
            }
            return element as T;
        }

        private static IDataReceiver FindReceiver(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormat))
            {
                return null;
            }

            var data = e.Data.GetData(DataFormat);
            return DataContexts(e.OriginalSource).OfType<IDataReceiver>().FirstOrDefault(receiver => receiver.CanReceiveData(data));
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _pressedAt = e.GetPosition(_view);
        }

        /// <summary>
        /// A drag starts once the pressed pointer has moved the system's drag distance, so a click stays a click.
        /// </summary>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var moved = e.GetPosition(_view) - _pressedAt;
            if (e.LeftButton != MouseButtonState.Pressed || null != FindAncestor<ScrollBar>(e.OriginalSource) ||
                (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                 System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }

            var dataSender = DataContexts(e.OriginalSource).OfType<IDataSender>().FirstOrDefault();
            if (null == dataSender || !dataSender.HasData)
            {
                return;
            }

            // Reading Data activates the receivers that can take it (their CanReceiveData); a slot holding only
            // accessories gives none.
            var data = dataSender.Data;
            if (null == data)
            {
                return;
            }

            DragDrop.DoDragDrop(_view, new DataObject(DataFormat, data), DragDropEffects.Move);
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = null != FindReceiver(e) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var receiver = FindReceiver(e);
            if (null != receiver)
            {
                receiver.ReceiveData(e.Data.GetData(DataFormat));
            }
            e.Handled = true;
        }
    }
}
