/*
 * Computes where article and slot graphics sit inside a parent graphic, and how large they are,
 * from per-area properties given as fractions of the parent's width and height. GetSubSlots
 * matches a template's slot areas to slots and sizes each new ArticleViewModel through
 * DefineSlotAreaSize. That method runs SetStandardArticleImageProperties, and so
 * SetStandardImageProperties, before it resizes the sub-areas. CustomizeEmptySlotSize scales an
 * empty slot's graphic by a factor chosen from the device type, RepostioningArticles reorders
 * SITOP articles so power supplies lead, and GetAdditionalSubArticles adds accessory articles for
 * ET200_ISP slots. The class has no fields and keeps no state, but several methods write into the
 * view models or collection passed to them.
 */
namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Image.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
    using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ViewModels.Areas;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Model.Helper;
    using Cyravex.Business.SelectionTool.Services;

    /// <summary>
    /// The graphic visualization helper.
    /// </summary>
    internal static class GraphicVisualizationHelper
    {
        /// <summary>
        /// Customize size of empty slot.
        /// </summary>
        /// <param name="image">
        /// The image.
        /// </param>
        public static void CustomizeEmptySlotSize(ArticleViewModel image)
        {
            // Only an empty slot is scaled: a null image or slot, or a slot that already holds
            // articles, leaves the size unchanged.
            if (image?.Slot == null)
            {
                return;
            }

            if (image.SolutionGraph.GetArticles(image.Slot).Any())
            {
                return;
            }

            // Without a parent device there is no type to choose a factor from, so the size stays
            // as it is.
            var device = image.SolutionGraph.GetParent<Device>(image.Slot);
            if (null == device)
            {
                return;
            }

            // Device types not listed below keep the factor 1, so their size does not change.
            // Example: an ET200_S slot graphic 40 wide and 100 high becomes about 86.2 by 215.5.
            var zoomFactor = 1d;
            switch (device.DeviceTypeId)
            {
                case "S7_1200":
                case "S7_300":
                case "ET200_M":
                case "ET200_PRO":
                    zoomFactor = 1.4563;
                    break;

                case "LOGO8":
                case "LOGO":
                    zoomFactor = 2.0129;
                    break;

                case "S7_400":
                    zoomFactor = 0.9603;
                    break;

                case "S7_1500":
                case "ET200_MP":
                    zoomFactor = 0.9615;
                    break;

                case "ET200_S":
                case "ET200_SP":
                    zoomFactor = 2.1553;
                    // ET200_S and ET200_SP switch to 1.51 when the slot's rack order number maps,
                    // among active versions, to a device type named ET200_AL. Without a rack, the
                    // 2.1553 factor stays.
                    var rack = image.SolutionGraph.GetRack(image.Slot);
                    if (null != rack && image.ProductService.GetDeviceTypesForArticle(rack.Mlfb, EditionsFilterMode.OnlyActiveVersions).Select(item => item.Name).Contains("ET200_AL"))
                    {
                        zoomFactor = 1.51;
                    }

                    break;

                // SoftStarters is stacked on the MS_M200D label, so both get 0.8.
                case "SoftStarters":
                    // no break!
                case "MS_M200D":
                    zoomFactor = 0.8;
                    break;
            }

            // Both dimensions use the same factor, which keeps the graphic's aspect ratio.
            image.GraphicHeight = image.GraphicHeight * zoomFactor;
            image.GraphicWidth = image.GraphicWidth * zoomFactor;
        }

        /// <summary>
        /// The define slot area size.
        /// </summary>
        /// <param name="graphicBase">
        /// The graphic base.
        /// </param>
        /// <param name="slotArea">
        /// The slot area.
        /// </param>
        /// <param name="graphicAreaProperty">
        /// The graphic area property.
        /// </param>
        public static void DefineSlotAreaSize(GraphicBaseViewModel graphicBase, ArticleViewModel slotArea, IEnumerable<GraphicAreaProperty> graphicAreaProperty)
        {
            // A null slot area is skipped. Otherwise the slot's own rectangle and orientation are
            // set before its sub-areas are resized.
            if (slotArea == null)
            {
                return;
            }

            SetStandardArticleImageProperties(graphicAreaProperty, graphicBase, slotArea);
            slotArea.ResizeSubImageAreas();
        }

        /// <summary>
        /// Moves the entries whose underlying Article satisfies condition out of articles and
        /// returns them in input order. Entries whose identifiable is not an Article are never
        /// tested and stay in articles. Removal waits until after the loop because a collection
        /// cannot be changed while foreach enumerates it.
        /// </summary>
        private static IEnumerable<ArticleViewModel> ExtractArticles(ICollection<ArticleViewModel> articles, Func<Article, bool> condition)
        {
            var extractArticles = new List<ArticleViewModel>();
            var addedArticles = new List<ArticleViewModel>();
            foreach (var article in articles)
            {
                var articleArticle = article.GetIdentifiable() as Article;
                if (null == articleArticle)
                {
                    continue;
                }

                if (!condition(articleArticle))
                {
                    continue;
                }

                addedArticles.Add(article);
                extractArticles.Add(article);
            }

            // The caller's collection is changed here, so successive calls each see only what
            // earlier calls left behind.
            addedArticles.ForEach(item => articles.Remove(item));

            return extractArticles;
        }

        /// <summary>
        /// Gets the additional sub articles.
        /// </summary>
        /// <param name="solutionGraph">
        /// The solution graph.
        /// </param>
        /// <param name="article">
        /// The article.
        /// </param>
        /// <param name="productService">
        /// The product service.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<Article> GetAdditionalSubArticles(ISolutionGraph solutionGraph, Article article, IProductService productService)
        {
            var additionalArticles = new List<Article>();
            // Any null argument, a missing parent device, or a device type other than ET200_ISP
            // gives an empty sequence.
            if (solutionGraph == null || null == article || productService == null)
            {
                return additionalArticles;
            }

            var device = solutionGraph.GetParent<Device>(article);
            if (null == device)
            {
                return additionalArticles;
            }

            switch (device.DeviceTypeId)
            {
                case "ET200_ISP":
                    var slot = solutionGraph.GetSlot(article);
                    if (null != slot)
                    {
                        // The article's own order number is passed as the slot content, so the
                        // result starts with an accessory for the article itself, followed by at
                        // most one extra entry from the ET200_ISP rules.
                        return GetArticlesToShowOnSlotEt200Isp(slot, new List<string> { article.Mlfb }, solutionGraph, productService).Select(SolutionFactory.CreateAccessory);
                    }

                    break;
            }

            return additionalArticles;
        }

        /// <summary>
        /// Returns articlesInSlot as a new list with at most one order number appended for a
        /// terminal module to show on slot. Nothing is appended when the list is empty, the slot
        /// already holds a Terminalmodule article, there is no predecessor slot, or the predecessor
        /// slot holds no Terminalmodule article.
        /// </summary>
        private static IEnumerable<string> GetArticlesToShowOnSlotEt200Isp(Slot slot, IEnumerable<string> articlesInSlot, ISolutionGraph solutionGraph, IProductService productService)
        {
            var currentArticlesInSlot = articlesInSlot.ToList();
            if (articlesInSlot == null || !currentArticlesInSlot.Any())
            {
                return currentArticlesInSlot;
            }

            if (solutionGraph.GetArticles(slot).Any(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule")))
            {
                return currentArticlesInSlot;
            }

            var predecessorSlot = solutionGraph.GetPredecessorSlot(slot);
            if (null == predecessorSlot)
            {
                return currentArticlesInSlot;
            }

            var terminalArticle = solutionGraph.GetArticles(predecessorSlot).FirstOrDefault(a => productService.IsMemberOfArticleGroup(a.Mlfb, "Terminalmodule"));
            if (null == terminalArticle)
            {
                return currentArticlesInSlot;
            }

            // The predecessor slot's module is checked as the interface module, and this slot's
            // module as the electronic module.
            var electronicModule = solutionGraph.GetModule(slot);
            var interfaceModule = solutionGraph.GetModule(predecessorSlot);

            // For an Interfacemodule followed by an ElectronicModule, one of two fixed order
            // numbers is added, picked by whether the predecessor's terminal belongs to
            // TerminalModuleScrewContacts. In every other pairing, the predecessor's terminal
            // order number itself is repeated on this slot.
            if (productService.IsMemberOfArticleGroup(interfaceModule.Mlfb, "Interfacemodule") && productService.IsMemberOfArticleGroup(electronicModule.Mlfb, "ElectronicModule"))
            {
                currentArticlesInSlot.Add(productService.IsMemberOfArticleGroup(terminalArticle.Mlfb, "TerminalModuleScrewContacts") ? "6ES7193-7CA00-0AA0" : "6ES7193-7CA10-0AA0");
                return currentArticlesInSlot;
            }

            currentArticlesInSlot.Add(terminalArticle.Mlfb);
            return currentArticlesInSlot;
        }

        /// <summary>
        /// Gets the sub slots.
        /// </summary>
        /// <param name="subSlots">
        /// The sub slots.
        /// </param>
        /// <param name="graphicBase">
        /// The graphic base.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public static IEnumerable<IGraphicPresenterArea> GetSubSlots(IEnumerable<Slot> subSlots, GraphicBaseViewModel graphicBase)
        {
            // Returns an empty list when graphicBase is null, has no template id or no
            // GraphicService, or when subSlots is not an IList. A lazily evaluated sequence such
            // as a LINQ query therefore yields no areas.
            var gpaList = new List<IGraphicPresenterArea>();
            if (graphicBase == null)
            {
                return gpaList;
            }

            if (string.IsNullOrEmpty(graphicBase.GraphicTemplateId))
            {
                return gpaList;
            }

            var subSlotList = subSlots as IList<Slot>;
            if (subSlotList == null)
            {
                return gpaList;
            }

            if (graphicBase.GraphicService == null)
            {
                return gpaList;
            }

            var graphicAreaPropertiesEnumerable = graphicBase.GraphicService.GetGraphicAreaProperties(graphicBase.GraphicTemplateId);
            // Properties arrive as flat rows. Grouping by AreaName gathers each area's rows
            // together, and only areas whose type is Slot are kept.
            var groupedGraphicAreaProperties = graphicAreaPropertiesEnumerable.GroupBy(item => item.AreaName);
            var relevantAreas = groupedGraphicAreaProperties.Where(area => graphicBase.GraphicService.GetGraphicAreaType(area.Key) == AreaTypes.Slot);

            foreach (var areaGraphicAreaProperties in relevantAreas)
            {
                // Areas without a SlotId row are skipped. The SlotId value is converted with the
                // current culture, and a non-numeric value throws FormatException. The first slot
                // with an equal SlotTypeId is used, and areas with no match are skipped.
                var slotIdProperty = areaGraphicAreaProperties.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.SlotId);
                if (null == slotIdProperty)
                {
                    continue;
                }

                var matchingSlot = subSlotList.FirstOrDefault(slot => slot.SlotTypeId == Convert.ToInt32(slotIdProperty.Value));
                if (null == matchingSlot)
                {
                    continue;
                }

                // Each matched slot gets a fresh view model sized from its own area's property
                // rows.
                var slotViewModel = new ArticleViewModel(matchingSlot, graphicBase.GraphicMetaInfo, graphicBase);
                DefineSlotAreaSize(graphicBase, slotViewModel, areaGraphicAreaProperties);

                gpaList.Add(slotViewModel);
            }

            return gpaList;
        }

        /// <summary>
        /// Repositioning articles.
        /// </summary>
        /// <param name="imageType">
        /// The image type.
        /// </param>
        /// <param name="inputArticles">
        /// The input articles.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        /// <exception cref="NotImplementedException">
        /// Power supply specification not implemented
        /// </exception>
        public static IEnumerable<ArticleViewModel> RepostioningArticles(ImageTypes imageType, ICollection<ArticleViewModel> inputArticles)
        {
            // Only SITOP images are reordered; any other type returns the same collection
            // untouched.
            if (imageType != ImageTypes.SITOP)
            {
                return inputArticles;
            }

            // The order of these three calls matters because each one removes what it takes from
            // inputArticles. An article that is both a power supply and a redundancy module
            // therefore counts as a power supply. The last call takes every remaining
            // Article-backed entry. Entries not backed by an Article stay in inputArticles and are
            // left out of the result.
            var powerSupplies = ExtractArticles(inputArticles, Dc24VoltNetworkHelper.IsPowerSupply).ToList();
            var redundancyModules = ExtractArticles(inputArticles, Dc24VoltNetworkHelper.IsRedundancyModule).ToList();
            var auxilitareyModules = ExtractArticles(inputArticles, article => true).ToList();

            // Power supply must be first because horizontal offset calculations are relative to it width
            var extractArticles = new List<ArticleViewModel>();

            // Set first element if exists; is power supply
            if (powerSupplies.Count > 0)
            {
                extractArticles.Add(powerSupplies[0]);
            }

            // Set redundancy modules if exists 
            if (redundancyModules.Any())
            {
                // Redundancy modules are sorted by their SitopRedundanceModuleIndex property. A
                // missing or non-integer value sorts as 0, and OrderBy keeps input order among
                // equal keys. Example: power supplies P1 and P2, modules R (index 2) and S (index
                // 1), and an extra A give P1, S, R, P2, A.
                extractArticles.AddRange(redundancyModules.OrderBy(art => int.TryParse(art.Article.GetProperty("SitopRedundanceModuleIndex")?.ToString(), out var position) ? position : 0));
            }

            // Set second element if exists; should not exist.
            if (powerSupplies.Count > 1)
            {
                extractArticles.Add(powerSupplies[1]);
            }

            // Set rest
            if (auxilitareyModules.Any())
            {
                extractArticles.AddRange(auxilitareyModules);
            }

            // Check for failures
            if (powerSupplies.Count > 2)
            {
                // The check runs after the list is built. So when there are three or more power
                // supplies, inputArticles has already lost its Article entries by the time this
                // throws.
                throw new NotImplementedException("This behavior should not occur. The corresponding specification is missing here. " + $"Details: Redundancy has been chosen but there are {powerSupplies.Count} power supplies.");
            }

            return extractArticles;
        }

        /// <summary>
        /// The set rotate image properties.
        /// </summary>
        /// <param name="suitableAreaProperties">
        /// The suitable area properties.
        /// </param>
        /// <param name="baseImage">
        /// The base image.
        /// </param>
        /// <param name="image">
        /// The image.
        /// </param>
        public static void SetRotateImageProperties(IEnumerable<GraphicAreaProperty> suitableAreaProperties, GraphicBaseViewModel baseImage, ArticleViewModel image)
        {
            // Follows the same rules as SetStandardImageProperties with the axes swapped: X and
            // Width are fractions of the base height, Y and Height fractions of the base width. A
            // null base, a null image, or properties that are not an IList leave the image
            // unchanged.
            if (baseImage == null)
            {
                return;
            }

            if (image == null)
            {
                return;
            }

            var suitableAreaPropertyList = suitableAreaProperties as IList<GraphicAreaProperty>;
            if (suitableAreaPropertyList == null)
            {
                return;
            }

            #region haupt settings

            // X
            var xGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.X);
            if (xGraphicAreaPropery != null)
            {
                // Example: a base 200 wide and 100 high with X 0.1 and Width 0.5 gives
                // HorizontalOffset 10 and GraphicWidth 100 × 0.5 − 10 = 40, where the standard
                // variant gives 20 and 80.
                image.HorizontalOffset = (baseImage.GraphicHeight ?? 0) * Convert.ToDouble(xGraphicAreaPropery.Value, CultureInfo.InvariantCulture);
            }

            // Y
            var yGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Y);
            if (yGraphicAreaPropery != null)
            {
                image.VerticalOffset = (baseImage.GraphicWidth ?? 0) * Convert.ToDouble(yGraphicAreaPropery.Value, CultureInfo.InvariantCulture);
            }

            // Height
            var heigthGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Height);
            if (heigthGraphicAreaPropery != null)
            {
                var height = (baseImage.GraphicWidth * Convert.ToDouble(heigthGraphicAreaPropery.Value, CultureInfo.InvariantCulture)) - image.VerticalOffset;
                image.GraphicHeight = height;
            }

            // Width
            var widthGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Width);
            if (widthGraphicAreaPropery != null)
            {
                var width = (baseImage.GraphicHeight * Convert.ToDouble(widthGraphicAreaPropery.Value, CultureInfo.InvariantCulture)) - image.HorizontalOffset;
                image.GraphicWidth = width;
            }

            // SlotOrientation
            var slotOrientationGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.SlotOrientation);
            if (slotOrientationGraphicAreaPropery != null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for a name that
                // SlotOrientations does not define.
                image.SlotOrientation = (SlotOrientations)Enum.Parse(typeof(SlotOrientations), slotOrientationGraphicAreaPropery.Value);
            }

            #endregion
        }

        /// <summary>
        /// The set standard article image properties.
        /// </summary>
        /// <param name="suitableAreaProperties">
        /// The suitable area properties.
        /// </param>
        /// <param name="baseImage">
        /// The base image.
        /// </param>
        /// <param name="image">
        /// The image.
        /// </param>
        public static void SetStandardArticleImageProperties(IEnumerable<GraphicAreaProperty> suitableAreaProperties, GraphicBaseViewModel baseImage, ArticleViewModel image)
        {
            // A null base, a null image, or a property sequence that is not an IList leaves the
            // image unchanged. Otherwise position and size are set first, then the slot
            // orientation.
            if (baseImage == null)
            {
                return;
            }

            if (image == null)
            {
                return;
            }

            var suitableAreaPropertyList = suitableAreaProperties as IList<GraphicAreaProperty>;
            if (suitableAreaPropertyList == null)
            {
                return;
            }

            SetStandardImageProperties(suitableAreaProperties, baseImage, image);

            // SlotOrientation
            var slotOrientationGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.SlotOrientation);
            if (slotOrientationGraphicAreaPropery != null)
            {
                // As in the rotated variant, an undefined orientation name throws here.
                image.SlotOrientation = (SlotOrientations)Enum.Parse(typeof(SlotOrientations), slotOrientationGraphicAreaPropery.Value);
            }
        }

        /// <summary>
        /// The set standard image properties.
        /// </summary>
        /// <param name="suitableAreaProperties">
        /// The suitable area properties.
        /// </param>
        /// <param name="baseImage">
        /// The base image.
        /// </param>
        /// <param name="image">
        /// The image.
        /// </param>
        public static void SetStandardImageProperties(IEnumerable<GraphicAreaProperty> suitableAreaProperties, GraphicBaseViewModel baseImage, GraphicBaseViewModel image)
        {
            // Only the first row for each key is used, and a missing key leaves that value on the
            // image unchanged.
            if (baseImage == null)
            {
                return;
            }

            if (image == null)
            {
                return;
            }

            var suitableAreaPropertyList = suitableAreaProperties as IList<GraphicAreaProperty>;
            if (suitableAreaPropertyList == null)
            {
                return;
            }

            #region haupt settings

            // X
            var xGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.X);
            // Values are parsed with the invariant culture, so fractions use a dot as the decimal
            // separator. A null base dimension gives an offset of 0.
            if (xGraphicAreaPropery != null)
            {
                image.HorizontalOffset = (baseImage.GraphicWidth ?? 0) * Convert.ToDouble(xGraphicAreaPropery.Value, CultureInfo.InvariantCulture);
            }

            // Y
            var yGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Y);
            if (yGraphicAreaPropery != null)
            {
                image.VerticalOffset = (baseImage.GraphicHeight ?? 0) * Convert.ToDouble(yGraphicAreaPropery.Value, CultureInfo.InvariantCulture);
            }

            // Height
            var heigthGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Height);
            if (heigthGraphicAreaPropery != null)
            {
                // Height and Width rows hold the far edge as a fraction, so the size is that edge
                // minus the offset set above; that is why the offsets must be set first. Without a
                // Y row, the image's existing VerticalOffset is subtracted. Example: base height
                // 300, Y 0.2 and Height 0.7 give offset 60 and height 210 − 60 = 150. A null base
                // height gives a null height.
                var height = (baseImage.GraphicHeight * Convert.ToDouble(heigthGraphicAreaPropery.Value, CultureInfo.InvariantCulture)) - image.VerticalOffset;
                image.GraphicHeight = height;
            }

            // Width
            var widthGraphicAreaPropery = suitableAreaPropertyList.FirstOrDefault(item => item.PropertyEnum == AreaPropertyKeys.Width);
            if (widthGraphicAreaPropery != null)
            {
                // Mirrors the height step on the horizontal axis. Example: base width 200, X 0.1
                // and Width 0.5 give offset 20 and width 100 − 20 = 80.
                var width = (baseImage.GraphicWidth * Convert.ToDouble(widthGraphicAreaPropery.Value, CultureInfo.InvariantCulture)) - image.HorizontalOffset;
                image.GraphicWidth = width;
            }
            #endregion
        }
    }
}
