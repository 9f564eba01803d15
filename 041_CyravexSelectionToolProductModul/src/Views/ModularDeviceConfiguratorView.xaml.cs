using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Cyravex.Windows.DragAndDrop;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Views
{
    /// <summary>
    /// The modular device configurator: the catalogue beside the configurator (product overview, unplugged
    /// articles). An element whose data context is an IDataSender (catalogue item, slot, unplugged article) is
    /// dragged with its data; the nearest element under the pointer whose data context is an IDataReceiver that can
    /// receive the data (slot, product overview, unplugged articles) takes the drop.
    /// </summary>
    public partial class ModularDeviceConfiguratorView : UserControl
    {
        private const string DataFormat = "ModularDeviceConfiguratorData";

        private Point _pressedAt;

        public ModularDeviceConfiguratorView()
        {
            InitializeComponent();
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
            _pressedAt = e.GetPosition(this);
        }

        /// <summary>
        /// A drag starts once the pressed pointer has moved the system's drag distance, so a click stays a click.
        /// </summary>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var moved = e.GetPosition(this) - _pressedAt;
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

            // Reading Data activates the slots that can take it (their CanReceiveData).
            var data = dataSender.Data;
            if (null == data)
            {
                return;
            }

            DragDrop.DoDragDrop(this, new DataObject(DataFormat, data), DragDropEffects.Move);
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
