/*
 * Contract for objects whose change notifications can be switched on and off.
 */
namespace Cyravex.Collections.Specialized
{
    public interface INotificationSwitchable
    {
        bool NotificationEnabled { get; set; }
    }
}
