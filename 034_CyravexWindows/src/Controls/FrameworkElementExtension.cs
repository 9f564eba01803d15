/*
 * Runs an action on a FrameworkElement now if it is already loaded, otherwise on its next Loaded
 * event.
 */
using System;
using System.Windows;

namespace Cyravex.Windows.Controls
{
	public static class FrameworkElementExtension
	{
		public static void ActionAfterLoaded<T>(this T element, Action<T> action)
			where T : FrameworkElement
		{
			if (element.IsLoaded)
			{
				action.Invoke(element);
			}
			else
			{
				RoutedEventHandler handler = null;
				handler = (sender, e) =>
				{
					// The handler detaches itself, so the action runs only once.
					element.Loaded -= handler;
					action(element);
				};

				element.Loaded += handler;
			}
		}
	}
}
