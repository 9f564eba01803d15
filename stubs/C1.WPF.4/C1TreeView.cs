// Stand-in for ComponentOne's C1TreeView and C1TreeViewItem (not served by any registry): a WPF tree view whose
// items are drag sources and which is a drop target of its own C1DragDropManager; the manager's DragOver and
// DragDrop are passed on with the manager as sender.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF
{
    public class C1TreeView : TreeView
    {
        public C1TreeView()
        {
            DragDropManager = new C1DragDropManager();
            DragDropManager.RegisterDropTarget(this);
            DragDropManager.DragOver += (sender, e) => DragOver?.Invoke(sender, e);
            DragDropManager.DragDrop += (sender, e) => DragDrop?.Invoke(sender, e);
        }

        public new event EventHandler<DragDropEventArgs> DragOver;

        public event EventHandler<DragDropEventArgs> DragDrop;

        internal C1DragDropManager DragDropManager { get; }

        /// <summary>
        /// The item of this tree under <paramref name="point"/>, a position relative to the window's root.
        /// </summary>
        public C1TreeViewItem GetNode(Point point)
        {
            var root = C1DragDropManager.RootOf(this);
            if (root == null)
            {
                return null;
            }

            for (var element = VisualTreeHelper.HitTest(root, point)?.VisualHit; element != null; element = VisualTreeHelper.GetParent(element))
            {
                var item = element as C1TreeViewItem;
                if (item != null)
                {
                    return item.TreeView == this ? item : null;
                }
            }
            return null;
        }

        protected override DependencyObject GetContainerForItemOverride() => new C1TreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is C1TreeViewItem;
    }

    public class C1TreeViewItem : TreeViewItem
    {
        public C1TreeViewItem()
        {
            Loaded += (sender, e) => TreeView?.DragDropManager.RegisterDragSource(this);
        }

        internal C1TreeView TreeView
        {
            get
            {
                var owner = ItemsControl.ItemsControlFromItemContainer(this);
                while (owner is C1TreeViewItem)
                {
                    owner = ItemsControl.ItemsControlFromItemContainer(owner);
                }
                return owner as C1TreeView;
            }
        }

        protected override DependencyObject GetContainerForItemOverride() => new C1TreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is C1TreeViewItem;
    }

    public static class VisualExtensions
    {
        public static GeneralTransform C1TransformToVisual(this Visual visual, Visual ancestorOrDescendant) => visual.TransformToVisual(ancestorOrDescendant);
    }
}
