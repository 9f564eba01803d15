/*
 * Picks the mall login presenter from the registered editions service: none when an edition is
 * enabled and IsEghEdition holds, otherwise a new MasterViewModel.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin.ViewModels;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.ServiceLocation;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.MallLogin
{
  public static class MallLoginFactory
  {
    public static IMallLoginPresenter GetMallLoginPresenter()
    {
      var editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();

      // If no editions service resolves, the default presenter is returned.
      if (editionsService != null && editionsService.IsSomeEditionEnable && editionsService.IsEghEdition)
      {
        return null;
      }
      
      return new MasterViewModel();
    }
  }
}
