using System;
using JetBrains.Annotations;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core
{
    /// <summary>
    /// Provides the possibility to manipulate the content ot the context menu items through an event.
    /// To avoid Memory Leaks it is very important to dispose the event right after usage by subscribing a handler method.
    /// Do this by calling Dispose in the handler method.
    /// </summary>
    public class ContextMenuHelper
    {
        /// <summary>
        /// Static events, so subscribers stay referenced until Dispose clears them.
        /// </summary>
        [PublicAPI]
        public static event Action<ContextMenuAction, ActionSource, object> ExecuteContextAction;

        [PublicAPI]
        public static event Func<ContextMenuAction, ActionSource, object, bool?> CanExecuteContextAction;

        [PublicAPI]
        public static void Dispose()
        {
            ExecuteContextAction = null;
            CanExecuteContextAction = null;
        }

        public static void RaiseExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos = null)
        {
            if (ExecuteContextAction != null)
            {
                ExecuteContextAction(menuAction, source, additionalInfos);
            }
        }

        /// <summary>
        /// Returns the first non-null answer among the subscribers, in subscription order. With no
        /// subscriber, or when all return null, the result is false.
        /// </summary>
        public static bool RaiseCanExecuteContextAction(ContextMenuAction menuAction, ActionSource source, object additionalInfos = null)
        {
            // Für den Fall dass kein Eventhandler für das Ereignis vorhanden ist wird kurz eine Exception vermieden.
            if(CanExecuteContextAction == null)
            {
                return false;
            }

            // Es wird das Ergebnis des ersten Handlers zurückgeliefert, der einen Wert liefert.
            foreach (var handler in CanExecuteContextAction.GetInvocationList())
            {
                // DynamicInvoke wraps any exception a handler throws in a
                // TargetInvocationException.
                var result = handler.DynamicInvoke(menuAction, source, additionalInfos);
                if (result != null)
                {
                    return (bool)result;
                }
            }

            return false;
        }
    }
}
