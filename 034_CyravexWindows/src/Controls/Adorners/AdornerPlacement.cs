/*
 * Two placement choices for an adorner, inside or outside its element.
 */
namespace Cyravex.Windows.Controls.Adorners
{
    public enum AdornerPlacement
    {
        Inside,
        Outside
    }
}
