/*
 * ContentControl wrapper for one list entry. It carries a remove command plus optional unit
 * information, a name and a NumberOptionViewModel, for its template to bind to. Its static
 * constructor makes the wrapper neither focusable nor a tab stop, and keys its default style on
 * its own type, so a theme style targeting ListElementControl is picked up instead of the
 * ContentControl style.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Controls
{
    public class ListElementControl : ContentControl
    {
        /// <summary>
        /// Runs once before the first instance exists. Overriding metadata here changes defaults
        /// for this type only. Keyboard navigation then skips the wrapper while controls inside its
        /// content can still take focus.
        /// </summary>
        static ListElementControl()
        {
            FocusableProperty.OverrideMetadata(typeof (ListElementControl),
                new FrameworkPropertyMetadata(false));
            IsTabStopProperty.OverrideMetadata(typeof (ListElementControl),
                new FrameworkPropertyMetadata(false));
            DefaultStyleKeyProperty.OverrideMetadata(typeof (ListElementControl),
                new FrameworkPropertyMetadata(typeof (ListElementControl)));
        }

        #region static fields and constants

        public static readonly DependencyProperty RemoveCommandProperty = DependencyProperty.Register("RemoveCommand",
            typeof (ICommand), typeof (ListElementControl), new PropertyMetadata(null));

        /// <summary>
        /// Holds a view model rather than a plain number. The empty PropertyMetadata leaves the
        /// default at null.
        /// </summary>
        public static readonly DependencyProperty UnitFactorProperty = DependencyProperty.Register("UnitFactor",
            typeof (NumberOptionViewModel), typeof (ListElementControl), new PropertyMetadata());

        public static readonly DependencyProperty UnitNameProperty = DependencyProperty.Register("UnitName",
            typeof (string), typeof (ListElementControl), new PropertyMetadata(null));

        #endregion

        #region properties

        public ICommand RemoveCommand
        {
            get { return (ICommand) GetValue(RemoveCommandProperty); }
            set { SetValue(RemoveCommandProperty, value); }
        }

        public string UnitName
        {
            get { return (string)GetValue(UnitNameProperty); }
            set { SetValue(UnitNameProperty, value); }
        }

        public NumberOptionViewModel UnitFactor
        {
            get { return (NumberOptionViewModel) GetValue(UnitFactorProperty); }
            set { SetValue(UnitFactorProperty, value); }
        }

        #endregion
    }
}
