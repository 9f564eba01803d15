/*
 * Hosts popup controls inside the Grid named PART_PopupPanel from its template, and registers
 * itself with the manager of the IPopupService resolved through the service locator. It registers
 * on construction. On Unloaded it unregisters, clears its popups and waits for Loaded to register
 * again, so the manager only knows it while it is loaded. Add and Remove change the panel's
 * children, then shrink the panel to nothing when it is empty, or restore automatic size and focus
 * the first popup otherwise.
 */
using Cyravex.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Cyravex.Windows.Prism.Popup.Controls
{
    public class PopupsPresenter : Control
    {
        internal const string PopupPanel = "PART_PopupPanel";

        public static readonly DependencyProperty IsMasterProperty;
        private Grid _popupPanel;

        static PopupsPresenter()
        {
            IsMasterProperty = DependencyProperty.Register("IsMaster", typeof(bool), typeof(PopupsPresenter),
                new FrameworkPropertyMetadata(false));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupsPresenter), new FrameworkPropertyMetadata(typeof(PopupsPresenter)));
        }

        /// <summary>
        /// Registration happens here rather than on Loaded, so a missing popup service throws while
        /// the control is being constructed.
        /// </summary>
        public PopupsPresenter()
        {
            RegistOnPopupService();
            Unloaded += OnPopupsPresenterUnloaded;
        }

        [System.ComponentModel.Bindable(false)]
        public bool IsMaster
        {
            get { return (bool)GetValue(IsMasterProperty); }
            set { SetValue(IsMasterProperty, value); }
        }

        /// <summary>
        /// Relies on OnApplyTemplate having already set _popupPanel; before the template is
        /// applied, there is no panel to add to.
        /// </summary>
        public void Add(PopupControl popup)
        {
            if(popup == null)
                throw new ArgumentNullException("popup");

            _popupPanel.Children.Add(popup);

            UpdateVisibility(_popupPanel);
        }

        /// <summary>
        /// Throws when the template lacks a part of the given type and name, so a faulty template
        /// fails as soon as it is applied.
        /// </summary>
        private T GetTemplateChild<T>(string childName)
            where T : FrameworkElement
        {
            var childElement = GetTemplateChild(childName) as T;

            if(childElement == null)
                throw new Exception(string.Format("The template of {0} need a {1} with name '{2}'.", GetType(), typeof(T), childName));

            return childElement;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // popup panel
            _popupPanel = GetTemplateChild<Grid>(PopupPanel);
            UpdateVisibility(_popupPanel);
        }

        /// <summary>
        /// Swapping the handlers pairs each Unloaded with exactly one later Loaded, and that Loaded
        /// registers the presenter again.
        /// </summary>
        private void OnPopupsPresenterUnloaded(object sender, RoutedEventArgs args)
        {
            var popupsPresenter = sender as PopupsPresenter;
            if(popupsPresenter == null)
                return;

            popupsPresenter.Unloaded -= OnPopupsPresenterUnloaded;
            popupsPresenter.Loaded += OnPopupsPresenterLoaded;

            // get popup manager
            var popupService = ServiceLocator.Current.TryGetInstance<IPopupService>();

            if(popupService == null)
                throw new Exception(string.Format("no popup service defined in {0}.", "ServiceLocator"));

            // unregist if exist
            popupService.Manager.Unregist(this);

            // remove all child popups
            _popupPanel.Children.Clear();
        }

        private void OnPopupsPresenterLoaded(object sender, RoutedEventArgs args)
        {
            Loaded -= OnPopupsPresenterLoaded;
            RegistOnPopupService();
            Unloaded += OnPopupsPresenterUnloaded;
        }

        private void RegistOnPopupService()
        {
            var popupService = ServiceLocator.Current.TryGetInstance<IPopupService>();

            if(popupService == null)
                throw new Exception(string.Format("no popup service defined in {0}.", "ServiceLocator"));

            // register me
            popupService.Manager.Regist(this);
        }

        public void Remove(PopupControl popup)
        {
            if(popup == null)
                throw new ArgumentNullException("popup");

            _popupPanel.Children.Remove(popup);

            UpdateVisibility(_popupPanel);
        }

        /// <summary>
        /// Example: removing the last popup leaves Count at 0, so the panel becomes 0 by 0. Adding
        /// one sets NaN, which WPF treats as automatic size, and then focuses that popup.
        /// </summary>
        private void UpdateVisibility(Panel panel)
        {
            if(panel.Children.Count == 0)
            {
                panel.Height = 0;
                panel.Width = 0;
                return;
            }

            panel.Height = double.NaN;
            panel.Width = double.NaN;

            var firstChild = panel.Children.OfType<PopupControl>().FirstOrDefault();

            if(firstChild == null)
                return;

            // set current focus to first popup
            firstChild.Focus();
        }
    }
}
