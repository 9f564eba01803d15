using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.Model;
using Cyravex.Business.ProductDefinition.Model.Graphics;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects
{
  /// <summary>
  /// Details given for one device that are shown instead of the ones looked up for it.
  /// </summary>
  public class DeviceInformations
  {
    public string Description { get; set; }

    public Device Device { get; set; }

    public Graphic Graphic { get; set; }

    public IGraphicPresenterArea GraphicPresenter { get; set; }

    public IArticle MasterArticle { get; set; }

    public string Price { get; set; }

    public string Text { get; set; }
  }
}
