using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.SelectionTool.Business.Filters.ArticlePropertiesFilter
{
  public class ArticlePropertyFilterFactory
  {
    /// <summary>
    /// Each call returns a new filter. Device types not listed get a filter with no actions, which
    /// shows every setting whose condition holds.
    /// </summary>
    public static IArticlePropertyFilter GetArticlePropertyFilter(string deviceTypeId)
    {
      switch (deviceTypeId)
      {
        case DeviceTypes.Et200_S:
          return new ArticlePropertyFilterEt200S();
        case DeviceTypes.Et200_Sp:
          return new ArticlePropertyFilterEt200Sp();
        case DeviceTypes.Et200_Pro:
          return new ArticlePropertyFilterEt200Pro();
        case DeviceTypes.Et200_M:
          return new ArticlePropertyFilterEt200M();
        case DeviceTypes.SiplusHcs4200:
          return new ArticlePropertFilterHcs4200();
        case DeviceTypes.Et200_Eco:
        case DeviceTypes.Et200_EcoPn:
        case DeviceTypes.Logo8:
        case DeviceTypes.Logo:
        case DeviceTypes.S7_300:
        case DeviceTypes.S7_400:
          // These device types share the same two actions: sum current and 24 V DC infeed.
          return new ConfigurableArticlePropertiesFilter(new []{FilterActions.SumCurrent, FilterActions.Dc24VInfeed});
        case DeviceTypes.S7_1200:
          return new ConfigurableArticlePropertiesFilter(new[] { FilterActions.SumCurrent });
        case DeviceTypes.S7_1500:
        case DeviceTypes.Et200_MP:
          // S7-1500 and ET 200MP use their own variants of the sum current and infeed actions.
          return new ConfigurableArticlePropertiesFilter(new[] { FilterActions.SumCurrentS71500Et200Mp, FilterActions.Dc24VInfeedS71500Et200Mp });
        default:
          return new ConfigurableArticlePropertiesFilter(Enumerable.Empty<FilterAction>());
      }
    }
  }
}
