/*
 * Shows fallback content over input controls and item lists while they are empty. Setting Content
 * subscribes the control to load, focus and value-change events. Each handler tests emptiness with
 * CanShowFallbackContent, then adds or removes a FallbackContentPresenter in the control's adorner
 * layer. ItemsControls are kept in a static map keyed by their ItemContainerGenerator so
 * item-change events can find their control. They are unhooked on Unloaded and hooked again on the
 * next Loaded. With FallbackViaTemplate set, the adorner layer is not used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using Cyravex.Windows.Controls.NumericUpDown;

namespace Cyravex.Windows.Behaviors.Watermark
{
    public class FallbackContentBehavior
    {
        public static readonly DependencyProperty FallbackViaTemplateProperty =
            DependencyProperty.RegisterAttached("FallbackViaTemplate",
                typeof (bool),
                typeof (FallbackContentBehavior),
                new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.RegisterAttached("Content",
                typeof (object),
                typeof (FallbackContentBehavior),
                new FrameworkPropertyMetadata(null, OnContentChanged));

        /// <summary>
        /// Maps each ItemContainerGenerator to its ItemsControl, because ItemsChanged is raised by
        /// the generator, not the control; being static, it keeps entries until
        /// OnItemsControlUnloaded removes them.
        /// </summary>
        private static readonly Dictionary<object, ItemsControl> ItemsWithFallback =
            new Dictionary<object, ItemsControl>();

        /// <summary>
        /// Returns false for null; otherwise it tells whether the control holds no value, by the
        /// rule for its type.
        /// </summary>
        private static bool CanShowFallbackContent(Control control)
        {
            if (control == null)
            {
                return false;
            }
            var visible = false;
            // ComboBox is also an ItemsControl, so it is tested before the ItemsControl branch,
            // where it would be judged by its items instead of its text.
            if (control is ComboBox)
            {
                // Only an exactly empty ComboBox text counts; a null Text does not show the
                // fallback.
                visible = string.Empty == ((ComboBox) control).Text;
            }
            else if (control is TextBox)
            {
                visible = string.IsNullOrEmpty(((TextBox) control).Text);
            }
            else if (control is PasswordBox)
            {
                visible = string.IsNullOrEmpty(((PasswordBox) control).Password);
            }
            else if (control is ItemsControl)
            {
                // An ItemsControl counts as empty with no items or with no ItemsSource, e.g. items
                // added directly to Items while ItemsSource is null still show the fallback.
                visible = ((ItemsControl) control).Items.Count == 0 || ((ItemsControl) control).ItemsSource == null;
            }
            else if (control is NumericUpDownControl)
            {
                visible = string.IsNullOrEmpty(((NumericUpDownControl) control).NummericValue);
            }

            // Any other control type gives false, so it never shows fallback content.
            return visible;
        }

        public static object GetContent(DependencyObject d)
        {
            return d.GetValue(ContentProperty);
        }

        public static bool GetFallbackViaTemplate(DependencyObject obj)
        {
            return (bool) obj.GetValue(FallbackViaTemplateProperty);
        }

        private static void HiddenFallbackContent(UIElement control)
        {
            if (control == null)
            {
                return;
            }
            // This check sits in both the show and the hide path, so with FallbackViaTemplate set
            // the adorner layer is never touched.
            if (GetFallbackViaTemplate(control))
            {
                // bypass the adorner, when the fallback content should get defined through the control control template.
                return;
            }
            // Every FallbackContentPresenter adorning the control is hidden and removed; adorners
            // of other types stay.
            var layer = AdornerLayer.GetAdornerLayer(control);
            var adorners = layer?.GetAdorners(control);
            if (adorners == null)
            {
                return;
            }
            foreach (var presenter in adorners.OfType<FallbackContentPresenter>())
            {
                presenter.Visibility = Visibility.Hidden;
                layer.Remove(presenter);
            }
        }

        /// <summary>
        /// Called by the ItemsSource descriptor; setting ItemsSource to null or to an empty source
        /// shows the fallback, and a source with items hides it.
        /// </summary>
        private static void ItemsSourceChanged(object sender, System.EventArgs e)
        {
            var control = sender as ItemsControl;
            if (control == null)
            {
                return;
            }
            if (CanShowFallbackContent(control))
            {
                VisibleFallbackContent(control);
            }
            else
            {
                HiddenFallbackContent(control);
            }
        }

        private static void OnContentChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs args)
        {
            var control = dObj as Control;
            if (control == null)
            {
                return;
            }
            // LostKeyboardFocus reuses the Loaded handler below, since both only need to show the
            // fallback when the control is empty.
            control.Loaded += OnControlLoaded;
            // Each text-like control returns after its own subscriptions, so only a control
            // matching none of them reaches the ItemsControl setup; ComboBox is tested first
            // because it is also an ItemsControl.
            if (dObj is ComboBox)
            {
                control.GotKeyboardFocus += OnControlGotFocus;
                control.LostKeyboardFocus += OnControlLoaded;
                return;
            }
            if (dObj is TextBox)
            {
                control.GotKeyboardFocus += OnControlGotFocus;
                control.LostKeyboardFocus += OnControlLoaded;
                ((TextBox) control).TextChanged += OnTextChanged;
                return;
            }
            if (dObj is PasswordBox)
            {
                control.GotKeyboardFocus += OnControlGotFocus;
                control.LostKeyboardFocus += OnControlLoaded;
                ((PasswordBox) control).PasswordChanged += OnPasswordChanged;
                return;
            }
            if (dObj is NumericUpDownControl)
            {
                control.GotKeyboardFocus += OnControlGotFocus;
                control.LostKeyboardFocus += OnControlLoaded;
                ((NumericUpDownControl) control).NummericValueChanged += OnNummericValueChanged;
                return;
            }
            var itemsControl = dObj as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            itemsControl.ItemContainerGenerator.ItemsChanged += OnItemsChanged;
            // The indexer replaces the entry if the same ItemsControl gets Content a second time.
            ItemsWithFallback[itemsControl.ItemContainerGenerator] = itemsControl;
            // Removing before adding keeps a single Unloaded subscription when Content is set more
            // than once.
            itemsControl.Unloaded -= OnItemsControlUnloaded;
            itemsControl.Unloaded += OnItemsControlUnloaded;
            // ItemsSource changes raise no routed event, so a DependencyPropertyDescriptor
            // value-changed callback is used; OnItemsControlUnloaded removes it again.
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                itemsControl.GetType()).AddValueChanged(itemsControl, ItemsSourceChanged);
        }

        private static void OnControlGotFocus(object sender, RoutedEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }
            // Focus only hides the fallback when the control has a value; an empty focused control
            // keeps it until a value is entered.
            if (!CanShowFallbackContent(control))
            {
                HiddenFallbackContent(control);
            }
        }

        private static void OnControlLoaded(object sender, RoutedEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }
            if (CanShowFallbackContent(control))
            {
                VisibleFallbackContent(control);
            }
        }

        private static void OnItemsControlUnloaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            // Dropping the map entry and the descriptor callback on unload releases the static
            // references to the control; the Loaded handler added below restores both if the
            // control comes back.
            ItemsWithFallback.Remove(itemsControl.ItemContainerGenerator);
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                itemsControl.GetType()).RemoveValueChanged(itemsControl, ItemsSourceChanged);
            itemsControl.Loaded -= OnItemsControlReloaded;
            itemsControl.Loaded += OnItemsControlReloaded;
        }

        private static void OnItemsControlReloaded(object sender, RoutedEventArgs e)
        {
            var itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            // The handler detaches itself, so the rehook runs once per unload.
            itemsControl.Loaded -= OnItemsControlReloaded;
            ItemsWithFallback[itemsControl.ItemContainerGenerator] = itemsControl;
            System.ComponentModel.DependencyPropertyDescriptor.FromProperty(
                ItemsControl.ItemsSourceProperty,
                itemsControl.GetType()).AddValueChanged(itemsControl, ItemsSourceChanged);
        }

        private static void OnItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            ItemsControl itemsControl;
            // Generators not in the map, e.g. those of an unloaded control, are ignored.
            if (ItemsWithFallback.TryGetValue(sender, out itemsControl))
            {
                if (CanShowFallbackContent(itemsControl))
                {
                    VisibleFallbackContent(itemsControl);
                }
                else
                {
                    HiddenFallbackContent(itemsControl);
                }
            }
        }

        private static void OnNummericValueChanged(object sender, string s)
        {
            var control = sender as NumericUpDownControl;
            if (control == null)
            {
                return;
            }
            if (CanShowFallbackContent(control))
            {
                VisibleFallbackContent(control);
            }
            else
            {
                HiddenFallbackContent(control);
            }
        }

        private static void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var control = sender as PasswordBox;
            if (control == null)
            {
                return;
            }
            if (CanShowFallbackContent(control))
            {
                VisibleFallbackContent(control);
            }
            else
            {
                HiddenFallbackContent(control);
            }
        }

        /// <summary>
        /// Each change checks emptiness again, so typing the first character removes the presenter
        /// and clearing the text adds a new one.
        /// </summary>
        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var control = sender as TextBox;
            if (control == null)
            {
                return;
            }
            if (CanShowFallbackContent(control))
            {
                VisibleFallbackContent(control);
            }
            else
            {
                HiddenFallbackContent(control);
            }
        }

        public static void SetContent(DependencyObject d, object value)
        {
            d.SetValue(ContentProperty, value);
        }

        public static void SetFallbackViaTemplate(DependencyObject obj, bool value)
        {
            obj.SetValue(FallbackViaTemplateProperty, value);
        }

        /// <summary>
        /// Replaces any existing presenter with a new one on every call, unless the template shows
        /// the fallback content.
        /// </summary>
        private static void VisibleFallbackContent(UIElement control)
        {
            if (control == null)
            {
                return;
            }
            if (GetFallbackViaTemplate(control))
            {
                // bypass the adorner, when the fallback content should get defined through the control control template.
                return;
            }
            // Removing existing presenters first keeps a second presenter from stacking when the
            // show path runs again, e.g. on each loss of focus.
            HiddenFallbackContent(control);
            var layer = AdornerLayer.GetAdornerLayer(control);
            // when the control is not loaded, the layer could be null
            layer?.Add(new FallbackContentPresenter(control, GetContent(control)));
        }
    }
}
