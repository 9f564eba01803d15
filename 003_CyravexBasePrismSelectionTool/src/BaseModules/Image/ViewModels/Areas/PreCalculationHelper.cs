/*
 * Flattens a tree of graphic view models (devices, racks, articles and simple graphics) into a
 * flat list of PreCalculatedGraphicsInfo items with absolute positions and scaled sizes.
 * WrapViewModel dispatches on the view model type. WrapDevice lays out racks and then articles
 * from left to right, WrapRack emits the rack followed by its child articles, and WrapArticle
 * recurses into nested articles, emitting the children before their parent. An article's network
 * components move to its sub-article unless that sub-article is a "Module". At the end, every
 * rotated item is moved down by its width.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;

using PortViewModel = Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas.PortViewModel;
using NetworkInterfaceViewModel = Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas.NetworkInterfaceViewModel;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas
{
  internal static class PreCalculationHelper
  {
    #region Public Methods

    /// <summary>
    /// The width is the area width times the scale, widened to fit the network components. For
    /// example, area width 100 at scale 0.5 gives 50; with margin sum 4, largest left 20 and
    /// largest right 30, the extra width is (16+4+20+30)*0.5 = 35, so the width stays 50.
    /// </summary>
    private static double CalculateArticleWidth(ArticleViewModel vm, bool hasNetworkComponents, double scaleFactor)
    {
      double result = vm.AreaSize.Item1 * scaleFactor;

      if (hasNetworkComponents)
      {
        // Both maxima start at 0, so negative margins never reduce the width.
        double maxRight = 0;
        double maxLeft = 0;
      
        var ports = vm.NetworkComponents.OfType<PortViewModel>().ToList();
        if (ports.Any())
        {
          maxLeft = Math.Max(maxLeft, ports.Max(p => p.Margin.Left));
          maxRight = Math.Max(maxRight, ports.Max(p => p.Margin.Right));
        }
      
        var netws = vm.NetworkComponents.OfType<NetworkInterfaceViewModel>().ToList();
        if (netws.Any())
        {
          maxLeft = Math.Max(maxLeft, netws.Max(i => i.Margin.Left));
          maxRight = Math.Max(maxRight, netws.Max(i => i.Margin.Right));
        }

        double additionalWidth = 16.0 + GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Left + GraphicBaseViewModel.PortAndNetworkInterfaceMargin.Right + maxLeft + maxRight;
        additionalWidth *= scaleFactor;
        result = Math.Max(result, additionalWidth);
      }
      return result;
    }
    /// <summary>
    /// Recurses depth first through the sub-areas that are GraphicBaseViewModel, raising level by
    /// one per depth.
    /// </summary>
    public static void DumpTreeInfo(GraphicBaseViewModel viewModel, int level = 0)
    {
      if (viewModel.SubImageAreas != null)
      {
        var subItems = viewModel.SubImageAreas.OfType<GraphicBaseViewModel>();
        foreach (var subItem in subItems)
        {
          DumpTreeInfo(subItem, level+1);
        }
      }
    }

    private static IEnumerable<PreCalculatedGraphicsInfo> WrapArticle(ArticleViewModel vm, double x, double y, double targetHeight, double dataHeight, RackTypes vmRackType)
    {
      // E.g. target height 50 over data height 200 gives 0.25. A Dynamic article with a near-zero
      // target height uses 1.0 instead.
      double scaleFactor = targetHeight / dataHeight;
      if (vm.ImageType == ImageTypes.Dynamic)
        scaleFactor = targetHeight < double.Epsilon ? 1.0 : targetHeight / dataHeight;
      
      bool hasNetworkComponents = (vm.NetworkComponents?.Any() == true);
      double vmWidth = CalculateArticleWidth(vm, hasNetworkComponents, scaleFactor);

      double vmX = x;
      double vmY = y;
      double vmHeight = targetHeight;

      // Under a Switch rack the article keeps the target height. Otherwise its height is its own
      // graphic height scaled, and a missing height gives 0.
      if( vmRackType != RackTypes.Switch)
        vmHeight = (vm.GraphicHeight ?? 0) * scaleFactor;
      var mainArticle = new PreCalculatedGraphicsInfo(vm, vmX, vmY, vmWidth, vmHeight);
      if (vm.SlotOrientation == SlotOrientations.Horizontal)
      {
        mainArticle.Rotate = true;
      }

      if (vm.SubImageAreas != null)
      {
        var subArticles = vm.SubImageAreas.OfType<ArticleViewModel>().ToList();

        foreach (var subArticle in subArticles)
        {
          // Outside switches, a child sits at the parent x plus its scaled horizontal offset, and
          // its y is the scaled vertical offset alone, not added to y. Under a switch, the scaled
          // area position is used, plus the offsets unless the child is BottomRight, then shifted
          // by the parent x. E.g. position (10, 4), offsets (2, 1), scale 0.5, parent x 100: x =
          // 5+1+100 = 106, y = 2+0.5 = 2.5.
          double subArticleX = x;
          double subArticleY;

          if( vmRackType != RackTypes.Switch)
          {
            subArticleX += subArticle.HorizontalOffset * scaleFactor;
            subArticleY = subArticle.VerticalOffset * scaleFactor;
          }
          else
          {
            subArticleX = subArticle.AreaPosition.Item1 * scaleFactor;
            subArticleY = subArticle.AreaPosition.Item2 * scaleFactor;
            if (subArticle.GraphicOrientation != AreaOrientations.BottomRight) // 처리를 좀 다르게 해줘야 한다.
            {
              subArticleX += subArticle.HorizontalOffset * scaleFactor;
              subArticleY += subArticle.VerticalOffset * scaleFactor;
            }
          }
          if (vmRackType == RackTypes.Switch)
            subArticleX += mainArticle.Position.Item1;

          // The target height over the data height equals scaleFactor again, so the parent's scale
          // carries down unchanged.
          double subArticleHeight = subArticle.AreaSize.Item2 * scaleFactor;
          var subResult = WrapArticle(subArticle, subArticleX, subArticleY, subArticleHeight, subArticle.AreaSize.Item2, vmRackType).ToList();

          // Network Component는 마지막 Dynamic Graphic에 표시된다.
          if (hasNetworkComponents && subResult.Any())
          {
            var last = subResult.Last();
            Article article = ((ArticleViewModel)last.WrappedViewModel).Article;
            // The last element is always the sub-article itself, because WrapArticle yields its
            // own item last. A null Article or the "Module" type keeps the components on the
            // parent.
            if (article != null && article.Type != "Module")
            {
              last.AddNetworkComponents(mainArticle.NetworkComponents);
              // Clearing also sets the parent's ZIndex to -1, so this and every later
              // sub-article's items get ZIndex 0 instead of 1. Later sub-articles receive the
              // now-empty list.
              mainArticle.ClearNetworkComponents();
            }
          }

          foreach (var subSubResult in subResult)
          {
            subSubResult.ZIndex = mainArticle.ZIndex + 1;
            // Setting the inherited rotation swaps a child's size if its own rotation differed.
            subSubResult.Rotate = mainArticle.Rotate;
            yield return subSubResult;
          }
        }
      }

      // The parent comes after its children.
      yield return mainArticle;
    }
    
    private static IEnumerable<PreCalculatedGraphicsInfo> WrapDevice(DeviceViewModel vm, double x, double y)
    {
      double xOffset = 0;

      if (vm.SubImageAreas != null)
      {
        // A device with an empty sub-area list and a graphic becomes a single item at (0, 0),
        // sized by its graphic dimensions; x and y are not used. A null sub-area list yields
        // nothing.
        if (!vm.SubImageAreas.Any() && vm.GraphicSource != null)
        {
          var mainDevice = vm;
          var item = new PreCalculatedGraphicsInfo(mainDevice, 0, 0, vm.GraphicWidth ?? 0, vm.GraphicHeight ?? 0);
          
          // A fresh item's scaling is 0, so this always runs. It takes the first non-zero resize
          // coefficient among the ports, then the interfaces, or 0 if there is none.
          if (Math.Abs(item.NetworkComponentsScaling) < 0.0001)
          {
            var ports = item.NetworkComponents.OfType<PortViewModel>();
            var ifes  = item.NetworkComponents.OfType<NetworkInterfaceViewModel>();

            var firstNonZeroScaling = ports.Select(p => p.ResizeCoefficient).Concat(ifes.Select(i => i.ResizeCoefficient)).FirstOrDefault(f => Math.Abs(f) > 0.0001);
            item.NetworkComponentsScaling = firstNonZeroScaling;
          }

          yield return item;
        }
        else
        {
          // Racks go left to right, each starting at the right edge of the previous rack's items.
          // E.g. x = 10 and a first rack whose items reach 60 gives xOffset 50, so the next rack
          // starts at 60.
          var racks = vm.SubImageAreas.OfType<RackViewModel>().ToList();
          foreach (var subRack in racks)
          {
            var subResult = WrapRack(subRack, x + xOffset, y, vm.AreaSize.Item2).ToList();
            if (subResult.Any())
              xOffset = subResult.Max(w => w.Right) - x;

            foreach (var subResultResult in subResult)
            {
              // E.g. a device ResizeCoefficient of 2 gives 0.5.
              subResultResult.NetworkComponentsScaling = 1.0 / vm.ResizeCoefficient;
              yield return subResultResult;
            }
          }

          var articles = vm.SubImageAreas.OfType<ArticleViewModel>().ToList();
          // The offset restarts for articles and grows by the widest item of each article, added
          // to the article's own area position.
          xOffset = 0;
          foreach (var subArticle in articles)
          {
            var subResult = WrapArticle(subArticle, x + subArticle.AreaPosition.Item1 + xOffset, y + subArticle.AreaPosition.Item2, vm.AreaSize.Item2, subArticle.AreaSize.Item2, RackTypes.Unknown).ToList();
            if (subResult.Any())
              xOffset += subResult.Max(w => w.Size.Item1);

            foreach (var subResultResult in subResult)
            {
              subResultResult.NetworkComponentsScaling = 1.0 / vm.ResizeCoefficient;
              yield return subResultResult;
            }
          }
        }
      }
    }

    private static IEnumerable<PreCalculatedGraphicsInfo> WrapRack(RackViewModel vm, double x, double y, double height)
    {
      // The scale is 0 unless the rack is Dynamic (1) or a Switch (height over area height, which
      // overrides), so other racks get zero width.
      double scaleFactor = 0;

      if (vm.ImageType == ImageTypes.Dynamic)
        scaleFactor = 1.0;

      if (vm.RackType == RackTypes.Switch)
        scaleFactor = height / vm.AreaSize.Item2;

      var mainRack = new PreCalculatedGraphicsInfo(vm, x, y, vm.AreaSize.Item1 * scaleFactor, height);
      // The rack is yielded before its children, unlike an article, which comes after its
      // children.
      yield return mainRack;

      var childArticles = vm.SubImageAreas.OfType<ArticleViewModel>().ToList();
      if (childArticles.Any())
      {
        // The lowest bottom edge (area height plus vertical position) among all nested articles
        // becomes the data height for non-switch racks, so each article scales by height over
        // areaHeight.
        double areaHeight =
          childArticles.
          BreadthFlatten(item => item.SubImageAreas.OfType<ArticleViewModel>()).
          Max(art => (art.AreaSize.Item2 + art.AreaPosition.Item2));

        foreach (var article in childArticles)
        {
          if (vm.RackType == RackTypes.Switch)
          {
            // The y value here ignores the rack's y and uses only the scaled vertical offset.
            var subResult = WrapArticle(article, article.HorizontalOffset * scaleFactor + x, article.VerticalOffset * scaleFactor, article.AreaSize.Item2 * scaleFactor, article.AreaSize.Item2, vm.RackType);
            foreach (var subResultResult in subResult)
              yield return subResultResult;
            continue;
          }
          
          // Non-switch articles all start at the current x. Rails advance x by the narrowest
          // positive width among the results; e.g. widths 30, 0 and 12 move x by 12.
          var subResult2 = WrapArticle(article, x, y, height, areaHeight, vm.RackType).ToList();
          if (vm.RackType == RackTypes.Rail)
          {
            var artWithSize = subResult2.Where(w => w.Size.Item1 > 0).ToList();
            if (artWithSize.Any())
            {
              var minWitdhValue = artWithSize.Min(w => w.Size.Item1);
              x += minWitdhValue;
            }
          }

          foreach (var subResult in subResult2)
          {
            yield return subResult;
          }
        }
      }
    }

    private static PreCalculatedGraphicsInfo WrapSimpleGraphic(SimpleGraphicViewModel vm)
    {
      // A simple graphic is unscaled and placed at its own area position.
      return new PreCalculatedGraphicsInfo(vm, vm.AreaPosition.Item1, vm.AreaPosition.Item2, vm.AreaSize.Item1, vm.AreaSize.Item2);
    }

    public static IEnumerable<PreCalculatedGraphicsInfo> WrapViewModel(GraphicBaseViewModel viewModel, double x, double y)
    {
      List<PreCalculatedGraphicsInfo> result = new List<PreCalculatedGraphicsInfo>();

      if (viewModel is ArticleViewModel)
      {
        // At the top level the target height equals the data height, so the scale is 1.
        foreach (PreCalculatedGraphicsInfo info in WrapArticle(viewModel as ArticleViewModel, x, y, viewModel.AreaSize.Item2, viewModel.AreaSize.Item2, RackTypes.Unknown))
        {
          result.Add(info);
        }
      }
      else if (viewModel is DeviceViewModel)
      {
        foreach (PreCalculatedGraphicsInfo info in WrapDevice(viewModel as DeviceViewModel, x, y))
        {
          result.Add(info);
        }
      }
      else if (viewModel is RackViewModel)
      {
        foreach (PreCalculatedGraphicsInfo info in WrapRack(viewModel as RackViewModel, x, y, Int32.MaxValue))
        {
          result.Add(info);
        }
      }
      else if (viewModel is SimpleGraphicViewModel)
      {
        result.Add(WrapSimpleGraphic(viewModel as SimpleGraphicViewModel));
      }
      else
      {
        // Any other kind of view model contributes nothing, so the list stays empty.
        System.Diagnostics.Debugger.Break();
      }

      // This runs after all wrapping, so each rotated item, including children that inherited the
      // rotation, shifts exactly once.
      foreach (var item in result)
      {
        if (item.Rotate)
          item.MoveRotatedDown();
      }
      return result;
    }
    #endregion
  }
}
