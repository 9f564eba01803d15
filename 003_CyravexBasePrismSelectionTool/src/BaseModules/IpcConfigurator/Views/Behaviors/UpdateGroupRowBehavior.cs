/*
 * Refreshes a C1DataGrid group row each time its rows are collapsed, for group row presenters
 * whose attached ByCollapsed flag is true. Turning the flag on hooks the presenter's Loaded event.
 * On load, the handler subscribes to the presenter's group row and hooks Unloaded, which undoes
 * both. The flag is read again on every visibility change, so clearing it later stops the refresh
 * even while the handler is still subscribed.
 */
using System;
using System.Windows;
using C1.WPF;
using C1.WPF.DataGrid;


namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Views.Behaviors
{

    class UpdateGroupRowBehavior
    {

        #region Dependency Properties

        /// <summary>
        /// Only a DataGridGroupRowPresenter reacts; on any other object the value is stored but has
        /// no effect.
        /// </summary>
        public static readonly DependencyProperty ByCollapsedProperty = DependencyProperty.RegisterAttached(
            "ByCollapsed", typeof(bool), typeof(UpdateGroupRowBehavior), new PropertyMetadata(false, OnByCollapsedPropertyChanged));

        #endregion

        #region public methods

        public static bool GetByCollapsed(DependencyObject obj)
        {
            return (bool)obj.GetValue(ByCollapsedProperty);
        }

        #endregion

        #region private methods

        private static void OnByCollapsedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            DataGridGroupRowPresenter presenter = dependencyObject as DataGridGroupRowPresenter;

            if (presenter == null)
            {
                return;
            }

            bool newValue = (bool) args.NewValue;
            bool oldValue = (bool) args.OldValue;

            // Acts only on false-to-true and true-to-false transitions.
            if (newValue && !oldValue)
            {
                presenter.Loaded += RegistEvents;
            }
            else if (!newValue & oldValue)
            {
                presenter.Loaded -= RegistEvents;
            }
        }

        private static void OnGroupRowsVisibilityChanged(object sender, PropertyChangedEventArgs<Visibility> args)
        {
            DataGridGroupRow groupRow = sender as DataGridGroupRow;

            if (groupRow == null || groupRow.Presenter == null)
            {
                return;
            }

            // Read on each event, so the flag's value at the moment of the toggle decides.
            if (!GetByCollapsed(groupRow.Presenter))
            {
                return;
            }

            // Only a collapse triggers Refresh; expanding, or a change to Hidden, does nothing.
            if (Visibility.Collapsed == args.NewValue)
            {
                groupRow.Refresh(true, true, true);
            }
        }

        private static void RegistEvents(object sender, RoutedEventArgs args)
        {
            DataGridGroupRowPresenter presenter = sender as DataGridGroupRowPresenter;

            if (presenter == null)
            {
                throw new ArgumentNullException("sender");
            }

            // A presenter whose Row is not a group row at load gets no handler, and its Unloaded
            // event is not hooked.
            DataGridGroupRow groupRow = presenter.Row as DataGridGroupRow;

            if (groupRow == null)
            {
                return;
            }

            groupRow.GroupRowsVisibilityChanged += OnGroupRowsVisibilityChanged;
            presenter.Unloaded += UnregistEvents;
        }

        public static void SetByCollapsed(DependencyObject obj, bool value)
        {
            obj.SetValue(ByCollapsedProperty, value);
        }

        private static void UnregistEvents(object sender, RoutedEventArgs args)
        {
            DataGridGroupRowPresenter presenter = sender as DataGridGroupRowPresenter;

            if (presenter == null)
            {
                throw new ArgumentNullException("sender");
            }

            // The group row is looked up again from the presenter at unload rather than remembered
            // from load.
            DataGridGroupRow groupRow = presenter.Row as DataGridGroupRow;

            if (groupRow == null)
            {
                return;
            }

            groupRow.GroupRowsVisibilityChanged -= OnGroupRowsVisibilityChanged;
            presenter.Unloaded -= UnregistEvents;
        }

        #endregion

    }

}
