/*
 * Lookless WPF control that exposes three bindable dependency properties: an item source, a create
 * command and the caption for the create button. It holds no logic beyond storing these values, so
 * all rendering and behaviour come from the style or template applied to it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Controls
{
    public class GhostListBox : Control
    {
        #region static fields and constants

        /// <summary>
        /// All three properties default to null, so the template sees no command, no source and no
        /// caption until bindings supply them.
        /// </summary>
        public static readonly DependencyProperty CreateCommandProperty = DependencyProperty.Register("CreateCommand",
            typeof (ICommand), typeof (GhostListBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof (IEnumerable), typeof (GhostListBox), new PropertyMetadata(null));

        public static readonly DependencyProperty ButtonCreateTextProperty = DependencyProperty.Register(
            "ButtonCreateText", typeof (string), typeof (GhostListBox), new PropertyMetadata(null));

        #endregion

        #region properties

        public string ButtonCreateText
        {
            get { return (string) GetValue(ButtonCreateTextProperty); }
            set { SetValue(ButtonCreateTextProperty, value); }
        }

        public ICommand CreateCommand
        {
            get { return (ICommand) GetValue(CreateCommandProperty); }
            set { SetValue(CreateCommandProperty, value); }
        }

        /// <summary>
        /// Typed as non-generic IEnumerable so any collection can be bound. The control never
        /// enumerates it itself.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable) GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        #endregion
    }
}
