/*
 * Checks and creates desktop shortcuts by name; description defaults to null.
 */
namespace Cyravex.Base.Services
{
    public interface IShortcutService
    {
        void CheckShortcut(string shortcutName);
        void CreateShortcutOnDesktop(string shortcutName, string applicationPath, string description = null);
    }
}
