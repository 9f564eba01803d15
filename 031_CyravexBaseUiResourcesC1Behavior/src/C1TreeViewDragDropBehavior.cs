/*
 * Adds drag-and-drop reordering to a C1TreeView by turning drop gestures into a bound ICommand
 * call. Setting DropCommand creates or reuses one behavior instance per tree view, held in a
 * static dictionary, and hooks its DragOver, DragDrop and Unloaded handlers. During a drag,
 * DragOver hides the library's built-in markers and shows the optional DropMark element on the
 * drag manager's canvas, with a DropArguments object as its DataContext. DragOver allows a Move
 * only when the command's CanExecute accepts those arguments, and Drop later runs Execute with
 * freshly computed arguments. On Unloaded the instance unhooks itself and leaves the dictionary,
 * and the next Loaded rebuilds the wiring.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using C1.WPF;

namespace Cyravex.Base.UiResources.C1.Behaviors
{
    public class C1TreeViewDragDropBehavior
    {
        /// <summary>
        /// The command receives a DropArguments object in both CanExecute and Execute; each change
        /// of this value re-wires the tree view's handlers.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof( ICommand ), typeof( C1TreeViewDragDropBehavior ), new PropertyMetadata(null, OnDropCommandPropertyChanged));

        /// <summary>
        /// Its change callback does nothing, because OnDragOver reads the current element afresh on
        /// every drag move.
        /// </summary>
        public static readonly DependencyProperty DropMarkProperty =
            DependencyProperty.RegisterAttached("DropMark", typeof( FrameworkElement ), typeof( C1TreeViewDragDropBehavior ), new PropertyMetadata(null,OnDropMarkPropertyChanged));

        /// <summary>
        /// Maps each wired tree view to its single behavior instance; entries are added lazily and
        /// removed in OnUnloaded.
        /// </summary>
        private static readonly Dictionary<C1TreeView, C1TreeViewDragDropBehavior> Instances = new Dictionary<C1TreeView, C1TreeViewDragDropBehavior>();
        private C1TreeView _treeView;

        /// <summary>
        /// Unhooking before hooking keeps repeated command changes from stacking duplicate handlers
        /// on the same tree view.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d)
        {
            var treeView = d as C1TreeView;
            if (treeView == null)
            {
                return;
            }

            var behavior = GetAttachedBehavior(treeView);
            behavior.CleanUp(treeView);
            behavior.Initialize(treeView);
        }

        private void CleanUp(C1TreeView treeView)
        {
            treeView.Unloaded -= OnUnloaded;
            treeView.DragOver -= OnDragOver;
            treeView.DragDrop -= OnDrop;
        }

        /// <summary>
        /// The instance is created on first use, so this never returns null for a given tree view.
        /// </summary>
        private static C1TreeViewDragDropBehavior GetAttachedBehavior(C1TreeView treeView)
        {
            if (!Instances.ContainsKey(treeView))
            {
                Instances[treeView] = new C1TreeViewDragDropBehavior { _treeView = treeView };
            }
            return Instances[treeView];
        }

        private void Initialize(C1TreeView treeView)
        {
            _treeView = treeView;
            _treeView.Unloaded += OnUnloaded;
            _treeView.DragOver += OnDragOver;
            _treeView.DragDrop += OnDrop;
        }

        /// <summary>
        /// The sender must be the C1DragDropManager, because its canvas and markers are used below;
        /// any other sender throws.
        /// </summary>
        private void OnDragOver(object sender, DragDropEventArgs e)
        {
            var dragDropManager = sender as C1DragDropManager;
            if( dragDropManager == null )
            {
                throw new System.ArgumentException( "source is not a C1DragDropManager." );
            }

            dragDropManager.TargetMarker.Visibility = Visibility.Collapsed;
            dragDropManager.SourceMarker.Visibility = Visibility.Collapsed;

            FrameworkElement dropMark = GetDropMark( _treeView );
            if( dropMark != null )
            {
                // The mark is added to the canvas only once; later calls reuse the element that is
                // already parented.
                if( dropMark.Parent == null )
                {
                    dragDropManager.Canvas.Children.Add( dropMark );
                }

                // The DataContext may be null when the hover position is not a valid drop, which
                // lets the mark's bindings react to that.
                dropMark.DataContext = GetDropArguments( e );
                dropMark.Visibility = Visibility.Collapsed;
            }

            // The effect defaults to None, so only a drop accepted by IsValidDrop is marked as
            // Move, which OnDrop then checks.
            e.Effect = DragDropEffect.None;

            if( dropMark != null )
            {
                SetDropMarkPosition(e, dragDropManager, dropMark);
            }

            if( !IsValidDrop(e) )
            {
                return;
            }
            e.Effect = DragDropEffect.Move;
        }

        /// <summary>
        /// Puts the mark on the top or bottom edge of the hovered item, whichever half the pointer
        /// is in: for a 30-pixel item with the pointer at Y=20, 20 &gt; 15, so the mark goes 30
        /// pixels down to the bottom edge. This split uses halves, while GetInsertPosition uses
        /// fifths, so a middle-zone Inside position still shows the mark on the nearer edge.
        /// </summary>
        private void SetDropMarkPosition(DragDropEventArgs e, C1DragDropManager dragDropManager, FrameworkElement dropMark)
        {
            C1TreeViewItem target = _treeView.GetNode( e.GetPosition( null ) );
            if( target == null )
            {
                return;
            }

            Point position =
                target.C1TransformToVisual( dragDropManager.Canvas )
                    .Transform( new Point() );
            Point relativeTargetPosition = e.GetPosition( target );
            if( relativeTargetPosition.Y > target.RenderSize.Height / 2 )
            {
                position.Y += target.RenderSize.Height;
            }

            dropMark.SetValue( Canvas.LeftProperty, position.X );
            dropMark.SetValue( Canvas.TopProperty, position.Y );
            dropMark.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns null when there is no dragged item, no item under the pointer, the item is
        /// dropped on itself, or either item has a null DataContext.
        /// </summary>
        private DropArguments GetDropArguments(DragDropEventArgs e)
        {
            C1TreeViewItem target = _treeView.GetNode( e.GetPosition( null ) );
            var source = e.DragSource as C1TreeViewItem;

            if ((source == null) || (target == null) || Equals(source, target))
            {
                return null;
            }

            object targetData = target.DataContext;
            object sourceData = source.DataContext;

            if (sourceData == null || targetData == null)
            {
                return null;
            }

            InsertPositions insertPosition = GetInsertPosition(e, target);
            return new DropArguments(sourceData, targetData, insertPosition);
        }

        /// <summary>
        /// The top fifth of the target's height means Before, the bottom fifth means After, and the
        /// rest means Inside: for a height of 50, Y &lt; 10 gives Before, Y &gt; 40 gives After,
        /// and Y = 10 or Y = 40 gives Inside.
        /// </summary>
        private static InsertPositions GetInsertPosition(DragDropEventArgs e, C1TreeViewItem target)
        {
            double position = e.GetPosition(target).Y;
            double height = target.RenderSize.Height;
            if (position < height / 5)
            {
                return InsertPositions.Before;
            }
            if (position > height / 5 * 4)
            {
                return InsertPositions.After;
            }
            return InsertPositions.Inside;
        }

        /// <summary>
        /// A drop is valid only when a command is bound, arguments exist, and the command's
        /// CanExecute accepts them.
        /// </summary>
        private bool IsValidDrop(DragDropEventArgs e)
        {
            var args = GetDropArguments(e);
            ICommand command = GetDropCommand(_treeView);
            if (command == null)
            {
                return false;
            }
            return (args != null) && command.CanExecute(args);
        }

        /// <summary>
        /// Depends on OnDragOver having set the effect to Move, and recomputes the arguments at the
        /// drop point before calling Execute.
        /// </summary>
        private void OnDrop(object source, DragDropEventArgs e)
        {
            if (e.Effect != DragDropEffect.Move)
            {
                return;
            }

            DropArguments args = GetDropArguments(e);
            if (args == null)
            {
                return;
            }

            ICommand command = GetDropCommand(_treeView);
            if (command == null)
            {
                return;
            }
            command.Execute(args);
        }

        /// <summary>
        /// After unhooking, the instance subscribes to Loaded so that reattaching the tree view to
        /// the visual tree restores drag-and-drop.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CleanUp(_treeView);
            if (Instances.ContainsKey(_treeView))
            {
                Instances.Remove(_treeView);
            }
            _treeView.Loaded += OnLoaded;
        }

        /// <summary>
        /// The Loaded handler removes itself first so it runs once; OnCommandChanged then creates a
        /// new instance, since this one has already been removed from the dictionary.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _treeView.Loaded -= OnLoaded;
            OnCommandChanged(_treeView);
        }

        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        private static void OnDropCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            OnCommandChanged(d);
        }

        public static void SetDropCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DropCommandProperty, value);
        }

        public static FrameworkElement GetDropMark(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(DropMarkProperty);
        }

        private static void OnDropMarkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public static void SetDropMark(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(DropMarkProperty, value);
        }
    }
}
