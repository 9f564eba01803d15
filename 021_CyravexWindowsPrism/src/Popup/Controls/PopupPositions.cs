/*
 * The two placement values a popup's Position property can take.
 */
namespace Cyravex.Windows.Prism.Popup.Controls
{
    public enum PopupPositions
    {
        Full,
        Center
    }
}
