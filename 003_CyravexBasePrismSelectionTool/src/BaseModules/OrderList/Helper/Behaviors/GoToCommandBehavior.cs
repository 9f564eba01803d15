/*
 * Attached property that, when set on a button, copies its new value into the button's
 * CommandParameter and then clears and restores the button's Command. Re-assigning Command makes
 * WPF re-check CanExecute against the new parameter.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper.Behaviors
{
  public class GoToCommandBehavior
  {
    public static readonly DependencyProperty CommandParameterProperty =
    DependencyProperty.RegisterAttached("CommandParameter", typeof(object),  typeof(GoToCommandBehavior), new PropertyMetadata(OnCommandParameterPropertyChanged));

    #region CommandParameterProperty               

    public static object GetCommandParameter(DependencyObject obj)
    {
      return obj.GetValue(CommandParameterProperty);
    }

    /// <summary>
    /// Targets that are not ButtonBase are ignored. The Command is saved before the two synchronous
    /// Dispatcher calls, which must run in this order. If the button has no command, both steps
    /// leave it null.
    /// </summary>
    private static void OnCommandParameterPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
    {
      ButtonBase button = target as ButtonBase;
      if (button == null) return;
      button.CommandParameter = args.NewValue;
      ICommand tempCommand = button.Command;
      button.Dispatcher.Invoke(() => button.Command = null);
      button.Dispatcher.Invoke(() => button.Command = tempCommand);
    }

    public static void SetCommandParameter(DependencyObject obj, object value)
    {
      obj.SetValue(CommandParameterProperty, value);
    }
    #endregion
  }
}
