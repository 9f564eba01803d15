/*
 * Provides an IGraphicPresenter for a source object and an image type.
 */
namespace Cyravex.Windows
{
    public interface IGraphicPresenterService
    {
        IGraphicPresenter GetGraphicPresenter(object source, string imageType);
    }
}
