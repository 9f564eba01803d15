using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using C1.WPF.RichTextBox;

namespace Cyravex.Windows.Extensions.ComponentOne
{
  /// <summary>
  /// Extension implementations to UiElements
  /// </summary>
  public class UiElementExtensions
  {
    /// <summary>
    /// Registers a internal event at the given event and delegates it to the callback method
    /// </summary>
    /// <param name="autoUnregist"><c>true</c> If after execution of the event it should be detached automatically. By
    ///   default the value is <c>true</c></param>
    public static void RegistControlEvent(FrameworkElement element, String eventName, Action<object, EventArgs> callbackMethod, bool autoUnregist = true)
    {
      if (element == null) throw new ArgumentNullException("element");
      if (String.IsNullOrEmpty(eventName)) throw new ArgumentNullException("eventName");
      if (callbackMethod == null) throw new ArgumentNullException("callbackMethod");

      // Matches a public event by exact, case-sensitive name; an unknown name returns silently
      // without registering anything.
      var eventInfo = element.GetType().GetEvents().FirstOrDefault(info => info.Name == eventName);
      if (null == eventInfo) return;
      // Only EventHandler<RequestNavigateEventArgs> events get a matching typed delegate; every
      // other event gets the callback wrapped as a RoutedEventHandler. autoUnregist is passed on
      // in both cases.
      if (eventInfo.EventHandlerType == typeof(EventHandler<RequestNavigateEventArgs>))
      {
        global::Cyravex.Windows.UiElementExtensions.RegistEvent(element, eventInfo, new EventHandler<RequestNavigateEventArgs>(callbackMethod.Invoke), autoUnregist);
      }
      else
      {
        global::Cyravex.Windows.UiElementExtensions.RegistEvent(element, eventInfo, new RoutedEventHandler(callbackMethod.Invoke), autoUnregist);
      }
    }
  }
}
