/*
 * Chooses the article property filter for a device type ID. Four device types get a filter class
 * of their own, and the rest share the configurable filter with a list of filter actions.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
  public class ArticlePropertyFilterFactory
  {
    /// <summary>
    /// Returns a new filter on each call. Eco, EcoPn, both LOGO types, S7-300 and S7-400 share the
    /// sum current and 24 V DC infeed actions. S7-1200 gets sum current only, and S7-1500 and MP
    /// get the variants for those two. Any other ID gets a filter with no actions, which keeps
    /// every property whose condition holds and leaves it unchanged.
    /// </summary>
    public static IArticlePropertyFilter GetArticlePropertyFilter(string deviceTypeId)
    {
      switch (deviceTypeId)
      {
        case DeviceTypes.IoSystems.S:
          return new ArticlePropertyFilterEt200S();
        case DeviceTypes.IoSystems.Sp:
          return new ArticlePropertyFilterEt200Sp();
        case DeviceTypes.IoSystems.Pro:
          return new ArticlePropertyFilterEt200Pro();
        case DeviceTypes.IoSystems.M:
          return new ArticlePropertyFilterEt200M();
        case DeviceTypes.IoSystems.Siplus_Hcs4200:
          return new ArticlePropertFilterHcs4200();
        case DeviceTypes.IoSystems.Eco:
        case DeviceTypes.IoSystems.EcoPn:
        case DeviceTypes.Controller.LOGO8:
        case DeviceTypes.Controller.LOGO:
        case DeviceTypes.Controller.S300:
        case DeviceTypes.Controller.S400:
          return new ConfigurableArticlePropertiesFilter(new []{FilterActions.SumCurrent, FilterActions.Dc24VInfeed});
        case DeviceTypes.Controller.S1200:
          return new ConfigurableArticlePropertiesFilter(new[] { FilterActions.SumCurrent });
        case DeviceTypes.Controller.S1500:
        case DeviceTypes.IoSystems.Mp:
          return new ConfigurableArticlePropertiesFilter(new[] { FilterActions.SumCurrentS71500Et200Mp, FilterActions.Dc24VInfeedS71500Et200Mp });
        default:
          return new ConfigurableArticlePropertiesFilter(Enumerable.Empty<FilterAction>());
      }
    }
  }
}
