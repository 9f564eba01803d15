/*
 * Computes DC24V 1L currents for panel devices by summing the 1L draw of the connection boxes and
 * panels placed directly in the device. An article counts as a panel only if its type is "M" and
 * it belongs to the "Panel" group. Device type decides whether an article needs a 1L interface:
 * articles in a connection-box device always do and non-mobile panels do. Mobile panels do only
 * when a connection box or loading station sits directly in the same device. No article is a 1L
 * supply or supplied by 1L, and detailed calculation is off.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Calculation.Dc24Volt
{
  /// <summary>
  /// Calculates DC24V network for Panel devices.
  /// </summary>
  internal class Dc24VoltCalculatorPanel : Dc24VoltCalculatorBase
  {
    #region [Construction]

    public Dc24VoltCalculatorPanel(IProductService productService) : base(productService)
    {
    }

    #endregion [Construction]

    #region [Dc24VoltCalculatorBase]

    public override bool AreCurrentsDefinedByUser
    {
      get { return false; }
    }

    public override bool SupportsDetailedCalculation
    {
      get { return false; }
    }

    /// <summary>
    /// Consumers are the articles directly in the interface's device that are connection boxes or
    /// panels.
    /// </summary>
    private IEnumerable<Article> GetConsumers(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      var device = solutionGraph.GetDevice(networkInterface);
      return DeviceHelper.GetArticlesDirectlyInDevice<Article>(solutionGraph, device, true).Where(a => IsConnectionBox(a) || IsPanel(a));
    }

    public override double GetCurrentConsumption(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      // DefaultIfEmpty(0.0) makes a device without consumers report 0; for example, a panel
      // drawing 0.5 and a connection box drawing 0.2 give 0.7.
      return GetConsumers(solutionGraph, networkInterface).Select(GetCurrentConsumption1L).DefaultIfEmpty(0.0).Sum();
    }

    public override double GetCurrentConsumptionMax(ISolutionGraph solutionGraph, NetworkInterface networkInterface)
    {
      // The max path calls the GetCurrentConsumptionMax1L overload that also takes the solution
      // graph, unlike the nominal path.
      return GetConsumers(solutionGraph, networkInterface).Select(consumer => GetCurrentConsumptionMax1L(consumer, solutionGraph)).DefaultIfEmpty(0.0).Sum();
    }

    private bool HasConnectionBoxOrLoadingStation(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      return DeviceHelper.GetArticlesDirectlyInDevice<Article>(solutionGraph, device, true).Any(a => IsConnectionBox(a) || IsLoadingStation(a));
    }

    private bool IsConnectionBox(Article article)
    {
      return ProductService.IsMemberOfArticleGroup(article.Mlfb, "ConnectionBox");
    }

    private static bool IsConnectionBoxDevice(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      // The device type id decides here, not the article's group, so any article inside a
      // "ConnectionBox" device qualifies.
      return device.DeviceTypeId == "ConnectionBox";
    }

    private bool IsLoadingStation(Article article)
    {
      return ProductService.IsMemberOfArticleGroup(article.Mlfb, "LoadingStation");
    }

    private static bool IsMobilePanel(ISolutionGraph solutionGraph, Article article)
    {
      var device = solutionGraph.GetDevice(article);
      // Both "MobilePanel" and "MobilePanel2nd" device types count as mobile.
      return (device.DeviceTypeId == "MobilePanel" || device.DeviceTypeId == "MobilePanel2nd");
    }

    private bool IsPanel(Article article)
    {
      // An article in the "Panel" group whose article type is not "M" is not treated as a panel.
      bool articleTypeM = ProductService.GetArticleType(article.Mlfb) == "M";
      bool isPanel = ProductService.IsMemberOfArticleGroup(article.Mlfb, "Panel");
      return articleTypeM && isPanel;
    }

    public override bool IsSuppliedBy1L(ISolutionGraph solutionGraph, Article article)
    {
      return false;
    }

    public override bool IsSupplyFor1L(ISolutionGraph solutionGraph, Article article)
    {
      return false;
    }

    public override bool NeedsNetworkInterface1L(ISolutionGraph solutionGraph, Article article)
    {
      // The connection-box device check runs first, so articles in such a device get an interface
      // even if they are not panels.
      if (IsConnectionBoxDevice(solutionGraph, article))
      {
        return true;
      }

      if (!IsPanel(article))
      {
        return false;
      }
      if (!IsMobilePanel(solutionGraph, article))
      {
        return true;
      }
      // For example, a mobile panel alone gets no 1L interface, but adding a loading station to
      // the same device gives it one.
      return HasConnectionBoxOrLoadingStation(solutionGraph, article);
    }

    #endregion [Dc24VoltCalculatorBase]
  }
}
