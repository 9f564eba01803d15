/*
 * Read-only access to a content object and its parent view model.
 */
namespace Cyravex.Windows.Prism.Popup
{
    public interface IPopupPresenter
    {
        object Content
        {
            get;
        }

        IViewModelBase Parent
        {
            get;
        }
    }
}
